/*
 * Keeps objects in an ArrayList ordered by SortedListComparer. Add finds the slot with
 * BinarySearch and inserts there. Remove, RemoveRange and OverwriteIndexedRange change the list
 * without searching. No member takes a lock. Name reports the current item count, because the name
 * passed to the constructors is not stored.
 */
using System;
using System.Collections;
using RENBEMEX.OMS.Common.Store;

namespace RENBEMEX.OMS.Common
{
	public class BinarySortedList:ISortedList 
	{
		private ArrayList m_StoreItemList;
		private Type StoreType;
		
		public string Name
		{
			get
			{return this.Count ().ToString () +" items";}
		}
		private void SetName(string name)
		{
		}

		protected ArrayList StoreItemList
		{
			get
			{
				return this.m_StoreItemList;
			}
		}

		public object this[int index] 
		{
			get 
			{
				// An out-of-range index returns null here, while Get lets ArrayList throw.
				if (index>=0 && index<this.Count() )
				{
					return this.m_StoreItemList[index];
				}
				else
				{
					return (null);
				}
			}
		}

		private SortedListComparer comparer = new SortedListComparer();
		public BinarySortedList(string name)
		{
			this.SetName(name);
			this.m_StoreItemList=new ArrayList();
			this.StoreType=typeof(object);
		}
		internal BinarySortedList()
		{}
		internal BinarySortedList(string name,int capacity)
		{
			this.SetName(name);
			this.m_StoreItemList=new ArrayList(capacity);
			this.StoreType=typeof(object);

		}

		internal BinarySortedList(string name,Type type)
		{
			if(type==null)
			{
				this.StoreType=typeof (object);
			}
			else
			{
				this.StoreType=type;
			}
			this.SetName(name);
			this.m_StoreItemList=new ArrayList();
		}
		
		internal BinarySortedList(string name,int capacity,Type type)
		{
			if(type==null)
			{
				this.StoreType=typeof (object);
			}
			else
			{
				this.StoreType=type;
			}
			this.SetName(name);
			this.m_StoreItemList=new ArrayList(capacity);
		}

		public virtual object Get (int pos)
		{
			return (this.StoreItemList[pos]);
		}		
		public virtual int Add (object storeItem)
		{
			// Insert at the appropriate index found with a binary search
			int iInsIdx;
			int iBinSrc;
			int iRetIdx = 0;
			if(m_StoreItemList.Count == 0)
			{	iRetIdx = m_StoreItemList.Add (storeItem);
				return iRetIdx;
			}
			// When an equal item exists, BinarySearch returns the index of one such item and the
			// new item is inserted in front of it.
			iBinSrc = BinarySearch(storeItem);
			if ( iBinSrc >= 0)
			{	iRetIdx = iBinSrc;
				m_StoreItemList.Insert(iRetIdx, storeItem);
			}
			else
			{	//Int Complement of iBinSrc yields insertingIndex
				// Example, with a comparer that orders numbers ascending: for [10, 20, 30], adding
				// 25 makes BinarySearch return -3, and ~ gives 2. Because 30 compares greater than
				// 25, 25 goes in at 2, giving [10, 20, 25, 30]. Adding 40 gives index 3, which
				// equals Count, so 40 is appended.
				iInsIdx = ~iBinSrc; 
				if(iInsIdx < StoreItemList.Count)
				{
					//Compare iBinSrc with the value in ArrayList with calculated Index
					IComparable rObjInListObj = (IComparable)(StoreItemList[iInsIdx]);
					// This comparison uses the stored item's own IComparable rather than the
					// comparer, so stored items must implement IComparable or the cast throws.
					int iRetComp = rObjInListObj.CompareTo(storeItem);
					//For ascending indexing check for greater Index, ie. (iRetComp < 0)
					if (iRetComp < 0)  
					{	iRetIdx = iInsIdx + 1;
					}
					else //Insert it at the calculated Index, ie. at insertIndex
					{	iRetIdx = iInsIdx;
					}
					//Insert the value
					m_StoreItemList.Insert(iRetIdx, storeItem);
					}
				else
				{
					//Call Add for appending at the last Entry
					iRetIdx = m_StoreItemList.Add (storeItem);
				}

			}
		
			
			return iRetIdx;
		}
		public virtual object[] GetItemList ()
		{
			// StoreType becomes the runtime element type of the returned copy, so later changes to
			// the list don't reach it.
			object[] arrRet = (object[])Array.CreateInstance (this.StoreType, this.m_StoreItemList.Count);
			this.m_StoreItemList.CopyTo (arrRet, 0);
			return arrRet;
		}
      	
		/// <summary>
		/// Appends a range of items from the source list
		/// </summary>         
		public virtual void OverwriteIndexedRange(ArrayList srcList, int srcStart, int srcCount)
		{
			// Appends srcCount items, starting at srcStart, to the end without searching, so any
			// order in the result depends on the source range.
			StoreItemList.AddRange(srcList.GetRange(srcStart, srcCount)); 
		}

		public virtual int Count ()
		{
			return (this.m_StoreItemList.Count);
		}
		/// <summary>
		/// Contains, Remove and IndexOf scan linearly with Equals rather than with the comparer.
		/// </summary>
		public virtual bool Contains (object storeItem)
		{
			return (this.m_StoreItemList.Contains (storeItem));
		}
		public virtual void Remove (object storeItem)
		{
			this.StoreItemList.Remove (storeItem);
		}
		public virtual void RemoveRange(int start, int count)
		{
			StoreItemList.RemoveRange(start, count);
		}
		public void Clear()
		{
			this.StoreItemList.Clear();
		}
		public int BinarySearch (object value)
		{
			// Returns the index of a match, or the bitwise complement of the insertion point when
			// there is no match. The result is only meaningful while the list is sorted by this
			// same comparer.
			return (this.StoreItemList.BinarySearch (value,this.comparer));
		}
		public int IndexOf (object value)
		{
			return (this.StoreItemList.IndexOf (value));
		}
		public int IndexOf (object value,int startIndex)
		{
			return (this.StoreItemList.IndexOf (value, startIndex));
		}
		public int IndexOf (object value,int startIndex, int count)
		{
			return (this.StoreItemList.IndexOf (value, startIndex, count));
		}
		public void RemoveAt (int index)
		{
			this.StoreItemList.RemoveAt (index);
		}
		public void TrimToSize()
		{
			this.StoreItemList.TrimToSize();
		}
		public override string ToString()
		{
			return (this.Name);
		}

		
	}
}
