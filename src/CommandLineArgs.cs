/*
 * Carries the settings an application receives at start-up and converts them to and from one
 * name-value string. Parse hands the text to the private NameValuePairs collection and then
 * Populate copies its entries into the public fields. ToString does the reverse, writing every
 * field into that same collection under the same keys before serialising it, so the two directions
 * round-trip.
 */
using System;

namespace RENBEMEX.OMS.Common
{
 ///  This Class reads and parses the parameters passed from the runtime
 public class CommandLineArgs
 {
  public int AppId;
  public int PSCId;
  public string ReceivePath;
        public string SendPath;
  public string DBServer;
  public string Database;
  public string User;
  public string Password;
  public int PSCFlag;
   
  /// <summary>
  /// Every string field must be non-null before this runs, because each one is converted with
  /// ToString and a null field throws NullReferenceException.
  /// </summary>
  public override string ToString()
  {
   // Fill in the name value pairs
   m_NameValuePairCollection["ID"]			= AppId.ToString();
   m_NameValuePairCollection["PSCId"]		= PSCId.ToString();
   m_NameValuePairCollection["RP"]			= ReceivePath.ToString();
   m_NameValuePairCollection["SP"]		= SendPath.ToString();
   m_NameValuePairCollection["DBServer"]  = DBServer.ToString();
   m_NameValuePairCollection["Database"]  = Database.ToString();
   m_NameValuePairCollection["User"]      = User.ToString();
   m_NameValuePairCollection["Password"]  = Password.ToString();
   m_NameValuePairCollection["PSCFlag"]  = PSCFlag.ToString();
   return m_NameValuePairCollection.ToString();
  }



  public void Parse(string s)
  {
   m_NameValuePairCollection.Parse(s);
   Populate();
  }

  void Populate()
  {
   // Convert.ToInt32 turns a missing (null) entry into 0 and throws FormatException on non-numeric
   // text such as "abc".
   AppId			=	Convert.ToInt32(m_NameValuePairCollection["ID"]);
   PSCId			=	Convert.ToInt32(m_NameValuePairCollection["PSCId"]);
   ReceivePath	=	m_NameValuePairCollection["RP"];
   SendPath		=	m_NameValuePairCollection["SP"];
   DBServer		=	m_NameValuePairCollection["DBServer"];
   Database		=	m_NameValuePairCollection["Database"];
   User			=	m_NameValuePairCollection["User"];
   Password		=	m_NameValuePairCollection["Password"];
   PSCFlag        =   Convert.ToInt32(m_NameValuePairCollection["PSCFlag"]);
  }
  public void Parse(string[] s)
  {
   m_NameValuePairCollection.Parse(s);
   Populate();
  }
  public CommandLineArgs()
  {
  }
  // Keeps a bunch of name value pairs
  NameValuePairs m_NameValuePairCollection = new NameValuePairs('~', ' ');

 }
}
