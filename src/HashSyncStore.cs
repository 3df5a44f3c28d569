/*
 * Keeps objects in a Hashtable keyed by arbitrary objects and guards each public read with the
 * CustomRWLock reader side and each write with its writer side, releasing it in finally. The typed
 * constructors record an element type that GetItemList uses to build its result array, so
 * HashContainer can cast that array to its value type. Name and ToString report the current item
 * count, since SetName discards the name passed to the constructors.
 */
using System;
using System.Collections;
using System.Threading;

namespace RENBEMEX.OMS.Common
{
    /// This type stores an associative hash combind with a list
    /// Instance can exhibit both of its characteristics
    [Serializable]
    internal class HashSyncStore : IStoreDict
    {
        private Hashtable m_StoreItemList;
        /// <summary>
        /// Element type for arrays built by GetItemList; object unless a constructor receives a
        /// non-null type.
        /// </summary>
        Type StoreType;
        CustomRWLock rwlStore;

        public string Name
        {
            get
            {
                // Gives text such as "3 items", read under the reader lock through Count.
                return Count().ToString() + " items";
            }
        }
        private void SetName(string name)
        {
        }

        public object[] ItemList
        {
            get
            {
                return GetItemList();
            }
        }

        public object this[object key]
        {
            get
            {
                // Returning early avoids Hashtable's ArgumentNullException for a null key and
                // skips taking the lock.
                if (key == null) return null;
                rwlStore.AcquireReaderLock(Timeout.Infinite);
                try
                {
                    return m_StoreItemList[key];
                }
                finally
                {
                    rwlStore.ReleaseReaderLock();
                }
            }
            // The Hashtable indexer adds the key when absent and replaces the value when present,
            // so unlike Add it never throws on a duplicate key.
            set
            {
                rwlStore.AcquireWriterLock(Timeout.Infinite);
                try
                {
                    m_StoreItemList[key] = value;
                }
                finally
                {
                    rwlStore.ReleaseWriterLock();
                }
            }
        }
        /// <summary>
        /// Exposes the raw Hashtable to subclasses; access through it does not take rwlStore, so
        /// subclasses must lock around it themselves.
        /// </summary>
        protected System.Collections.Hashtable StoreItemList
        {
            get
            {
                return m_StoreItemList;
            }
        }

        public HashSyncStore(string name)
        {
            SetName(name);
            m_StoreItemList = new Hashtable();
            StoreType = typeof(System.Object);
            rwlStore = new CustomRWLock();
        }
        // Constructor
        public HashSyncStore(string name, int capacity)
        {
            SetName(name);
            // capacity is only the initial size; the table grows past it, and a negative value
            // throws ArgumentOutOfRangeException.
            m_StoreItemList = new Hashtable(capacity);
            StoreType = typeof(System.Object);
            rwlStore = new CustomRWLock();
        }

        /// Constructor which specifies the Storage Type
        public HashSyncStore(string name, System.Type type)
        {
            // the default
            if (type == null)
                StoreType = typeof(System.Object);
            else
                StoreType = type;

            SetName(name);
            m_StoreItemList = new Hashtable();
            rwlStore = new CustomRWLock();
        }
        // Constructor which specifies the Storage Type
        public HashSyncStore(string name, int capacity, System.Type type)
        {
            // the default
            if (type == null)
                StoreType = typeof(System.Object);
            else
                StoreType = type;

            SetName(name);
            m_StoreItemList = new Hashtable(capacity);
            rwlStore = new CustomRWLock();
        }
        // Get an item from the Store for a key
        public virtual object Get(System.Object key)
        {
            rwlStore.AcquireReaderLock(Timeout.Infinite);
            try
            {
                // get from the non lock hash
                return m_StoreItemList[key];
            }
            finally
            {
                rwlStore.ReleaseReaderLock();
            }
        }
        // Adds an item into the hash
        public virtual void Add(System.Object key, System.Object storeItem)
        {
            // Hashtable.Add throws ArgumentException for an existing key; the finally still
            // releases the writer lock, so a failed add leaves the store usable.
            rwlStore.AcquireWriterLock(Timeout.Infinite);
            try
            {
                // add into the non-lock hash
                m_StoreItemList.Add(key, storeItem);
            }
            finally
            {
                rwlStore.ReleaseWriterLock();
            }
        }

        // Get all the Items in the Store
        public virtual System.Object[] GetItemList()
        {
            rwlStore.AcquireReaderLock(Timeout.Infinite);
            System.Object[] listItems;
            try
            {
                // Builds an array of StoreType, e.g. a string-typed store with 2 items yields
                // string[2]; the cast to object[] needs a reference type, CopyTo throws
                // InvalidCastException if a value is not a StoreType, and element order follows
                // the Hashtable.
                listItems = (System.Object[])Array.CreateInstance(StoreType, m_StoreItemList.Count);
                m_StoreItemList.Values.CopyTo(listItems, 0);
            }
            finally
            {
                rwlStore.ReleaseReaderLock();
            }
            return listItems;
        }
        // Returns the count of items in the Store
        public virtual int Count()
        {
            rwlStore.AcquireReaderLock(Timeout.Infinite);
            try
            {
                return m_StoreItemList.Count;
            }
            finally
            {
                rwlStore.ReleaseReaderLock();
            }
        }

        // checks for an item in the hash
        public virtual bool Contains(System.Object key)
        {
            rwlStore.AcquireReaderLock(Timeout.Infinite);
            try
            {
                // Checks keys only, not values.
                return m_StoreItemList.Contains(key);
            }
            finally
            {
                rwlStore.ReleaseReaderLock();
            }
        }

        // removes an item from the Store
        public virtual void Remove(System.Object key)
        {
            rwlStore.AcquireWriterLock(Timeout.Infinite);
            try
            {
                // Removing a key that is absent does nothing.
                m_StoreItemList.Remove(key);
            }
            finally
            {
                rwlStore.ReleaseWriterLock();
            }
        }

        // clears the Store
        public void Clear()
        {
            rwlStore.AcquireWriterLock(Timeout.Infinite);
            try
            {
                m_StoreItemList.Clear();
            }
            finally
            {
                rwlStore.ReleaseWriterLock();
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
