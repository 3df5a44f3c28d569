/*
 * Declares a named, untyped list store with indexed access, insertion, removal, linear and binary
 * search, and item arrays.
 */
using System.Collections;

namespace RENBEMEX.OMS.Common
{
	public interface IStoreList
	{
					
		object this [int index]{get; set;}
		object Get(int pos);
		int Add(object storeItem);
		object[] GetItemList();
		/// <summary>
		/// Returns items from startPosition onward rather than the whole list.
		/// </summary>
		object[] GetItemList(int startPosition);
		int Count();
		
		bool Contains(object item);
		void Remove(object item);
		void Clear();
		int BinarySearch(object value);
		int BinarySearch(object value, IComparer comparer);
		/// <summary>
		/// Searches count items starting at index, ordered by the supplied IComparer.
		/// </summary>
		int BinarySearch(int index, int count, object value, IComparer comparer);
		int IndexOf(object value);
		int IndexOf(object value, int startIndex);
		int IndexOf(object value, int startIndex, int count);
		void Insert(int index, object value);
		void RemoveAt(int index);
		void TrimToSize();

		string Name{get;}
	}
}
