/*
 * Sends mail through a System.Net.Mail SmtpClient built from the channel's settings. Callers set
 * Server, Port, User, Password and EnableSSL, call Init once to build the client, then call
 * SendMail for each message. SendMail copies an EmailSignature into a MailMessage, skips recipient
 * addresses the framework rejects, optionally attaches a file, and sends either synchronously or
 * asynchronously. Asynchronous results arrive through the client's SendCompleted event and are
 * passed on to the SmtpResponseCallBack object when one is set.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Net.Mime;

namespace RENBEMEX.Mail.Protocol
{
    public class SMTPChannel : IDisposable
    {        
        private string server = "";
        private int port = 25;
        private string user = "";
        private string password = "";
        private bool enableSSL = false;

        public string Server
        {
            get { return server; }
            set { server = value; }
        }

        public int Port
        {
            get { return port; }
            set { port = value; }
        }

        public string User
        {
            get { return user; }
            set { user = value; }
        }

        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        public bool EnableSSL
        {
            get { return enableSSL; }
            set { enableSSL = value; }
        }

        /// <summary>
        /// Stays null until Init runs, and SendMail uses it without a check, so Init must be called
        /// before the first send.
        /// </summary>
        private SmtpClient m_SmtpClient = null;
        /// <summary>
        /// Optional receiver of asynchronous send results. SendCompletedCallBack reads it each time
        /// a send completes, so it can be set or replaced after Init.
        /// </summary>
        private ISmtpResponseCallBack m_SmtpResponseCallBack = null;

        public void Init()
        {
            this.m_SmtpClient = new SmtpClient();
            this.m_SmtpClient.Host = this.Server;
            this.m_SmtpClient.Port = this.Port;
            this.m_SmtpClient.EnableSsl = this.EnableSSL;

            // Also add the credentials. The client asks for them under its own scheme names, and a
            // NetworkCredential answers every one. Server, Port, User and Password must be set
            // before Init; changing them later does not reach the client. With no User set the
            // client sends without logging in.
            if (!String.IsNullOrEmpty(User))
                this.m_SmtpClient.Credentials = new NetworkCredential(User, Password);

            // Register for Async Callbacks.
            this.m_SmtpClient.SendCompleted += new SendCompletedEventHandler(SendCompletedCallBack);
        }

        public void SendMail( EmailSignature message, bool flagAsyncSend )
        {
            try
            {
                // Create the MailMessage Object.
                MailMessage mailMessage = new MailMessage();
                // EmailFrom must parse as a mail address. If MailAddress rejects it, the exception
                // reaches the outer catch and nothing is sent.
                mailMessage.From = new MailAddress(message.EmailFrom);

                // Cycle thru the Addressess and add them to the MailMesage Object.
                if (message.EmailTo != null)
                {
                    for (int i = 0; i < message.EmailTo.Count; i++)
                    {
                        try
                        {
                            mailMessage.To.Add(message.EmailTo[i] as string);
                        }
                        catch (Exception e)
                        {
                            // Skip invalid address.
                            Console.WriteLine("Error while sending mail to: [" + message.EmailTo[i] + "].");
                            continue;
                        }
                    }
                }

                // Cycle thru the CCAddress and add them to the MailMesage Object.
                if (message.EmailCC != null)
                {
                    for (int i = 0; i < message.EmailCC.Count; i++)
                    {
                        try
                        {
                            mailMessage.CC.Add(message.EmailCC[i] as string);
                        }
                        catch (Exception e)
                        {
                            // Skip invalid address.
                            Console.WriteLine("Error while sending mail CC: [" + message.EmailCC[i] + "].");
                            continue;
                        }
                    }
                }

                // Cycle thru the BCCAddress and add them to the MailMesage Object.
                if (message.EmailBCC != null)
                {
                    for (int i = 0; i < message.EmailBCC.Count; i++)
                    {
                        try
                        {
                            mailMessage.Bcc.Add(message.EmailBCC[i] as string);
                        }
                        catch (Exception e)
                        {
                            // Skip invalid address.
                            Console.WriteLine("Error while sending mail BCC: [" + message.EmailBCC[i] + "].");
                            continue;
                        }
                    }
                }

             
                mailMessage.Subject = message.EmailSubject;
                mailMessage.Body = message.EmailMessage;

                Attachment dataAttachment = null;
                if (message.IsAttachment)
                {
                    // The Attachment constructor opens the named file, so a missing or unreadable
                    // file throws here and the whole send is abandoned.
                    dataAttachment = new Attachment(message.EmailAttachmentFile);
                    ContentDisposition disposition = dataAttachment.ContentDisposition;
                    // Copies the file's own creation, write and access times into the attachment's
                    // content-disposition header.
                    disposition.CreationDate = System.IO.File.GetCreationTime(message.EmailAttachmentFile);
                    disposition.ModificationDate = System.IO.File.GetLastWriteTime(message.EmailAttachmentFile);
                    disposition.ReadDate = System.IO.File.GetLastAccessTime(message.EmailAttachmentFile);
                    mailMessage.Attachments.Add(dataAttachment);
                }

                // Set the Priority
                mailMessage.Priority = MailPriority.High;

                // How to send the mail.
                if (flagAsyncSend == true)
                {
                    // Send Mesag
                    this.m_SmtpClient.SendAsync(mailMessage, message.UniqueID);
                }
                else
                {
                    // Send blocks until the server accepts the message. The asynchronous branch
                    // above passes UniqueID as the user token, which reaches the completion
                    // handler as UserState. SmtpClient throws InvalidOperationException if a send
                    // starts while an asynchronous send is still pending.
                    this.m_SmtpClient.Send(mailMessage);
                }
               
            }
            catch (Exception e)
            {               
                throw e;
            }
        }

        /// <summary>
        /// This explicit interface implementation is reachable only through an IDisposable
        /// reference, as in a using block. If Init never ran, there is no client to release.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (this.m_SmtpClient != null)
                this.m_SmtpClient.Dispose();
        }

        public ISmtpResponseCallBack SmtpResponseCallBack
        {
            get { return this.m_SmtpResponseCallBack; }
            set { this.m_SmtpResponseCallBack = value; }
        }

        /// <summary>
        /// Runs once per SendAsync call, whether it succeeded, failed or was cancelled. The
        /// arguments carry Error, Cancelled and the message's UniqueID as UserState. Send never
        /// raises SendCompleted, so synchronous sends never reach this handler.
        /// </summary>
        private void SendCompletedCallBack(Object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // If the registered user wants the callback function.
            if (this.m_SmtpResponseCallBack != null)
            {
                this.m_SmtpResponseCallBack.ProcessSmtpResponseCallBack(sender, e);
            }
        }
    }
}
