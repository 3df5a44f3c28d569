using System;
using System.IO;
using System.Diagnostics;
using System.Text;

namespace RENBEMEX.OMS.Common {
    /// <summary>
    /// File-backed trace writer; nothing is written until LogFileName is set to a file that can be
    /// opened.
    /// </summary>
    public class TraceLog : IDisposable {
        /// <summary>
        /// Instance.
        /// </summary>
        public static TraceLog Instance = new TraceLog();
        /// <summary>
        /// Text write trace listener.
        /// </summary>
        private TraceListener m_TraceListener;
        /// <summary>
        /// Disposing flag of the object.
        /// </summary>
        private bool m_IsDisposed;
        /// <summary>
        /// Log File Name.
        /// </summary>
        private String m_FileName = "";

        #region Public Properties
        /// <summary>
        /// Constructor
        /// </summary>
        public TraceLog() {
        }

        /// <summary>
        /// Disposing flag of the object.
        /// </summary>
        public bool IsDisposed {
            get {
                return m_IsDisposed;
            }
            set {
                m_IsDisposed = value;
            }
        }

        /// <summary>
        /// Disposes the trace log held inside it.
        /// </summary>
        public void Dispose() {
            IsDisposed = true;
            if (m_TraceListener != null)
                m_TraceListener.Dispose();
        }

        /// <summary>
        /// Gets the log file path
        /// </summary>
        public string LogFileName {
            get {
                return m_FileName;
            }
            // Null or blank names are ignored; if the file cannot be opened the name is reset to
            // empty while any earlier listener is kept.
            set {
                if (value != null && value.Trim().Length != 0) {
                    m_FileName = value;
                    if (!OpenLogFile())
                        m_FileName = "";
                }
            }
        }
        #endregion

        /// <summary>
        /// Initializes the instance of this class i.e. TraceLog instance.
        /// </summary>
        /// <returns></returns>
        private bool OpenLogFile() {
            try {
                if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(LogFileName))))
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(LogFileName)));

                Stream outputfile = new FileStream(LogFileName,
                    FileMode.Append, FileAccess.Write, FileShare.Read);
                // The listener of an earlier file is closed once the new file is open.
                if (m_TraceListener != null)
                    m_TraceListener.Close();
                m_TraceListener = new TextWriterTraceListener(outputfile);
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Writes the log in the log file
        /// </summary>
        /// <param name="stringlog">String to be written</param>
        public void WriteLog(String stringlog) {
            if (m_TraceListener == null)
                return;

            // A disposed log silently drops writes instead of throwing.
            if (IsDisposed)
                return;

            m_TraceListener.WriteLine(stringlog);
            m_TraceListener.Flush();
        }
        /// <summary>
        /// Buffers the stirng to the log
        /// </summary>
        /// <param name="stringlog">String to be written</param>
        public void BufferLog(String stringlog) {
            if (m_TraceListener == null)
                return;

            m_TraceListener.WriteLine(stringlog);
        }
        /// <summary>
        /// Flushes the log to the disk
        /// </summary>
        public void FlushLog() {
            if (m_TraceListener != null)
                m_TraceListener.Flush();
        }

        /// <summary>
        /// Writes the string log to the log
        /// </summary>
        /// <param name="datetime">DateTme</param>
        /// <param name="stringlog">String to be written</param>
        public void WriteLog(DateTime datetime, string stringlog) {
            try {
                if (m_TraceListener == null)
                    return;

                // Also skips writing when no file name is set. Example: 14:05:09.123 : message.
                if (this.LogFileName.Length == 0)
                    return;

                if (IsDisposed)
                    return;

                StringBuilder strText = new StringBuilder();
                strText.Append(datetime.ToString("HH:mm:ss.fff"));
                strText.Append(" : ");
                strText.Append(stringlog);
                m_TraceListener.WriteLine(strText.ToString());
                m_TraceListener.Flush();
            }
            catch (Exception exc) {
                System.Console.WriteLine(exc.Message);
            }
        }

        /// <summary>
        /// Writes the string log with time to the log
        /// </summary>
        /// <param name="stringlog">String to be written</param>
        public void WriteTimeLog(string stringlog) {
            try {
                if (m_TraceListener == null)
                    return;

                if (IsDisposed)
                    return;

                DateTime now = DateTime.Now;
                StringBuilder strText = new StringBuilder();
                // Example prefix: 14:05:09.123 : message.
                strText.Append(now.ToString("HH:mm:ss.fff"));
                strText.Append(" : ");
                strText.Append(stringlog);

                m_TraceListener.WriteLine(strText.ToString());
                m_TraceListener.Flush();
            }
            catch (Exception exc) {
                System.Console.WriteLine(exc.Message);
            }
        }
    }
}//end of namespace
