/*
 * Wraps an ArrayList so that each member locks the list object with Monitor for the length of one
 * ArrayList call, which keeps two calls on the same store from overlapping. A sequence of calls,
 * such as Count followed by Get, is not atomic as a group. Subclasses reach the list through
 * StoreItemList and must lock that same object to stay consistent. Name reports the item count,
 * because the constructors don't store the name.
 */
using System;
using System.Collections;
using System.Threading;
using RENBEMEX.OMS.Common.Store;

namespace RENBEMEX.OMS.Common
{
   	[Serializable]
	internal class ListLockStore:IStoreList 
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
				// An out-of-range index gives null rather than an exception; the setter has no
				// such check, so ArrayList throws there instead.
				if (index>=0 && index<this.Count() )
				{
					object o;
					// Enter sits before try so that Exit runs only after Enter has succeeded.
					Monitor.Enter(this.m_StoreItemList);
					try
					{
						o=this.m_StoreItemList[index];
					}
					finally
					{
						Monitor.Exit(this.m_StoreItemList);
					}
					return (o);
				}
				else
				{
					return (null);
				}
			}
			set 
			{
				Monitor.Enter(this.m_StoreItemList);
				try
				{
					this.m_StoreItemList[index] = value;
				}
				finally
				{
					Monitor.Exit(this.m_StoreItemList);
				}
			}
		}

		public ListLockStore(string name)
		{
			this.SetName(name);
			this.m_StoreItemList=new ArrayList();
			this.StoreType=typeof(object);
		}
		public ListLockStore(string name,int capacity)
		{
			this.SetName(name);
			this.m_StoreItemList=new ArrayList(capacity);
			this.StoreType=typeof(object);

		}
		public ListLockStore(string name,Type type)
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
		public ListLockStore(string name,int capacity,Type type)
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
			object ret;
			Monitor.Enter(this.m_StoreItemList);
			try
			{
				ret=this.m_StoreItemList[pos];
			}
			finally
			{
				Monitor.Exit(this.m_StoreItemList);
			}
			return ret;
		}		
		public virtual int Add (object storeItem)
		{
			int ret=0;
			Monitor.Enter(this.m_StoreItemList);
			try
			{
				// ArrayList.Add returns the new item's index, which equals the count before the
				// add.
				ret = this.m_StoreItemList.Add(storeItem);
			}
			finally
			{
				Monitor.Exit(this.m_StoreItemList);
			}
			return ret;
		}
		public virtual object[] GetItemList ()
		{
			object[] arrRet;
			Monitor.Enter(this.m_StoreItemList);
			try
			{
				// The copy is made inside the lock, so it is a consistent snapshot whose element
				// type is StoreType.
				arrRet = (object[])Array.CreateInstance (this.StoreType, this.m_StoreItemList.Count);
				this.m_StoreItemList.CopyTo (arrRet, 0);
			}
			finally
			{
				Monitor.Exit(this.m_StoreItemList);
			}
			return arrRet;
		}
      	
		/// <summary>
		/// Gets a subset of current Items in the Datastructure
		/// </summary>         
		public object[] GetItemList (int startPosition)
		{
			object[] arrRet = null;
			int itemCount=0;

			Monitor.Enter(this.m_StoreItemList);
			try
			{
				// Example with 5 items: startPosition 2 gives itemCount 3 and copies indices 2 to
				// 4. startPosition 5 gives an empty array, and 6 gives -1, which throws.
				itemCount = this.m_StoreItemList.Count - startPosition ;
				if (itemCount < 0)
				{
					throw new IndexOutOfRangeException ("startPosition higher or equal to the item counts.");
				}
				arrRet = (object[])Array.CreateInstance (this.StoreType, itemCount);

				if (itemCount > 0)
				{
					this.m_StoreItemList.CopyTo (startPosition, arrRet, 0, itemCount);
				}
			}
			finally
			{
				Monitor.Exit(this.m_StoreItemList);
			}
			return arrRet;
		}
		public virtual int Count ()
		{
			int ret;
			Monitor.Enter(this.m_StoreItemList);
			try
			{
				ret = this.m_StoreItemList.Count;
			}
			finally
			{
				Monitor.Exit(this.m_StoreItemList);
			}
			return ret;
		}
		public virtual bool Contains (object storeItem)
		{
			bool ret;
			Monitor.Enter(this.m_StoreItemList);
			try
			{
				ret = this.m_StoreItemList.Contains (storeItem);
			}
			finally
			{
				Monitor.Exit(this.m_StoreItemList);
			}
			return ret;
		}
		public virtual void Remove (object storeItem)
		{
			Monitor.Enter(this.m_StoreItemList);
			try
			{
				// Only the first item equal to storeItem is removed; if nothing matches, the list
				// is left unchanged.
				this.m_StoreItemList.Remove (storeItem);
			}
			finally
			{
				Monitor.Exit(this.m_StoreItemList);
			}
		}
		public void Clear()
		{
			Monitor.Enter(this.m_StoreItemList);
			try
			{
				this.m_StoreItemList.Clear();
			}
			finally
			{
				Monitor.Exit(this.m_StoreItemList);
			}
		}
		/// <summary>
		/// Note that the value must be a sorted IList to run 100% correctly
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public int BinarySearch (object value)
		{
			int ret;
			Monitor.Enter(this.m_StoreItemList);
			try
			{
				// Uses each item's IComparable through the default comparer. Like the other
				// overloads, it returns a match index or the complement of the insertion point,
				// and that result is only meaningful when the list is sorted in the same order.
				ret = this.m_StoreItemList.BinarySearch (value);
			}
			finally
			{
				Monitor.Exit(this.m_StoreItemList);
			}
			return ret;
		}
		public int BinarySearch (
			object value,
			IComparer comparer)
		{
			int ret;
			Monitor.Enter(this.m_StoreItemList);
			try
			{
				ret = this.m_StoreItemList.BinarySearch (value,comparer);
			}
			finally
			{
				Monitor.Exit(this.m_StoreItemList);
			}
			return ret;
		}
		public int BinarySearch (
			int index,
			int count,
			object value,
			IComparer comparer)
		{
			int ret;
			Monitor.Enter(this.m_StoreItemList);
			try
			{
				// Searches only the count items from index, but an insertion-point complement
				// still gives a position in the whole list.
				ret = this.m_StoreItemList.BinarySearch (index, count, value, comparer);
			}
			finally
			{
				Monitor.Exit(this.m_StoreItemList);
			}
			return ret;
		}
		/// <summary>
		/// IndexOf scans linearly with Equals, unlike BinarySearch.
		/// </summary>
		public int IndexOf (object value)
		{
			int ret;
			Monitor.Enter(this.m_StoreItemList);
			try
			{
				ret = this.m_StoreItemList.IndexOf ( value);
			}
			finally
			{
				Monitor.Exit(this.m_StoreItemList);
			}
			return ret;
		}
		public int IndexOf (object value,int startIndex)
		{
			int ret;
			Monitor.Enter(this.m_StoreItemList);
			try
			{
				ret = this.m_StoreItemList.IndexOf (value, startIndex);
			}
			finally
			{
				Monitor.Exit(this.m_StoreItemList);
			}
			return ret;
		}
		public int IndexOf (object value,int startIndex, int count)
		{
			int ret;
			Monitor.Enter(this.m_StoreItemList);
			try
			{
				ret = this.m_StoreItemList.IndexOf ( value, startIndex, count);
			}
			finally
			{
				Monitor.Exit(this.m_StoreItemList);
			}
			return ret;
		}
		public void Insert (int index, object value)
		{
			Monitor.Enter(this.m_StoreItemList);
			try
			{
				// Insert places the item exactly where the caller asks, so later BinarySearch
				// results depend on the caller keeping the list in order.
				this.m_StoreItemList.Insert (index, value);
			}
			finally
			{
				Monitor.Exit(this.m_StoreItemList);
			}
		}
		public void RemoveAt (int index)
		{
			Monitor.Enter(this.m_StoreItemList);
			try
			{
				this.m_StoreItemList.RemoveAt (index);
			}
			finally
			{
				Monitor.Exit(this.m_StoreItemList);
			}
		}
		public void TrimToSize()
		{
			Monitor.Enter(this.m_StoreItemList);
			try
			{
				this.m_StoreItemList.TrimToSize();
			}
			finally
			{
				Monitor.Exit(this.m_StoreItemList);
			}
		}
		public override string ToString()
		{
			return (this.Name);
		}
	}
}
