/*
 * Declares a named, untyped dictionary store with keyed indexer access, add, remove, clear and
 * item arrays.
 */
namespace RENBEMEX.OMS.Common
{
	public interface IStoreDict
	{
			object[] ItemList { get;}
			object this [object key]{get; set;}
			object Get(object key);
			void Add(object key, object storeItem);
			object[] GetItemList();
			bool Contains(object key);
			void Remove(object key);
			void Clear();
			int Count();
			string Name{get;}

	}
}
