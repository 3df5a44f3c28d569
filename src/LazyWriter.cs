using System;
using System.IO;

using RENBEMEX.OMS.Common;

namespace RENBEMEX.OMS.Common
{
	/// <summary>
	/// Implements a way to write to the LOG file... as and when total count goes 0... writes in file, thus taking
	/// any slack in any attempt to write the log file
	/// </summary>
	public class LazyWriter
	{
		private AutoQueue LazyQueue;
		private int m_BufferCount;
		TraceLog TraceLogger = new TraceLog();

		/// <summary>
		/// Constructor with proper filename
		/// </summary>
		public LazyWriter(string filename)
		{
			
			TraceLogger.LogFileName = filename;
			if (TraceLogger.LogFileName.Trim().Length==0)
				throw new Exception("Could not open log file.");
            
            LazyQueue = new AutoQueue("LazyQueue (" + Path.GetFileName(filename) + ")",AutoQueue.QueueUseCount.One,AutoQueue.ThreadUseCount.One);
			
			// Startup
			Notify(this,PRIORITY.NORMAL,new LogHolder("----------"));
			
			
			// The startup separator above goes through Notify on the constructing thread, before
			// the handler is registered. It needs LazyQueue to exist because Notify reads
			// TotalCount.
			LazyQueue.RegisterEvent+=new DataFlowEvent(Notify);
			// Enable Async operations
			LazyQueue.Enabled = true;

			// Make this Lower priority
			LazyQueue.NormalQueueThreadPriority = System.Threading.ThreadPriority.Lowest;

			// Start the queue...
			LazyQueue.StartThread();
		}
		/// <summary>
		/// Write the log message in Lazyfashion
		/// </summary>
		/// <param name="log">Log message</param>
		public void Write(string log)
		{
			LogHolder logHolder = new LogHolder(log);
			LazyQueue.Add(logHolder,PRIORITY.NORMAL);
		}
		/// <summary>
		/// Write the log message in Lazyfashion
		/// </summary>
		/// <param name="logHolder">LogHolder - Log message</param>
		public void Write(LogHolder logHolder)
		{
			LazyQueue.Add(logHolder,PRIORITY.NORMAL);
		}

		/// <summary>
		/// Runs on the queue thread and expects a LogHolder; any other object throws
		/// InvalidCastException.
		/// </summary>
		private bool Notify(object sender, PRIORITY priority, object toWrite)
		{
			LogHolder logHolder = (LogHolder)toWrite;            
			TraceLogger.BufferLog(logHolder.ToString());
			m_BufferCount ++;

			// Flush as soon as the queue is drained. Under load, flush once more than 10 entries
			// are buffered, that is every 11th, so a burst costs few file writes.
			if (LazyQueue.TotalCount==0)
			{
				TraceLogger.FlushLog();
				m_BufferCount = 0;
			}
			else
				if (m_BufferCount>10)
				{
					TraceLogger.FlushLog();
					m_BufferCount = 0;
				}
			return true;
		}
		/// <summary>
		/// Free all resources
		/// </summary>
		public void Dispose()
		{
			// The queue is shut down first, then the final flush writes what is buffered before
			// the trace log is disposed.
			LazyQueue.FreeAutoQueue();
			LazyQueue.Clean();
			LazyQueue.Dispose();
			
			TraceLogger.FlushLog();
			TraceLogger.Dispose();
		}
	}
}
