using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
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
		public void ChannelLogsInWhereTheServerAsksForIt()
		{
			// a server on loopback that offers AUTH LOGIN and refuses mail until it has seen a login
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			string login = null;
			Task server = Task.Run(() =>
			{
				using (TcpClient client = listener.AcceptTcpClient())
				using (StreamReader reader = new StreamReader(client.GetStream()))
				using (StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
				{
					Func<string> decoded = () => Encoding.ASCII.GetString(Convert.FromBase64String(reader.ReadLine()));
					writer.WriteLine("220 test");
					for (string line; (line = reader.ReadLine()) != null && !line.StartsWith("QUIT"); )
					{
						if (line.StartsWith("EHLO"))
							writer.WriteLine("250-test\r\n250 AUTH LOGIN");
						else if (line.StartsWith("AUTH LOGIN"))
						{
							writer.WriteLine("334 VXNlcm5hbWU6");
							string user = decoded();
							writer.WriteLine("334 UGFzc3dvcmQ6");
							login = user + ":" + decoded();
							writer.WriteLine("235 ok");
						}
						else if (login == null)
							writer.WriteLine("530 authentication required");
						else if (line.StartsWith("DATA"))
						{
							writer.WriteLine("354 go on");
							while (reader.ReadLine() != ".") { }
							writer.WriteLine("250 ok");
						}
						else
							writer.WriteLine("250 ok");
					}
					writer.WriteLine("221 bye");
				}
			});
			SMTPChannel channel = new SMTPChannel { Server = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port, User = "oms", Password = "secret" };
			channel.Init();

			channel.SendMail(NewSignature("Login"), false);

			Assert.True(server.Wait(10000));
			listener.Stop();
			Assert.Equal("oms:secret", login);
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
