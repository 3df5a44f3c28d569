using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RENBEMEX.Mail.Protocol;
using Xunit;

namespace RENBEMEX.OMS.Common.Tests
{
	/// <summary>Mail through Debian's aiosmtpd, which tests/run starts on SMTP_TEST_HOST:SMTP_TEST_PORT with the Maildir SMTP_TEST_MAILDIR.</summary>
	public class MailTests : ISmtpResponseCallBack
	{
		private readonly ManualResetEvent m_Completed = new ManualResetEvent(false);
		private AsyncCompletedEventArgs m_Response;

		public void ProcessSmtpResponseCallBack(object sender, AsyncCompletedEventArgs e)
		{
			m_Response = e;
			m_Completed.Set();
		}

		static SMTPChannel NewChannel()
		{
			SMTPChannel channel = new SMTPChannel();
			channel.Server = Environment.GetEnvironmentVariable("SMTP_TEST_HOST");
			channel.Port = int.Parse(Environment.GetEnvironmentVariable("SMTP_TEST_PORT"));
			channel.User = "oms";
			channel.Password = "secret";
			channel.Init();
			return channel;
		}

		static string ReceivedMail(string subject)
		{
			string folder = Path.Combine(Environment.GetEnvironmentVariable("SMTP_TEST_MAILDIR"), "new");
			string found = null;
			TestFiles.WaitFor(() => (found = Directory.GetFiles(folder).Select(File.ReadAllText).FirstOrDefault(m => m.Contains("Subject: " + subject))) != null, 10000);
			Assert.NotNull(found);
			return found;
		}

		static EmailSignature NewSignature(string subject)
		{
			EmailSignature signature = EmailMessageFactory.Instance.GetEmailSignature();
			signature.EmailFrom = "oms@example.test";
			signature.AddEmailTo("trader@example.test");
			signature.AddEmailTo("not an address");
			signature.AddEmailCC("desk@example.test");
			signature.AddEmailBCC("audit@example.test");
			signature.EmailSubject = subject;
			signature.EmailMessage = "Order 17 filled at 12.5";
			return signature;
		}

		[Fact]
		public void SignatureIsSentWithRecipientsAndAttachment()
		{
			string attachment = Path.Combine(TestFiles.NewFolder(), "fills.csv");
			File.WriteAllText(attachment, "id,price\n17,12.5\n");
			EmailSignature signature = NewSignature("Fills " + Guid.NewGuid().ToString("N"));
			signature.EmailAttachmentFile = attachment;

			NewChannel().SendMail(signature, false);

			string mail = ReceivedMail(signature.EmailSubject);
			Assert.Contains("To: trader@example.test", mail);
			Assert.Contains("Cc: desk@example.test", mail);
			Assert.DoesNotContain("audit@example.test", mail.Substring(0, mail.IndexOf("X-RcptTo", StringComparison.Ordinal)));
			Assert.Contains("X-RcptTo: trader@example.test, desk@example.test, audit@example.test", mail);
			Assert.Contains("Order 17 filled at 12.5", mail);
			Assert.Contains("filename=fills.csv", mail);
		}

		[Fact]
		public void AsyncSendCallsBackWithTheSignaturesId()
		{
			EmailSignature signature = NewSignature("Async " + Guid.NewGuid().ToString("N"));
			EmailSignature next = EmailMessageFactory.Instance.GetEmailSignature();
			Assert.Equal(signature.UniqueID + 1, next.UniqueID);
			SMTPChannel channel = NewChannel();
			channel.SmtpResponseCallBack = this;

			channel.SendMail(signature, true);

			Assert.True(m_Completed.WaitOne(10000));
			Assert.Null(m_Response.Error);
			Assert.Equal(signature.UniqueID, m_Response.UserState);
			Assert.Contains("Order 17 filled", ReceivedMail(signature.EmailSubject));
		}

		[Fact]
		public void SignaturesTakenAtOnceHaveDistinctIds()
		{
			long[] ids = new long[96000];
			Parallel.For(0, ids.Length, i => ids[i] = EmailMessageFactory.Instance.GetEmailSignature().UniqueID);

			Assert.Equal(ids.Length, ids.Distinct().Count());
		}

		[Fact]
		public void ABadSenderOrAMissingAttachmentFailsTheSend()
		{
			EmailSignature signature = NewSignature("Bad");
			signature.EmailFrom = "not an address";
			Assert.ThrowsAny<FormatException>(() => NewChannel().SendMail(signature, false));

			signature = NewSignature("Missing attachment");
			signature.EmailAttachmentFile = "/nonexistent/fills.csv";
			Assert.ThrowsAny<IOException>(() => NewChannel().SendMail(signature, false));
		}
	}
}
