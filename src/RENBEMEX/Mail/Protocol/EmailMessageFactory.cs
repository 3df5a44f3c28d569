using System;

namespace RENBEMEX.Mail.Protocol
{
    public class EmailMessageFactory
    {
        /// <summary>
        /// Shared by every instance. Each constructor call resets it from the clock.
        /// </summary>
        private static long Counter = 0;//INITIALISE COUNTER.

        private object m_CounterLockObject = new object();

        public static EmailMessageFactory Instance = new EmailMessageFactory();

        public EmailMessageFactory()
        {
            //Get BaseDate from constants.
            DateTime baseDate = DateTime.Parse(EmailMessageConstants.Instance.MESSAGE_BASEDATE);
            //Get current DATE-TIME.
            DateTime currentDate = DateTime.Now;
            //Find the time difference.
            TimeSpan timeSpan = currentDate - baseDate;

            lock (this.m_CounterLockObject)
            {
                //Initialise Counter to number of ticks in the difference.
                Counter = timeSpan.Ticks;
            }
        }

        public static void SetCounter(long latestMessageId)
        {
            // This only raises the counter and never lowers it. The check and the write are not
            // atomic with GenerateMessageId.
            if (latestMessageId > Counter)
            {
                Counter = latestMessageId;
            }
        }

        protected void SetCommonEmailProperties(EmailSignature emailSignature)
        {
            emailSignature.UniqueID = GenerateMessageId();
            emailSignature.TimeStamp = DateTime.Now;
        }

        protected long GenerateMessageId()
        {
            // Thread safe increment; its result is the unique id.
            return System.Threading.Interlocked.Increment(ref Counter);
        }

        public EmailSignature GetEmailSignature()
        {
            EmailSignature emailSignature = new EmailSignature();
            SetCommonEmailProperties(emailSignature);
            return emailSignature;
        }
    }
}
