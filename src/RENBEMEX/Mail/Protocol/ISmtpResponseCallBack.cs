using System.ComponentModel;

namespace RENBEMEX.Mail.Protocol 
{
	/// <summary>
	/// Summary description for SmtpResponseCallBack.
	/// </summary>
	public interface ISmtpResponseCallBack
	{
		void ProcessSmtpResponseCallBack(object sender, AsyncCompletedEventArgs e);		
	}
}
