/*
 * Stores items in a Hashtable keyed by object and puts a small fixed-size array of recently read
 * key/item pairs in front of it, so repeated Get calls for the same keys can skip the hash lookup.
 * Get checks the array first, falls back to the Hashtable, and caches a non-null hit. Writes
 * through the indexer, Remove and Clear empty the whole array under the writer lock, so it never
 * returns a replaced or removed item. Add does not empty it, since a key new to the Hashtable
 * cannot already be cached. Hashtable access goes through one CustomRWLock with infinite waits.
 */
using System;
using System.Collections;
using System.Threading;

namespace RENBEMEX.OMS.Common {
    [Serializable]
    internal class QuickHashSyncStore : IStoreDict {
        private System.Collections.Hashtable m_StoreItemList;
        private System.Type StoreType;
        private CustomRWLock rwlStore;
        /// <summary>
        /// After a clear, slots fill from index 0 without gaps, which lets SearchQuickList stop at
        /// the first empty slot.
        /// </summary>
        private object[] quickList;
        private int quickListCapacity;
        /// <summary>
        /// -1 means nothing has been written since the last clear; GetPositionToAdd advances it
        /// before use, so the first write lands in slot 0.
        /// </summary>
        private int currentQuickPos = -1;

        /// <summary>
        /// quickListSize sets the cache length; a negative size makes Array.CreateInstance throw.
        /// </summary>
        public QuickHashSyncStore(string name, System.Type type, int quickListSize) {
            if (type == null)
                StoreType = typeof(object);
            else
                StoreType = type;

            SetName(name);
            m_StoreItemList = new Hashtable();
            quickListCapacity = quickListSize;
            quickList = (object[])Array.CreateInstance(typeof(QuickItemHolder), quickListCapacity);
            rwlStore = new CustomRWLock();
        }

        /// <summary>
        /// Round-robin slot picker: with capacity 3 it returns 0, 1, 2, 0, 1 and so on, so once the
        /// cache is full the oldest written slot is overwritten first.
        /// </summary>
        private int GetPositionToAdd() {
            currentQuickPos++;
            if (currentQuickPos >= quickListCapacity || currentQuickPos < 0) {
                currentQuickPos = 0;
            }

            return currentQuickPos;
        }

        private void ClearQuickList() {
            Array.Clear(quickList, 0, quickList.Length);
            currentQuickPos = -1;
        }

        /// <summary>
        /// While empty slots remain, the first null slot is also the next round-robin position, so
        /// the new pair extends the filled prefix. Once every slot is taken and the key is absent,
        /// the pair overwrites the slot GetPositionToAdd picks. Example with capacity 2: A and B
        /// fill slots 0 and 1, then C replaces A and D replaces B.
        /// </summary>
        private void AddInQuickList(object key, object item) {
            try {
                for (int i = 0; i < quickList.Length; i++) {
                    QuickItemHolder holder = quickList[i] as QuickItemHolder;
                    if (holder == null) {
                        int pos = GetPositionToAdd();
                        holder = QuickItemHolder.New(key, item);
                        quickList[pos] = holder;

                        return;
                    } else {
                        if (holder.Equals(key)) {
                            //This key already exists in the quick list
                            return;
                        }
                    }
                }

                quickList[GetPositionToAdd()] = QuickItemHolder.New(key, item);

                return;
            }
            catch (Exception exc) {
                System.Console.WriteLine(exc.Message);
            }
        }

        /// <summary>
        /// Scans the filled prefix; a null slot ends the search because no later slot can be
        /// filled. A miss returns null, which Get treats as not cached.
        /// </summary>
        private object SearchQuickList(object key) {
            for (int i = 0; i < quickList.Length; i++) {
                QuickItemHolder holder = quickList[i] as QuickItemHolder;
                if (holder == null) {
                    return null;
                } else {
                    if (holder.Equals(key)) {
                        return holder.Item;
                    }
                }
            }

            return null;
        }

        #region Property
        public string Name {
            get {
                return this.Count() + " items";
            }
        }
        private void SetName(string name) {
        }

        /// <summary>
        /// Builds a new snapshot array on each access.
        /// </summary>
        public object[] ItemList {
            get {
                return GetItemList();
            }
        }

        /// <summary>
        /// The getter reads the Hashtable directly and neither consults nor fills the quick list; a
        /// null key returns null without reaching the Hashtable.
        /// </summary>
        public object this[object key] {
            get {
                if (key != null) {
                    rwlStore.AcquireReaderLock(Timeout.Infinite);
                    try {
                        return m_StoreItemList[key];
                    }
                    finally {
                        rwlStore.ReleaseReaderLock();
                    }
                }
                else
                    return null;
            }
            // Clearing the cache before the assignment keeps Get from serving a replaced value.
            set {
                rwlStore.AcquireWriterLock(Timeout.Infinite);
                try {
                    ClearQuickList();
                    m_StoreItemList[key] = value;
                }
                finally {
                    rwlStore.ReleaseWriterLock();
                }
            }
        }

        protected Hashtable StoreItemList {
            get {
                return m_StoreItemList;
            }
        }
        #endregion

        #region ContractStore Members

        /// <summary>
        /// The quick list is also written here; the reader lock lets Gets run together, so each
        /// write to the quick list takes the list's own lock.
        /// </summary>
        public virtual object Get(object key) {
            object retItem;
            rwlStore.AcquireReaderLock(Timeout.Infinite);
            try {
                retItem = SearchQuickList(key);
                if (retItem == null) {
                    retItem = m_StoreItemList[key];
                    if (retItem != null) {
                        lock (quickList) {
                            AddInQuickList(key, retItem);
                        }
                    }
                }
            }
            finally {
                rwlStore.ReleaseReaderLock();
            }

            return retItem;
        }

        /// <summary>
        /// Hashtable.Add throws on a duplicate or null key; the quick list needs no clearing here,
        /// because only keys already stored can be cached.
        /// </summary>
        public virtual void Add(object key, object storeItem) {
            rwlStore.AcquireWriterLock(Timeout.Infinite);
            try {
                m_StoreItemList.Add(key, storeItem);
            }
            finally {
                rwlStore.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Copies values in the Hashtable's enumeration order, which is unspecified; StoreType must
        /// be a reference type to which every value is assignable.
        /// </summary>
        public virtual object[] GetItemList() {
            object[] list;

            rwlStore.AcquireReaderLock(Timeout.Infinite);
            try {
                list = (object[])Array.CreateInstance(StoreType, m_StoreItemList.Count);
                m_StoreItemList.Values.CopyTo(list, 0);
            }
            finally {
                rwlStore.ReleaseReaderLock();
            }
            return list;
        }

        public virtual int Count() {
            rwlStore.AcquireReaderLock(Timeout.Infinite);
            try {
                return m_StoreItemList.Count;
            }
            finally {
                rwlStore.ReleaseReaderLock();
            }
        }

        public virtual bool Contains(object key) {
            rwlStore.AcquireReaderLock(Timeout.Infinite);
            try {
                return m_StoreItemList.Contains(key);
            }
            finally {
                rwlStore.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Empties the whole cache, not just this key, before removing the key.
        /// </summary>
        public virtual void Remove(object key) {
            rwlStore.AcquireWriterLock(Timeout.Infinite);
            try {
                ClearQuickList();
                m_StoreItemList.Remove(key);
            }
            finally {
                rwlStore.ReleaseWriterLock();
            }
        }

        public void Clear() {
            rwlStore.AcquireWriterLock(Timeout.Infinite);
            try {
                ClearQuickList();
                m_StoreItemList.Clear();
            }
            finally {
                rwlStore.ReleaseWriterLock();
            }
        }

        #endregion

        #region Object Members

        public override string ToString() {
            return this.Name;
        }

        #endregion
    }
}
