using System;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;

namespace RENBEMEX.OMS.Common
{
	/// <summary>
	/// IStoreDict over a ListDictionary. Lookups scan the entries one by one, so cost grows with
	/// the item count.
	/// </summary>
	class DictStore : IStoreDict
	{
		#region	DataMembers

		private ListDictionary m_StoreItemList;
		private Type StoreType;

		#endregion

		#region	Property

		public string Name
		{
			// Ignores the constructor's name and reports the current count, e.g. "3 items".
			get{ return this.Count().ToString() +" items";}
		}

		private void SetName(string name)
		{
		}

		public Object[] ItemList
		{
			get{ return GetItemList();}
		}

		public Object this[Object key]
		{
			get
			{
				// A null key reads as null instead of throwing.
				if(key == null)
					return null;
				return m_StoreItemList[key];
			}
			// Adds the key or replaces its value. Add, by contrast, throws on a duplicate key.
			set{ m_StoreItemList[key]=value;}
		}

		protected ListDictionary StoreItemList
		{
			get{ return m_StoreItemList;}
		}

		#endregion

		#region	Method

		public DictStore(string name)
		{
			this.SetName(name);
			m_StoreItemList=new ListDictionary();
			this.StoreType= typeof(object);
		}


		public DictStore(string name, Type type)
		{
			if(type == null)
				this.StoreType= typeof(object);
			else
				this.StoreType = type;

			this.SetName(name);
			m_StoreItemList=new ListDictionary();
		}

		public virtual Object Get(Object key)
		{
			return StoreItemList[key];
		}

		public virtual void Add(Object key, Object storeItem)
		{
			StoreItemList.Add(key, storeItem);
		}

		/// <summary>
		/// Get the complete list of items in the store
		/// </summary>
		/// <returns></returns>
		public virtual Object[] GetItemList()
		{
			// The array's element type is StoreType, so callers can cast it to StoreType[]. Every
			// stored value must be assignable to StoreType, or CopyTo throws.
			Object [] customeItemList=  (Object[]) Array.CreateInstance(StoreType, StoreItemList.Count); 
			StoreItemList.Values.CopyTo(customeItemList, 0);
			return customeItemList;
		}

		/// <summary>
		/// Returns the total number of items in the store
		/// </summary>
		/// <returns></returns>
		public virtual Int32 Count()
		{
			return StoreItemList.Count;
		}

		/// <summary>
		/// Checks whether the item exists in the store
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public bool Contains(Object key)
		{
			return StoreItemList.Contains(key);
		}
		
		/// <summary>
		/// Removes the item from the store
		/// </summary>
		/// <param name="key"></param>
		public void Remove(Object key)
		{
            StoreItemList.Remove(key);
		}

		public void Clear()
		{
			StoreItemList.Clear();
		}

		public override string ToString()
		{
			return this.Name;
		}

		#endregion
	}
}
