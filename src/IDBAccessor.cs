/*
 * Declares a SQL Server access contract over ADO.NET: callers connect by connection string or by
 * server, database and credentials, then run procedures, queries, readers, scalar and non-query
 * commands, and push DataSet changes back.
 */
using System.Data;
using System.Data.SqlClient;

namespace RENBEMEX.OMS.Common
{
	public interface IDBAccessor
	{
		string GetLastError
		{
			get;
		}

		bool EstablishConnection( string ConnectionString);

		bool EstablishConnection( string servername, string database, string userId, string passwordr);

		 void CloseConnection();
		 //4. Stored Procedure

		 void ExecuteProcedure(System.Data.SqlClient.SqlCommand commandObject);

		DataSet ExecuteProcedure(string procedureName, SqlParameter[] sqlParameterObject);
		 //7. ExecuteQuery Command

		
		 DataSet ExecuteQuery(string sQuery, SqlParameter[] sqlParameterObject); 


		 /// <summary>
		 /// A returned SqlDataReader keeps its connection busy until the caller closes it.
		 /// </summary>
		 SqlDataReader ExecuteReaderCommand(string sQuery, SqlParameter[] sqlParameterObject); 



		 bool ExecuteNonQuery(string sQuery, SqlParameter[] sqlParameterObject); 


		 object ExecuteScalarQuery(string sQuery, SqlParameter[] sqlParameterObject);



		 bool Update(DataSet myDataSet, string TableName);			


		 bool UpdateBCastExgMessages(int SegmentId,int MsgCode,int MsgTime,string ActionCode, int MsgLen,string Msgs);
		
	}
}
