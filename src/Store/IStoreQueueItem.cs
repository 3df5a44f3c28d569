/*
 * Declares Prev and Next links so queue items form a doubly linked chain.
 */
namespace RENBEMEX.OMS.Common.Store
{
	public interface IStoreQueueItem
	{
		IStoreQueueItem Prev{get;set;}
		IStoreQueueItem Next{get;set;}
	}
}
