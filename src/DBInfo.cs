/*
 * Holds SQL Server login details and converts them to and from a pipe-separated KEY=value string.
 * Parse reads the format ToString writes, and ToUIString writes the same format with one asterisk
 * per password character.
 */
using System;
namespace RENBEMEX.OMS.Common
{
 /// <summary>
 /// Summary description for DBInfo.
 /// </summary>
 [Serializable]
 public class DBInfo
 {
  public string ServerName;
  public string Database;
  public string UserId;
  public string Password;

  public DBInfo(){}

  public DBInfo(string server, string database, string userid, string password)
  {
   ServerName	= server;
   Database	= database;
   UserId	= userid;
   Password	= password;
  }

  public static DBInfo Parse(string dbInfo)
  {
   string[] parts = dbInfo.Split(new char[] {'|'});

   DBInfo dbInfoRet = new DBInfo();

   foreach(string itemPair in parts)
   {
    // The limit of 2 keeps any '=' inside a value, e.g. "PASS=a=b" sets Password to "a=b"; unknown
    // keys are skipped, while a recognised key with no '=' throws IndexOutOfRangeException.
    string[] item = itemPair.Split(new char[] {'='}, 2);
    if(item[0] == "SERVER")
     dbInfoRet.ServerName = item[1];
    else if(item[0] == "DB")
     dbInfoRet.Database = item[1];
    else if(item[0] == "USER")
     dbInfoRet.UserId = item[1];
    else if(item[0] == "PASS")
     dbInfoRet.Password = item[1];

   }
   return dbInfoRet;
  }

  public string ToUIString()
  {
   string strDB =   "SERVER=" + ServerName
    + "|DB=" + Database
    + "|USER=" + UserId
    + "|PASS=";
   // Mask the password
   for ( int i = 0 ; i < Password.Length; i++)
    strDB += "*";

   return strDB;
  }

  public override string ToString()
  {
   string strDB =   "SERVER=" + ServerName
    + "|DB=" + Database
    + "|USER=" + UserId
    + "|PASS=" + Password;

   return strDB;
  }
 }
}
