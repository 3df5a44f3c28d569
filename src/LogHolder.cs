namespace RENBEMEX.OMS.Common
{
    /// <summary>
    /// LogHolder for holding log that are sent to be logged into the stream
    /// </summary>
    public class LogHolder
    {
        private string m_Log = null;

        public string Log 
        {
            get { return m_Log; }
            set { m_Log = value; }
        }
		
		/// <summary>
		/// Default Constructor
		/// </summary>
		public LogHolder()
		{
		}

        /// <summary>
        /// Constructor with a log
        /// </summary>
        /// <param name="log"></param>
        public LogHolder(string log)
        {
            m_Log = log;
        }

        /// <summary>
        /// Returns the stored text as is, or null for a holder made with the default constructor.
        /// LazyWriter buffers this value.
        /// </summary>
        public override string ToString()
        {
            return m_Log;
        }
    }
}
