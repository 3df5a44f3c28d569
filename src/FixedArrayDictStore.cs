using System;

namespace RENBEMEX.OMS.Common
{
    /// <summary>
    /// Fixed-capacity store backed by an array. Items must be IArrayItem and match a key when
    /// KeyEquals returns 0, and every lookup scans all slots.
    /// </summary>
    [Obsolete]
	class FixedArrayDictStore : IStoreDict
	{
		private Object[] m_StoreItemList;
		private Type StoreType;

		#region	Property
	
		public string Name
		{
			get{ return this.Count().ToString() +" items";}
		}

		private void SetName(string name)
		{
		}

		public Object[] ItemList
		{
			get{ return GetItemList();}
		}

		protected Object[] StoreItemList
		{
			get{ return m_StoreItemList;}
		}
		
		public Object this[Object key]
		{
			get
			{
				if(key == null)
					return null;
				return Get(key);
			}
			set
			{
				// Same rules as Add: null throws NullReferenceException and a non-IArrayItem
				// throws InvalidCastException.
				if(value == null)
					throw new NullReferenceException("Null object while adding to the store.");

				if(!(value is IArrayItem))
					throw new InvalidCastException("Type should be IArrayItem");

				Add(key, value);
			}
		}


		#endregion

		#region	Method

		public FixedArrayDictStore(string name, int capacity)
		{
			this.StoreType= typeof(object);
			m_StoreItemList= (Object[])Array.CreateInstance(this.StoreType, capacity); 
			SetName(name);
		}

		public FixedArrayDictStore(string name, int capacity, Type type)
		{
			this.StoreType= type;			
			m_StoreItemList= (Object[]) Array.CreateInstance(this.StoreType, capacity);
			SetName(name);
		}

		public void Add(Object key, Object obj)
		{
			if(obj == null)
				throw new NullReferenceException("Cannot add null object to the store.");


			if(!(obj is IArrayItem))
				throw new InvalidCastException("obj parameter should be of IArrayItem type.");

			IArrayItem item= null;
			bool bKeyAlreadyExists= false;

			int emptyIndex=-1;
			// One pass both looks for the key and notes a free slot. emptyIndex ends up holding
			// the last free slot seen.
			for(int i=0; i<m_StoreItemList.Length; i++)
			{
				if(m_StoreItemList[i]== null)
				{
					emptyIndex=i;
					continue;
				}

				item=(IArrayItem)m_StoreItemList[i];

				// A matching key is replaced in place, so Add never stores the same key twice.
				if(item.KeyEquals(key)==0)
				{
					// Key already exists in the store. So replace the
					// the value.
					bKeyAlreadyExists= true;
					m_StoreItemList[i]=obj;
					break;
				}
			}
			
			if(!bKeyAlreadyExists)
			{
				if(emptyIndex >= 0)
				{
					m_StoreItemList[emptyIndex]=obj;
					return;
				}
				else // Throw Exception 
				{
					// Reached only when the key is absent and all slots are filled.
					throw new IndexOutOfRangeException("Too many items added to the store");
				}
			}
					
		}

		public Object Get(Object key)
		{		
			IArrayItem item=null;
			for(int i=0; i<m_StoreItemList.Length; i++)
			{
				if(m_StoreItemList[i]==null) continue;
				item=(IArrayItem)m_StoreItemList[i];
				if(item.KeyEquals(key)==0)
				{
					return item;					
				}
			}

			return null;
		}

		/// <summary>
		/// Get the complete list of items in the store
		/// </summary>
		/// <returns></returns>
		public Object[] GetItemList()
		{
		
			// The copy has the full capacity, null slots included. Use Count for the number of
			// filled slots.
			Object [] customeItemList=  (Object[]) Array.CreateInstance(StoreType, m_StoreItemList.Length); 
			m_StoreItemList.CopyTo(customeItemList, 0);
			return customeItemList;
		}

		/// <summary>
		/// Returns the total number of items in the store
		/// </summary>
		/// <returns></returns>
		public Int32 Count()
		{
			int count = 0;
			foreach(Object item in m_StoreItemList)
			{
				if(item != null)
					count++;
			}
			return count;
		}

		/// <summary>
		/// Checks whether the item exists in the store
		/// </summary>
		public virtual bool Contains(Object key)
		{
			if(Get(key)==null)
				return false;

			return true;
		}
		
		/// <summary>
		/// Removes the item from the store
		/// Only the first instance is removed, if there are multiple, even though 
		/// items are same
		/// </summary>
		public void Remove(Object key)
		{
			IArrayItem item=null;
			for(int i=0; i<m_StoreItemList.Length; i++)
			{
				if(m_StoreItemList[i]==null) continue;
				item=(IArrayItem)m_StoreItemList[i];
				if(item.KeyEquals(key)==0)
				{					
					// A one-slot array has nothing to shift, so the slot is just cleared.
					if(m_StoreItemList.Length==1)
					{
						m_StoreItemList[0]=null;
						return;
					}

					// Later slots shift down one place and the last is cleared. With capacity 4,
					// [A,B,C,null] minus B gives [A,C,null,null].
					int sourceIndex= i+1;
					int length= m_StoreItemList.Length - i - 1;
					Array.Copy(m_StoreItemList, sourceIndex, m_StoreItemList, i, length);
					m_StoreItemList[m_StoreItemList.Length-1]=null;
					return;
				}
			}		
		}

		/// <summary>
		/// Resets the whole store to null.
		/// </summary>
		public void Clear()
		{
			// Capacity is kept; only the slots are nulled.
			Array.Clear(m_StoreItemList, 0, m_StoreItemList.Length);
		}

		#endregion
	}
}
