using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace RENBEMEX.OMS.Common
{
	/// <summary>
	/// IStoreList over an ArrayList: ordered by index, and duplicates and nulls are allowed.
	/// </summary>
	[Serializable]
    class ListStore : IStoreList
	{
		#region	DataMembers

		private ArrayList m_StoreItemList;
		private Type StoreType;
		#endregion

		
		#region	Property

		public string Name
		{
			get{ return this.Count().ToString() +" items";}
		}

		private void SetName(string name)
		{
		}

		protected ArrayList StoreItemList
		{
			get{ return m_StoreItemList;}
		}
		
		public Object this[int index]
		{
			get
			{
				// An out-of-range index reads as null. The setter has no such guard, and ArrayList
				// throws ArgumentOutOfRangeException.
				if((index >=0) && (index < this.Count()))
					return m_StoreItemList[index];
				return null;
			}
			set{ m_StoreItemList[index]=value;}
		}

		#endregion


		#region	Method

		public ListStore(string name)
		{
			this.SetName(name);
			m_StoreItemList=new ArrayList();
			this.StoreType= typeof(object);
		}

		public ListStore(string name, int capacity)
		{
			this.SetName(name);
			m_StoreItemList=new ArrayList(capacity);
			this.StoreType= typeof(object);
		}

		public ListStore(string name, Type type)
		{
			if(type == null)
				this.StoreType= typeof(object);
			else
				this.StoreType = type;

			this.SetName(name);
			m_StoreItemList=new ArrayList();
		}

		public ListStore(string name, int capacity, Type type)
		{
			if(type == null)
				this.StoreType= typeof(object);
			else
				this.StoreType = type;
			
			this.SetName(name);
			m_StoreItemList=new ArrayList(capacity);
		}

		/// <summary>
		/// No range check here, unlike the indexer, so a bad position throws.
		/// </summary>
		public virtual Object Get(int pos)
		{
			return m_StoreItemList[pos];
		}

		public virtual int Add(Object storeItem)
		{
			// Returns the index the item was placed at, which is always the end of the list.
			return m_StoreItemList.Add(storeItem);
		}

		/// <summary>
		/// Get the complete list of items in the store
		/// </summary>
		/// <returns></returns>
		public virtual Object[] GetItemList()
		{
			// The array's element type is StoreType, so every item must be assignable to it or
			// CopyTo throws.
			Object [] customeItemList=  (Object[]) Array.CreateInstance(StoreType, m_StoreItemList.Count); 
			m_StoreItemList.CopyTo(customeItemList);
			return customeItemList;
		}
		
		/// <summary>
		/// This methods return an array of listStore objects upto the count. Use it if the last
		/// few items are more important to be received.
		/// </summary>
		/// <param name="startPosition">Should not be equal to count</param>
		/// <returns></returns>
		public Object[] GetItemList(int startPosition)
		{
			// Returns items from startPosition to the end. With 10 items, startPosition 7 gives
			// items 7, 8 and 9, and startPosition 10 gives an empty array.
			int itemCount = 0;
			itemCount= m_StoreItemList.Count - startPosition;

			if(itemCount < 0)
				throw new IndexOutOfRangeException("startPosition higher or equal to the item counts.");

			Object [] customeItemList=  (Object[]) Array.CreateInstance(StoreType, itemCount);

			// Skipping the copy when the count is zero avoids calling CopyTo for an empty range.
			if(itemCount > 0)
				m_StoreItemList.CopyTo(startPosition, customeItemList, 0, customeItemList.Length);

			return customeItemList;
		}

		/// <summary>
		/// Returns the total number of items in the store
		/// </summary>
		/// <returns></returns>
		public virtual Int32 Count()
		{
			return m_StoreItemList.Count;
		}

		/// <summary>
		/// Checks whether the item exists in the store
		/// </summary>
		public virtual bool Contains(Object storeItem)
		{
			return m_StoreItemList.Contains(storeItem);
		}
		
		/// <summary>
		/// Removes the item from the store
		/// Only the first instance is removed, if there are multiple, even though 
		/// items are same
		/// </summary>
		public virtual void Remove(Object storeItem)
		{
			m_StoreItemList.Remove(storeItem);
		}

		public void Clear()
		{
			m_StoreItemList.Clear();
		}

		/// <summary>
		/// The list must already be sorted by the same ordering used here, or the result is
		/// meaningless. A negative result is the bitwise complement of the insertion index.
		/// </summary>
		public int BinarySearch(object value)
		{
			return m_StoreItemList.BinarySearch(value);
		}
		
		public int BinarySearch(object value, IComparer comparer)
		{
			return m_StoreItemList.BinarySearch(value, comparer);
		}

		public int BinarySearch(int index, int count, Object value, IComparer comparer)
		{
			return m_StoreItemList.BinarySearch(index, count, value, comparer);
		}


		public int IndexOf(Object value)
		{
			return m_StoreItemList.IndexOf(value);
		}
		
		public int IndexOf(Object value, int startIndex)
		{
			return m_StoreItemList.IndexOf(value, startIndex);
		}

		public int IndexOf(Object value, int startIndex, int count)
		{
			return m_StoreItemList.IndexOf(value, startIndex, count);
		}

		public void Insert( Int32 index, Object value)
		{
			m_StoreItemList.Insert(index, value);
		}

		public void RemoveAt(int index)
		{
			m_StoreItemList.RemoveAt(index);
		}

		/// <summary>
		/// Reduces capacity to the current count; a later Add grows it again.
		/// </summary>
		public void TrimToSize()
		{
			m_StoreItemList.TrimToSize();
		}

		public override string ToString()
		{
			return this.Name;
		}

		#endregion	
	}
}
