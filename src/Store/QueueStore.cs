using System.Threading;
using RENBEMEX.OMS.Common;

namespace RENBEMEX.OMS.Common.Store
{
	/// <summary>
	/// Non Thread-Safe Queue Wrapper for managing Queue
	/// Members of this Queue is equivalent to a node (IStoreQueueItem)
	/// </summary>
	class QueueStore
	{
		#region Members
		/// <summary>
		/// head of the Queue
		/// </summary>
		IStoreQueueItem Head;
		/// <summary>
		/// end of the Queue
		/// </summary>
		IStoreQueueItem Tail;
		#endregion

		#region IStoreQueue Members
		string Name
		{
			get {return "";}
		}
		#endregion


		#region Get Methods List

		public object[] GetItemList()
		{	return null;
		}

		#endregion

		#region Enqueue Dequeue methods

		/// <summary>
		/// Items link through their own Prev and Next, so one item must not sit in two queues at
		/// once.
		/// </summary>
		public void Enqueue(IStoreQueueItem obj)
		{
			if (Head == null) // if current queue is empty 
			{
				// An empty queue makes the item both head and tail.
				Head = obj; 
				Tail = obj; 
				obj.Prev = null; 
				obj.Next = null; 
				return;
			}
			Tail.Next = obj; 
			obj.Prev = Tail; 
			obj.Next = null; 
			Tail = obj;
		}
		private IStoreQueueItem Dequeue()
		{
			return null;
		}

		#endregion
	}
}
