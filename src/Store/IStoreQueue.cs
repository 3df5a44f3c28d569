/*
 * Declares a named queue of linked items with enqueue, dequeue and listing.
 */
namespace RENBEMEX.OMS.Common.Store
{
	public interface IStoreQueue
	{
		string Name{get;}
		object[] GetItemList();
		void Enqueue(IStoreQueueItem obj);
		IStoreQueueItem Dequeue();
	}
}
