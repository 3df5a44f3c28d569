/*
 * Stores key/value pairs in a ListDictionary guarded by a CustomRWLock. Reads (Get, the indexer
 * getter, Contains, Count, GetItemList) take the shared reader lock. Writes (Add, the indexer
 * setter, Remove, Clear) take the exclusive writer lock. Every lock is released in a finally
 * block, so an exception inside never leaves it held. Because CustomRWLock rebuilds its lock on
 * deserialization, a deserialized store can be used again.
 */
using System;
using System.Collections.Specialized;
using System.Threading;

namespace RENBEMEX.OMS.Common
{
	#region DictSyncStore
	/// <summary>
	/// <para>Cache safe Store implementation.</para>
	/// Uses ReaderWriterLocks.
	/// </summary>
	[Serializable]
	internal class DictSyncStore:IStoreDict 
	{
		/// <summary>
		/// ListDictionary searches linearly, so each lookup takes time in proportion to the item
		/// count.
		/// </summary>
		private ListDictionary m_StoreItemList;
		private Type StoreType;
		private CustomRWLock rwlStore;

		public string Name
		{
			get
			{return this.Count ().ToString () +" items";}
		}
		private void SetName(string name)
		{
		}

		public object[] ItemList
		{
			get
			{return this.GetItemList();}
		}

		public object this[object key] 
		{
			get 
			{
				// A null key returns null without taking the lock.
				if (key!=null)
				{
					this.rwlStore.AcquireReaderLock(Timeout.Infinite);
					try
					{
						return(this.m_StoreItemList[key]);
					}
					finally
					{
						this.rwlStore.ReleaseReaderLock();
					}
				}
				else
				{
					return (null);
				}
			}
			set
			{
				this.rwlStore.AcquireWriterLock(Timeout.Infinite);
				try
				{
					// Assignment adds the key if it is absent and replaces the value if it is
					// present, unlike Add.
					this.m_StoreItemList[key] = value;
				}
				finally
				{
					this.rwlStore.ReleaseWriterLock();
				}
			}
		}

		protected ListDictionary StoreItemList
		{
			get
			{
				return this.m_StoreItemList;
			}
		}

		public DictSyncStore(string name)
		{
			this.SetName(name);
			this.m_StoreItemList=new ListDictionary();
			this.StoreType=typeof(object);
			this.rwlStore =new CustomRWLock();
		}
		public DictSyncStore(string name,Type type)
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
			this.m_StoreItemList=new ListDictionary();
			this.rwlStore =new CustomRWLock();
		}

		public virtual object Get (object key)
		{
			this.rwlStore.AcquireReaderLock(Timeout.Infinite);
			try
			{
				return this.m_StoreItemList[key];
			}
			finally
			{
				this.rwlStore.ReleaseReaderLock();
			}
		}		
		public virtual void Add (object key,object storeItem)
		{
			this.rwlStore.AcquireWriterLock(Timeout.Infinite);
			try
			{
				// ListDictionary.Add throws ArgumentException for a key that is already present;
				// the finally block still releases the writer lock.
				this.m_StoreItemList.Add(key,storeItem);
			}
			finally
			{
				this.rwlStore.ReleaseWriterLock();
			}
		}
		public virtual object[] GetItemList ()
		{
			this.rwlStore.AcquireReaderLock(Timeout.Infinite);
			try
			{
				// The values are copied under a single reader lock, giving a snapshot whose
				// runtime element type is StoreType; keys are not included.
				object[] arrRet = (object[])Array.CreateInstance (this.StoreType, this.m_StoreItemList.Count);
				this.m_StoreItemList.Values.CopyTo(arrRet, 0);
				return arrRet;
			}
			finally
			{
				this.rwlStore.ReleaseReaderLock();
			}
		}
      	
		public virtual int Count ()
		{
			this.rwlStore.AcquireReaderLock(Timeout.Infinite);
			try
			{
				return this.m_StoreItemList.Count;
			}
			finally
			{
				this.rwlStore.ReleaseReaderLock();
			}
		}

		public bool Contains(object key)
		{
			this.rwlStore.AcquireReaderLock(Timeout.Infinite);
			try
			{
				return this.m_StoreItemList.Contains (key);
			}
			finally
			{
				this.rwlStore.ReleaseReaderLock();
			}
		}
		public void Remove(object key)
		{
			this.rwlStore.AcquireWriterLock(Timeout.Infinite);
			try
			{
				this.m_StoreItemList.Remove (key);
			}
			finally
			{
				this.rwlStore.ReleaseWriterLock();
			}
		}
		public void Clear()
		{
			this.rwlStore.AcquireWriterLock(Timeout.Infinite);
			try
			{
				this.m_StoreItemList.Clear();
			}
			finally
			{
				this.rwlStore.ReleaseWriterLock();
			}
		}
		public override string ToString()
		{
			return (this.Name);
		}
	}
	#endregion
}
