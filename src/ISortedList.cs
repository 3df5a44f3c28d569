/*
 * Declares a named, untyped sorted-list store: items are added, found by binary search or index,
 * removed singly or by range, and read by position or as an array.
 */
namespace RENBEMEX.OMS.Common
{
	public interface ISortedList
	{
			bool Contains(object storeItem);
			int Add(object storeItem);
			void Remove(object storeItem);
			void RemoveRange(int start, int count);
			void Clear();
			int BinarySearch(object value);
			int IndexOf(object value);
			int IndexOf(object value, int startIndex);
			int IndexOf(object value, int startIndex, int count);
			void RemoveAt(int index);
			void TrimToSize();
			string Name{get;}
			object this [int index]{get;}
			object Get(int pos);			
			object[] GetItemList();
			void OverwriteIndexedRange(System.Collections.ArrayList srcList, int srcStart, int srcCount);
			int Count();
	}

}
