/*
 * Carries the parts of one email: an id, a creation timestamp, sender, subject, recipient lists,
 * body and an optional attachment path. The To, CC and BCC lists are created only by their Add
 * methods. EmailMessageConstants offers one shared instance holding a base date string.
 */
using System;
using System.Collections;

namespace RENBEMEX.Mail.Protocol		  
{
	public class EmailSignature 
	{
        #region -- PROPERTIES -- 

		private long uniqueID;
		public long UniqueID
		{
			get
			{
				return uniqueID;
			}
			set
			{
				uniqueID = value;
			}
		}

        /// <summary>
        /// Defaults to the local time at which the object is created.
        /// </summary>
        DateTime timeStamp = System.DateTime.Now;
        public DateTime TimeStamp
        {
			get
			{
				return timeStamp;
			}
			set
			{
				timeStamp=value;
			}
		}
		private string emailFrom = "";
		public string EmailFrom
		{
			get
			{
				return emailFrom;
			}
			set
			{
				emailFrom=value;
			}
		}
		private string emailSubject = "";
		public string EmailSubject
		{
			get
			{
				return emailSubject;
			}
			set
			{
				emailSubject=value;
			}
		}


		/// <summary>
		/// Like emailCC and emailBCC, this stays null until the first Add call. Each getter returns
		/// the live list, not a copy, so callers must check for null and can change it directly.
		/// </summary>
		private ArrayList emailTo;
		public ArrayList EmailTo
		{
			get
			{
				return emailTo;
			}
		}
		public void AddEmailTo(string email)
		{
			if(emailTo == null)
				emailTo = new ArrayList();
			emailTo.Add(email);
		}

		private ArrayList emailCC;
		public ArrayList EmailCC
		{
			get
			{
				return emailCC;
			}
		}
		public void AddEmailCC(string email)
		{
			if(emailCC == null)
				emailCC = new ArrayList();
			emailCC.Add(email);
		}

		private ArrayList emailBCC;
		public ArrayList EmailBCC
		{
			get
			{
				return emailBCC;
			}
		}
		public void AddEmailBCC(string email)
		{
			if(emailBCC == null)
				emailBCC = new ArrayList();
			emailBCC.Add(email);
		}

        private string emailMessage = "";
        public string EmailMessage
		{
			get
			{
				return emailMessage;
			}
			set
			{
				emailMessage=value;
			}
		}

        string emailAttachmentFile = System.String.Empty;
        public string EmailAttachmentFile
		{
			get
			{
				return emailAttachmentFile;
			}
			set 
			{
				emailAttachmentFile = value;
			}
		}

        
		/// <summary>
		/// A null or empty attachment path means no attachment.
		/// </summary>
		public bool IsAttachment
		{
			get
			{
				if (System.String.IsNullOrEmpty(emailAttachmentFile))
					return false;
				else
					return true;
			}
		}
		#endregion -- PROPRTIES --

		public EmailSignature(){
		}

		/// <summary>
		/// The pattern has a four-digit year and a 24-hour clock, so afternoon hours print as 12 to
		/// 23, with zero-padded fields.
		/// </summary>
		public string TimeFormat()
		{
			return ( TimeStamp.ToString("yyyy-MM-dd HH:mm:ss"));
		}
		public override string ToString()
		{
			// base.ToString() gives the full type name, so the result is the type name, the id and
			// the formatted time joined by " | ".
			return(base.ToString() + " | " + UniqueID + " | " + TimeFormat());	 			
		}
	} // End of class EmailSignature

	#region [ EmailMessageConstants : Global constants related to 'EmailMessage' defined/initiated here ]

	public class EmailMessageConstants
	{
		public String MESSAGE_BASEDATE	= "2007-01-01";

		// constructor
		public EmailMessageConstants(){}

		/// <summary>
		/// Built when the class is first used. MESSAGE_BASEDATE is a public, non-readonly field, so
		/// any holder can change it for everyone.
		/// </summary>
		public static readonly	EmailMessageConstants	Instance	= new EmailMessageConstants();
	}  // End of class EmailMessageConstants
	
	#endregion
}
