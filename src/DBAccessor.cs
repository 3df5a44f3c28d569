/*
 * Wraps one SQL Server connection and runs stored procedures, text queries, scalar queries,
 * non-queries, readers and adapter updates against it. One EstablishConnection overload must
 * succeed first, since every command is bound to the stored ConnectionObject. Most methods copy
 * the caller's parameter array onto a fresh SqlCommand, apply CommandTimeOut, run it, and on
 * failure store the message in ErrorString and throw a DBException. The ExecuteProcedure overloads
 * rethrow the caught exception instead of wrapping it. DBException keeps the original exception
 * and a short reason next to the inner message.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace RENBEMEX.OMS.Common
{


 #region DBException
 /// <summary>
 /// Database Exception class
 /// Encapsulates the system exception
 /// </summary>
 public class DBException:Exception
 {
  private Exception	m_excp;
  public string Reason{get{return m_reasonString;}}
  public Exception ErrorDescription{get{return m_excp;}}
  private  string	m_reasonString = "";


  /// <summary>
  /// base(excp.Message) reads the inner message, so a null excp throws NullReferenceException
  /// before the body runs.
  /// </summary>
  public DBException(Exception excp, string reason):base(excp.Message)
  {
   m_excp = excp;
   m_reasonString = reason;
  }
 }
 #endregion

 /// <summary>
 /// A Wrapper around the SQLServer DataAccessor Objects
 /// </summary>
 public class DBAccessor : IDBAccessor
 {
  #region Field Members
  /// <summary>
  /// Copied into SqlCommand.CommandTimeout by most commands built here; it starts at 0, which
  /// ADO.NET treats as no time limit.
  /// </summary>
  private int m_CommandTimeOut;
  #endregion

  #region Properties
  public int CommandTimeOut
  {
   get { return m_CommandTimeOut; }
   set { m_CommandTimeOut = value; }
  }
  #endregion


  /// <summary>
  /// Each EstablishConnection call assigns a newly opened connection here, and every command method
  /// binds to whatever this holds at the moment it runs.
  /// </summary>
  private SqlConnection ConnectionObject;	// database connection object
  public DBAccessor()
  {
  }

  /// <summary>
  /// Holds the message of the most recent failure from the connection-string overload and the query
  /// methods; a later success does not clear it.
  /// </summary>
  private string ErrorString;		// last error occured
  public string GetLastError
  {
   get { return ErrorString; }
  }
  #region Connection Methods

  public bool EstablishConnection(string ConnectionString)
  {
   // A null or empty string returns false and leaves the current connection in place, whereas a
   // failure to open throws DBException rather than returning false.
   if ( ConnectionString == null || ConnectionString == "")
    return false;

   try 
   {
    ConnectionObject = new SqlConnection(ConnectionString);
    ConnectionObject.Open();
    return true;
   }
   catch(Exception excp)
   {
    Console.WriteLine("Exception "+excp.Message);
    ErrorString = excp.Message;
    throw new DBException(excp, "Connection Fail");
   }
  }
  public bool EstablishConnection(string servername, string database, string userId, string password)
  {
   try
   {
    // Joins the four parts into a connection string, e.g. server S, user U, password P and
    // database D give "server=S;uid=U;pwd=P;database=D".
    string connString = "server=" + servername + ";uid=" + userId + ";pwd=" + password + ";database=" + database ;
    ConnectionObject = new SqlConnection(connString);
    ConnectionObject.Open();
    return true;
   }catch(Exception excp)
   {
    Console.WriteLine("Exception "+excp.Message);
    throw new DBException(excp, "Connection Fail");
   }
  }
  public void CloseConnection()
  {
   // Throws NullReferenceException when no connection has been established yet.
   ConnectionObject.Close();
  }
  #endregion

  #region Select Methods
  public DataSet ExecuteProcedure(string procedureName, System.Data.SqlClient.SqlParameter[] sqlParameterObject)
  {
   SqlCommand CommandObject = new SqlCommand();
   CommandObject.Connection = ConnectionObject;
   CommandObject.CommandType = CommandType.StoredProcedure;
   CommandObject.CommandText = procedureName;
   CommandObject.CommandTimeout = CommandTimeOut;

   SqlDataAdapter DataAdapterObject;
   DataSet dataSetObj = new DataSet();
   try
   {
    // A null entry in the array aborts with a plain Exception before the procedure runs; entries
    // before it have already been added to the command.
    if ( sqlParameterObject != null)
    {
     for ( int i = 0 ; i < sqlParameterObject.Length ; i++)
     {
      if ( sqlParameterObject[i] != null)
       CommandObject.Parameters.Add(sqlParameterObject[i]);
      else
       throw new Exception("DBExecuteProc : Invalid Parameter !");
     }
    }
    DataAdapterObject = new SqlDataAdapter(CommandObject);
    // Fill adds one DataTable per result set the procedure returns, so a procedure with two
    // SELECTs yields Tables[0] and Tables[1].
    DataAdapterObject.Fill(dataSetObj);
   }catch(SqlException sqlExcp)
   {
    Console.WriteLine(sqlExcp.Message);
    throw sqlExcp;
   }
   catch(Exception excp)
   {
    Console.WriteLine("Exception "+excp.Message);
    throw excp;

   }
   CommandObject = null;
   return dataSetObj;
  }


  /// <summary>
  /// Runs a caller-built command on the stored connection; its CommandType, text, timeout and
  /// parameters stay as the caller set them, and any exception propagates without wrapping.
  /// </summary>
  public void ExecuteProcedure(System.Data.SqlClient.SqlCommand commandObject)
  {
   commandObject.Connection = ConnectionObject;
   try
   {
    commandObject.ExecuteNonQuery();
   }
   catch(SqlException sqlExcp)
   {
    throw sqlExcp;
   }
   catch(Exception excp)
   {
    throw excp;
   }
  }
  #endregion
  #region Execution Methods
  /// <summary>
  /// Runs sQuery as plain text, because CommandType is left at its default, and returns every
  /// result set in a DataSet; any failure, including a null parameter entry, becomes a DBException.
  /// </summary>
  public DataSet ExecuteQuery(string sQuery, System.Data.SqlClient.SqlParameter[] sqlParameterObject)
  {
   DataSet queryData = new DataSet();
   SqlDataAdapter QueryAdapter = new SqlDataAdapter();
   SqlCommand TempCommand = new SqlCommand();
   TempCommand.Connection = ConnectionObject;
   TempCommand.CommandText = sQuery;
   TempCommand.CommandTimeout = CommandTimeOut;
   try
   {
    if ( sqlParameterObject != null)
    {
     for ( int i = 0 ; i < sqlParameterObject.Length ; i++)
     {
      if ( sqlParameterObject[i] != null)
       TempCommand.Parameters.Add(sqlParameterObject[i]);
      else
       throw new Exception("DBExecuteProc : Invalid Parameter !");
     }
    }
    QueryAdapter.SelectCommand = TempCommand;
    QueryAdapter.Fill(queryData);
   }catch(Exception excp)
   {
    ErrorString = excp.Message;
    throw new DBException(excp, "Error in Execution of Query ");
   }
   TempCommand = null;
   return queryData;
  }

  /// <summary>
  /// Calls the stored procedure named by sQuery and returns an open SqlDataReader that keeps using
  /// the shared connection until the caller closes it; until then other commands on that connection
  /// throw unless multiple active result sets are enabled.
  /// </summary>
  public SqlDataReader ExecuteReaderCommand(string sQuery, System.Data.SqlClient.SqlParameter[] sqlParameterObject)
  {
   SqlDataReader ReadCommand;
   SqlCommand TempCommand = new SqlCommand();
   TempCommand.Connection = ConnectionObject;
   TempCommand.CommandType = CommandType.StoredProcedure;
   TempCommand.CommandText = sQuery;
   TempCommand.CommandTimeout = CommandTimeOut;

   try
   {
    if ( sqlParameterObject != null)
    {
     for ( int i = 0 ; i < sqlParameterObject.Length ; i++)
     {
      if ( sqlParameterObject[i] != null)
       TempCommand.Parameters.Add(sqlParameterObject[i]);
      else
       throw new Exception("DBExecuteProc : Invalid Parameter !");
     }
    }
    ReadCommand = TempCommand.ExecuteReader();
   }catch(Exception excp)
   {
    ErrorString = excp.Message;
    throw new DBException(excp, "Error in Exection of Query");
   }
   TempCommand = null;
   return ReadCommand;
  }

  /// <summary>
  /// Returns true whenever it completes; the rows-affected count from ExecuteNonQuery is discarded,
  /// and failures surface only as DBException.
  /// </summary>
  public bool ExecuteNonQuery(string sQuery, System.Data.SqlClient.SqlParameter[] sqlParameterObject)
  {
   SqlCommand TempCommand = new SqlCommand(sQuery, ConnectionObject);
   TempCommand.CommandTimeout = CommandTimeOut;
   try
   {
    if ( sqlParameterObject != null)
    {
     for ( int i = 0 ; i < sqlParameterObject.Length ; i++)
     {
      if ( sqlParameterObject[i] != null)
       TempCommand.Parameters.Add(sqlParameterObject[i]);
      else
       throw new Exception("DBExecuteProc : Invalid Parameter !");
     }
    }
    TempCommand.ExecuteNonQuery();
   }catch(Exception excp)
   {
    ErrorString = excp.Message;
    throw new DBException(excp, "Error in Execution on Non-Query");
   }
   TempCommand = null;
   return true;
  }
  public object ExecuteScalarQuery(string sQuery, System.Data.SqlClient.SqlParameter[] sqlParameterObject)
  {
   SqlCommand TempCommand = new SqlCommand(sQuery, ConnectionObject);
   TempCommand.CommandTimeout = CommandTimeOut;
   // ExecuteScalar overwrites this placeholder, yielding null when the query returns no rows and
   // DBNull.Value when the first column of the first row is NULL.
   object scalarValue = new Object();
   try
   {
    if ( sqlParameterObject != null)
    {
     for ( int i = 0 ; i < sqlParameterObject.Length ; i++)
     {
      if ( sqlParameterObject[i] != null)
       TempCommand.Parameters.Add(sqlParameterObject[i]);
      else
       throw new Exception("DBExecuteProc : Invalid Parameter !");
     }
    }
    scalarValue = TempCommand.ExecuteScalar();

   }catch(Exception excp)
   {
    ErrorString = excp.Message;
    throw new DBException(excp, "Error");
   }
   TempCommand = null;
   return scalarValue;
  }
  #endregion

  #region Update Method

  public bool Update(DataSet myDataSet, string TableName)
  {
   SqlDataAdapter adapterObj = new SqlDataAdapter();
   // SqlCommandBuilder derives the insert, update and delete commands from this select of every
   // column, so the table needs a primary key or unique column for updates and deletes.
   SqlCommand commandObj = new SqlCommand ("select * from "+QuoteTableName(TableName), ConnectionObject);
   adapterObj.SelectCommand = commandObj;

   SqlCommandBuilder cbObj = new SqlCommandBuilder (adapterObj);
   // A table named after the target table is saved; otherwise the default "Table" is.
   if (myDataSet.Tables.Contains(TableName))
    adapterObj.TableMappings.Add("Table", TableName);

   try
   {
    adapterObj.Update (myDataSet);
   }
   catch(Exception excp)
   {
    ErrorString = excp.Message;
    throw new DBException(excp, "Update Fail");
   }
   commandObj = null;
   return true;
  }

  // quotes every part of a (possibly schema qualified) table name
  private static string QuoteTableName(string tableName)
  {
   // A null name is returned as is; otherwise each dot-separated part is trimmed, stripped of
   // outer brackets and re-bracketed with inner "]" doubled, e.g. "dbo.Orders" becomes
   // "[dbo].[Orders]" and " [Trade] " becomes "[Trade]".
   if (tableName == null)
    return tableName;
   string[] parts = tableName.Split('.');
   for (int i = 0; i < parts.Length; i++)
    parts[i] = "[" + parts[i].Trim().Trim('[', ']').Replace("]", "]]") + "]";
   return string.Join(".", parts);
  }
  #endregion

  /// <summary>
  /// Calls stp_InsertBCastExchMsgs with six typed parameters; paramObj only collects them, each
  /// being added to the command as it is built, and the VarChar sizes are inferred from the string
  /// values.
  /// </summary>
  public bool UpdateBCastExgMessages( int SegmentId , int MsgCode , int MsgTime , string ActionCode , int MsgLen, string Msgs)
  {
   SqlCommand TempCommand = new SqlCommand();
   try
   {
    TempCommand.Connection = ConnectionObject;
    TempCommand.CommandType = CommandType.StoredProcedure;
    TempCommand.CommandText = "stp_InsertBCastExchMsgs";
    TempCommand.CommandTimeout = CommandTimeOut;

    System.Data.SqlClient.SqlParameter[] paramObj = new System.Data.SqlClient.SqlParameter[6];
    paramObj[0] = new SqlParameter("@SegmentId", SqlDbType.Int);
    paramObj[0].Value = SegmentId;
    TempCommand.Parameters.Add(paramObj[0]);
    paramObj[1] = new SqlParameter("@MsgCode", SqlDbType.Int);
    paramObj[1].Value = MsgCode;
    TempCommand.Parameters.Add(paramObj[1]);
    paramObj[2] = new SqlParameter("@MsgTime", SqlDbType.Int);
    paramObj[2].Value = MsgTime;
    TempCommand.Parameters.Add(paramObj[2]);
    paramObj[3] = new SqlParameter("@ActionCode", SqlDbType.VarChar);
    paramObj[3].Value = ActionCode;
    TempCommand.Parameters.Add(paramObj[3]);
    paramObj[4] = new SqlParameter("@MsgLen", SqlDbType.Int);
    paramObj[4].Value = MsgLen;
    TempCommand.Parameters.Add(paramObj[4]);
    paramObj[5] = new SqlParameter("@Msgs", SqlDbType.VarChar);
    paramObj[5].Value = Msgs;
    TempCommand.Parameters.Add(paramObj[5]);
    TempCommand.ExecuteNonQuery();
   }catch(Exception excp)
   {
    ErrorString = excp.Message;
    throw new DBException(excp, "Error in Execution on Non-Query for UpdateBCastExgMessages");
   }
   TempCommand = null;
   return true;
  }

 }
}
