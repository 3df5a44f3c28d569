/*
 * Writes a comma-separated performance log for the current process. The constructor writes one
 * header row that names the counters and each given queue. Start then launches a background thread
 * that, every Interval milliseconds, builds one row of values from PerformanceMonitor and writes
 * it through LazyWriter. The process name captured in the constructor selects the process that
 * every counter reads. The header and the rows share one column order, so a column added to one
 * must be added to the other.
 */
using System;
using System.Threading;
using System.Text;


namespace RENBEMEX.OMS.Common
{
	/// <summary>
	/// Summary description for AppStatisticsLogger.
	/// </summary>
	public class AppStatisticsLogger
	{
		public AppStatisticsLogger(string logFileName,int Interval,string[] messageQueues)
		{
			m_Interval = Interval;
			m_MessageQueues=messageQueues;
			m_applicationName=System.Diagnostics.Process.GetCurrentProcess().ProcessName ;
			
			m_appMonitor=new PerformanceMonitor ();
			m_logWriter=new LazyWriter (logFileName);
			
			m_logString=new StringBuilder ();
			
			m_logString.Append("Private Bytes, ");
			m_logString.Append("CPU Usage, ");
			m_logString.Append("No.Of Threads, ");
			m_logString.Append("NP Pool, ");
			m_logString.Append("% Time In GC, ");
			
			if(m_MessageQueues !=null)
			{
				foreach( string msg in m_MessageQueues)
				{
					m_logString.Append(msg );
					m_logString.Append(",");
				}
			}			
			m_logWriter.Write (m_logString.ToString ());
			// The builder is emptied because LogWriteMethod reuses it for every row and expects it
			// to start blank.
			m_logString.Remove (0,m_logString.Length );
		}
		
		public void Start()
		{
			// The event is created here and nothing in this class sets it, so WaitOne in the loop
			// always waits the full interval and serves as a timed pause.
			m_ResetEvent =new AutoResetEvent (false);	
			m_thread = new Thread(new ThreadStart(LogWriteMethod));
			// As a background thread it doesn't keep the process alive once the foreground threads
			// end.
			m_thread.IsBackground = true;
			m_thread.Start();
		}
		public void Stop()
		{
			if( m_thread != null)
			{
				m_thread.Abort () ;
			}
		}

		private void LogWriteMethod()
		{
			while(true)
			{
				m_ResetEvent.WaitOne(m_Interval,false);
				m_logString.Append(m_appMonitor.GetPrivateBytes ( m_applicationName));
				m_logString.Append(", ");
				m_logString.Append(m_appMonitor.GetProcessorTime ( m_applicationName));
				m_logString.Append(", ");
				m_logString.Append(m_appMonitor.GetThreadCount ( m_applicationName));
				m_logString.Append(", ");
				m_logString.Append(m_appMonitor.GetPoolNonPagedBytes ( m_applicationName));
				m_logString.Append(", ");
				m_logString.Append(m_appMonitor.GetPercentageTimeInGC ( m_applicationName));
				m_logString.Append(", ");	
				if(m_MessageQueues !=null)
				{
					foreach (string msgQueue in m_MessageQueues )
					{
						m_logString.Append (m_appMonitor.GetMessageCount (msgQueue ) );
						m_logString.Append(",");
					}
				}
				m_logWriter.Write (m_logString.ToString ());
				m_logString.Remove (0,m_logString.Length );
			}
		}
		private int m_Interval;
		private string[] m_MessageQueues;
		
		private Thread m_thread;
		private AutoResetEvent m_ResetEvent ;
		private LazyWriter m_logWriter;
		private StringBuilder m_logString;
		private PerformanceMonitor m_appMonitor;
		private string m_applicationName;
	}
}
