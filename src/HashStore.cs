/*
 * HashStore implements IStoreDict over a Hashtable, and its element Type is used only to build the
 * typed arrays that GetItemList returns. FixedDictStore holds a fixed number of ItemKeyComparer
 * slots, matched with Equals by a linear scan, reusing null slots for new items. Name gives the
 * item count rather than the name passed to the constructors.
 */
using System;
using System.Collections;

namespace RENBEMEX.OMS.Common
{
	[Serializable]
	class HashStore : IStoreDict
	{
		private Hashtable m_StoreItemList;
		private Type StoreType;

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

		/// <summary>
		/// The getter returns null for a null key and for a missing key; the setter adds a new key
		/// or replaces the value of an existing one.
		/// </summary>
		public Object this[Object key]
		{
			get
			{
				if(key == null)
					return null;
				return m_StoreItemList[key];
			}
			set { m_StoreItemList[key]=value;}
		}

		protected Hashtable StoreItemList
		{
			get{ return m_StoreItemList;}
		}

		public HashStore(string name)
		{
			this.SetName(name);
			this.StoreType= typeof(object);
			m_StoreItemList=new Hashtable();
		}

		public HashStore(string name, int capacity)
		{
			this.SetName(name);
			this.StoreType= typeof(object);
			m_StoreItemList= new Hashtable(capacity);
		}

		/// <summary>
		/// A null type falls back to object, so GetItemList still works and returns an object[].
		/// </summary>
		public HashStore(string name, Type type)
		{
			if(type == null)
				this.StoreType= typeof(object);
			else
				this.StoreType = type;

			this.SetName(name);
			m_StoreItemList=new Hashtable();
		}

		public HashStore(string name, int capacity, Type type)
		{
			if(type == null)
				this.StoreType= typeof(object);
			else
				this.StoreType = type;
			
			this.SetName(name);
			m_StoreItemList= new Hashtable(capacity);
		}

		public virtual Object Get(Object key)
		{
			return StoreItemList[key];
		}

		/// <summary>
		/// Hashtable.Add throws on a key that is already present; use the indexer to overwrite a
		/// value.
		/// </summary>
		public virtual void Add(Object key, Object storeItem)
		{
			StoreItemList.Add(key, storeItem);
		}
		
		/// <summary>
		/// The array has StoreType as its element type, so a caller can cast it, for example to
		/// AutoQueue[]; CopyTo throws if a stored value is not of that type.
		/// </summary>
		public virtual Object[] GetItemList()
		{
			Object [] customeItemList=  (Object[]) Array.CreateInstance(StoreType, StoreItemList.Count); 
			StoreItemList.Values.CopyTo(customeItemList, 0);
			return customeItemList;
		}

		public virtual Int32 Count()
		{
			return StoreItemList.Count;
		}

		public virtual bool Contains(Object key)
		{
			return StoreItemList.Contains(key);
		}

		public virtual void Remove(Object key)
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
	}

	/// <summary>
	/// Fixed-capacity slot array that replaces matching items in place and fills empty slots, with
	/// no growth.
	/// </summary>
	public class FixedDictStore
	{
		private object[] m_StoreItemList;


		/// <summary>
		/// size fixes the capacity for the object's lifetime, and type must be a reference type for
		/// the cast to object[] to succeed.
		/// </summary>
		public FixedDictStore(string name, Type type, int size)
		{
			m_StoreItemList= (object[])Array.CreateInstance(type, size); 
		}
		
		/// <summary>
		/// The scan remembers the first empty slot and replaces a matching item where it stands.
		/// For example, with slots [A, null, B, null], adding an item equal to B replaces slot 2,
		/// and adding a new C fills slot 1. When no slot is empty and nothing matches, it throws.
		/// </summary>
		public void add(ItemKeyComparer storeItem)
		{
			int index=-1;
			for(int i=0; i< m_StoreItemList.Length; i++)
			{
				if(m_StoreItemList[i]==null)	
				{
					if(index != -1)
						continue;

					index= i;
					continue;
				}

				if(((ItemKeyComparer)m_StoreItemList[i]).Equals(storeItem))
				{
					m_StoreItemList[i]=storeItem;
					return;
				}
			}

			if(index != -1)
			{
				m_StoreItemList[index]=storeItem;
				return;
			}

			throw new Exception("Cannot Add");
		}

		public object Get(ItemKeyComparer key)
		{
			for(int i=0; i< m_StoreItemList.Length; i++)
			{
				if(m_StoreItemList[i] != null && ((ItemKeyComparer)m_StoreItemList[i]).Equals(key))
					return m_StoreItemList[i];
			}

			return null;
		}

		/// <summary>
		/// Only the first match is cleared, which leaves a gap that a later add fills.
		/// </summary>
		public void Remove(ItemKeyComparer key)
		{
			for(int i=0; i< m_StoreItemList.Length; i++)
			{
				if(m_StoreItemList[i] != null && ((ItemKeyComparer)m_StoreItemList[i]).Equals(key))
				{
					m_StoreItemList[i]=null;
					return;
				}
			}
		}
	}
}
