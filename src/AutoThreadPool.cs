/*
 * Hands each added object to the .NET thread pool, which later calls RaiseEvent on a pool thread
 * to pass it to the registered DataFlowEvent handler at normal priority. If no handler is set when
 * the work item runs, the object is dropped.
 */
using System.Threading;

namespace RENBEMEX.OMS.Common
{
	public class AutoThreadPool
	{
		private DataFlowEvent m_DataFlowEvent;

		private WaitCallback m_WaitCallback;

		public DataFlowEvent RegisterEvent
		{
			get{ return m_DataFlowEvent;}
			set{ m_DataFlowEvent= value;}}
	
		public AutoThreadPool()
		{
			// One delegate is built here and reused for every Add.
			m_WaitCallback= new WaitCallback(RaiseEvent);
		}

		public void Add(object obj)
		{
			ThreadPool.QueueUserWorkItem(m_WaitCallback, obj);
		}

		private void RaiseEvent(object obj)
		{
			if(m_DataFlowEvent != null)
				m_DataFlowEvent(this, PRIORITY.NORMAL, obj);
		}
	}
}
