using System;
using System.Collections;

namespace RENBEMEX.OMS.Common
{
    /// <summary>
    /// Hashtable implementation using the lock operation on the instance variable.
    /// </summary>
    [Serializable()]
    class HashLockStore : IStoreDict
    {
        #region Attributes

        /// <summary>
        /// Store item list.
        /// </summary>
        private Hashtable m_StoreItemList;

        /// <summary>
        /// This is the element type of the array built by GetItemList; a null type falls back to
        /// object.
        /// </summary>
        private Type StoreType;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the number of items in the Store as text.
        /// </summary>
        public string Name
        {
            get
            {
                // Name reports the item count, not the name given to the constructor, because
                // SetName discards it.
                return this.Count().ToString() + " items";
            }
        }
        private void SetName(string name)
        {

        }

        /// <summary>
        /// Gets item list.
        /// </summary>
        public object[] ItemList
        {
            get
            {
                return this.GetItemList();
            }
        }

        /// <summary>
        /// Gets item by key for given Store.
        /// </summary>
        public object this[object key]
        {
            get
            {
                if (key != null)
                {
                    // A null key returns null without locking, whereas Get(null) passes the key to
                    // the Hashtable, which throws.
                    lock (this.StoreItemList)
                    {
                        return this.StoreItemList[key];
                    }
                }

                return null;
            }

            set
            {
                lock (this.StoreItemList)
                {
                    // The setter adds or replaces the entry, whereas Add throws on a duplicate
                    // key.
                    this.StoreItemList[key] = value;
                }
            }
        }

        /// <summary>
        /// Store item list.
        /// </summary>
        protected Hashtable StoreItemList
        {
            get
            {
                return this.m_StoreItemList;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Store name.</param>
        public HashLockStore(string name)
        {
            this.SetName(name);
            this.m_StoreItemList = new Hashtable();
            this.StoreType = typeof(object);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Store name.</param>
        /// <param name="capacity">Store Capacity.</param>
        public HashLockStore(string name, int capacity)
        {
            this.SetName(name);
            this.m_StoreItemList = new Hashtable(capacity);
            this.StoreType = typeof(object);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Store name.</param>
        /// <param name="type">Stored Item type.</param>
        public HashLockStore(string name, Type type)
        {
            if (type == null)
            {
                this.StoreType = typeof(object);
            }
            else
            {
                this.StoreType = type;
            }

            this.SetName(name);
            this.m_StoreItemList = new Hashtable();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Store Name.</param>
        /// <param name="capacity">Store Capacity.</param>
        /// <param name="type">Stored Item type.</param>
        public HashLockStore(string name, int capacity, Type type)
        {
            if (type == null)
            {
                this.StoreType = typeof(object);
            }
            else
            {
                this.StoreType = type;
            }

            this.SetName(name);
            this.m_StoreItemList = new Hashtable(capacity);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Gets a store object by key.
        /// </summary>
        /// <param name="key">key to get item.</param>
        /// <returns></returns>
        public virtual object Get(object key)
        {
            lock (this.StoreItemList)
            {
                return this.StoreItemList[key];
            }
        }

        /// <summary>
        /// Add a store item by key.
        /// </summary>
        /// <param name="key">key to store.</param>
        /// <param name="storeItem">store object.</param>
        public virtual void Add(object key, object storeItem)
        {
            lock (this.StoreItemList)
            {
                // Hashtable.Add throws ArgumentException when the key is already present.
                this.StoreItemList.Add(key, storeItem);
            }
        }

        /// <summary>
        /// gets all stored objects.
        /// </summary>
        /// <returns>store objects.</returns>
        public virtual object[] GetItemList()
        {
            object[] objects;

            lock (this.StoreItemList)
            {

                // Casting to object[] works for reference types through array covariance; a value
                // type given as StoreType would make this cast fail.
                objects = (object[])Array.CreateInstance(StoreType, this.StoreItemList.Count);
                // The values are a snapshot taken under the lock, and their order follows the hash
                // table, not the order of insertion.
                this.StoreItemList.Values.CopyTo(objects, 0);
            }

            return objects;
        }

        /// <summary>
        /// Gets total number of objects stored.
        /// </summary>
        /// <returns>no. of objects in store.</returns>
        public virtual int Count()
        {
            lock (this.StoreItemList)
            {
                return this.StoreItemList.Count;
            }
        }

        /// <summary>
        /// check if item if present in store.
        /// </summary>
        /// <param name="key">key of object to be queried.</param>
        /// <returns>true if item present else false.</returns>
        public virtual bool Contains(object key)
        {
            lock (this.StoreItemList)
            {
                return this.StoreItemList.Contains(key);
            }
        }

        /// <summary>
        /// removes stored object from the store.
        /// </summary>
        /// <param name="key">key of object.</param>
        public virtual void Remove(object key)
        {
            lock (this.StoreItemList)
            {
                this.StoreItemList.Remove(key);
            }
        }

        /// <summary>
        /// clears the store.
        /// </summary>
        public void Clear()
        {
            lock (this.StoreItemList)
            {
                this.StoreItemList.Clear();
            }
        }

        #region Object Methods

        public override string ToString()
        {
            return Name;
        }

        #endregion

        #endregion
    }
}
