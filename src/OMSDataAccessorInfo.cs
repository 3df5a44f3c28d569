namespace RENBEMEX.OMS.Common
{
 /// <summary>
 /// This will contain database information for all 
 /// databases that will be act as cache for incoming messages
 /// </summary>
 public class OMSDataAccessorInfo
 {
  string m_XMLFilePath;
  string m_connectionString;

  public OMSDataAccessorInfo(string connectionString, string xmlFilePath)
  {
   m_connectionString = connectionString;
   m_XMLFilePath = xmlFilePath;
  }

  public OMSDataAccessorInfo(string servername, string databaseName, string userId, string password, string xmlFilePath)
  {
   m_XMLFilePath = xmlFilePath;

   // create connection string MSSQLSERVER
   m_connectionString = "server=" + servername + ";uid =" + userId + ";pwd=" + password + ";database=" + databaseName;
  }
  // Connection string
  public string ConnectionString
  {
   get {return m_connectionString;}
  }
  public string XMLFilePath
  {
   get {return m_XMLFilePath;}
  }
 }
}
