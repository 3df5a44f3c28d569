/*
 * Wraps an unsorted ArrayList for shared use by taking a writer lock on a per-instance
 * CustomRWLock for each change and a reader lock for each read, always waiting with
 * Timeout.Infinite. Add appends, so items stay in arrival order unless callers place them with
 * Insert or the index setter. The BinarySearch overloads give meaningful results only when callers
 * have kept the list sorted in the order of the comparer used. GetItemList copies items into a new
 * array of the element type fixed at construction, optionally from a start position, so callers
 * can iterate a snapshot outside the lock.
 */
using System;
using System.Collections;
using System.Threading;

namespace RENBEMEX.OMS.Common {
    [Serializable]
    internal class ListSyncStore : IStoreList {
        private ArrayList m_StoreItemList;
        /// <summary>
        /// Element type of the arrays built by GetItemList; it is object unless a constructor is
        /// given a non-null type.
        /// </summary>
        private System.Type StoreType;

        /// <summary>
        /// Created by every constructor; each member that touches the list goes through it.
        /// </summary>
        CustomRWLock rwlStore;

        #region Property

        /// <summary>
        /// Reports the current item count, such as "3 items", rather than a stored name.
        /// </summary>
        public string Name {
            get {
                return this.Count() + " items";
            }
        }
        private void SetName(string name) {
        }


        /// <summary>
        /// Gives subclasses the raw list without taking rwlStore.
        /// </summary>
        protected ArrayList StoreItemList {
            get {
                return m_StoreItemList;
            }
        }

        /// <summary>
        /// The getter returns null for an index outside 0..Count-1 instead of throwing.
        /// </summary>
        public object this[int index] {
            get {
                if (index >= 0 && index < this.Count()) {
                    rwlStore.AcquireReaderLock(Timeout.Infinite);
                    try {
                        return this.m_StoreItemList[index];
                    }
                    finally {
                        rwlStore.ReleaseReaderLock();
                    }
                }
                return null;

            }
            // Replaces the item at an existing index; an index outside the list throws
            // ArgumentOutOfRangeException from ArrayList rather than growing the list.
            set {
                rwlStore.AcquireWriterLock(Timeout.Infinite);
                try {
                    this.m_StoreItemList[index] = value;
                }
                finally {
                    rwlStore.ReleaseWriterLock();
                }
            }
        }
        #endregion

        #region Constructor
        public ListSyncStore(string name) {
            SetName(name);
            m_StoreItemList = new ArrayList();
            StoreType = typeof(object);
            rwlStore = new CustomRWLock();
        }

        public ListSyncStore(string name, int capacity) {
            SetName(name);
            m_StoreItemList = new ArrayList(capacity);
            StoreType = typeof(object);
            rwlStore = new CustomRWLock();
        }

        public ListSyncStore(string name, System.Type type) {
            if (type == null)
                StoreType = typeof(object);
            else
                StoreType = type;

            SetName(name);
            m_StoreItemList = new ArrayList();
            rwlStore = new CustomRWLock();
        }

        public ListSyncStore(string name, int capacity, System.Type type) {
            if (type == null)
                StoreType = typeof(object);
            else
                StoreType = type;

            SetName(name);
            m_StoreItemList = new ArrayList(capacity);
            rwlStore = new CustomRWLock();
        }
        #endregion Constructor

        #region ContractStore implementation
        /// <summary>
        /// A bad position throws ArgumentOutOfRangeException from the ArrayList, unlike the indexer
        /// getter, which returns null.
        /// </summary>
        public virtual object Get(int pos) {
            rwlStore.AcquireReaderLock(Timeout.Infinite);
            try {
                return m_StoreItemList[pos];
            }
            finally {
                rwlStore.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Appends at the end and returns the new item's index, which is Count-1 after the add.
        /// </summary>
        public virtual int Add(object storeItem) {
            int index = 0;
            rwlStore.AcquireWriterLock(Timeout.Infinite);
            try {
                index = m_StoreItemList.Add(storeItem);
            }
            finally {
                rwlStore.ReleaseWriterLock();
            }

            return index;
        }

        public virtual object[] GetItemList() {
            object[] list;

            rwlStore.AcquireReaderLock(Timeout.Infinite);
            try {
                // The cast to object[] works only when StoreType is a reference type, and every
                // stored item must be assignable to StoreType for CopyTo to succeed.
                list = (object[])Array.CreateInstance(StoreType, m_StoreItemList.Count);
                m_StoreItemList.CopyTo(list, 0);
            }
            finally {
                rwlStore.ReleaseReaderLock();
            }

            return list;
        }

        /// <summary>
        /// Copies the items from startPosition to the end. With 5 items and startPosition 2,
        /// listcount is 3 and indices 2 to 4 are copied. A startPosition of 5 gives an empty array,
        /// 6 throws IndexOutOfRangeException, and a negative startPosition makes CopyTo throw.
        /// </summary>
        public object[] GetItemList(int startPosition) {
            object[] list;
            int listcount;
            rwlStore.AcquireReaderLock(Timeout.Infinite);
            try {
                listcount = m_StoreItemList.Count - startPosition;
                if (listcount < 0) {
                    throw new IndexOutOfRangeException(
                        "startPosition higher or equal to the item counts.");
                }

                list = (object[])Array.CreateInstance(StoreType, listcount);
                // CopyTo is skipped for an empty result, so a start equal to Count returns a
                // zero-length array.
                if (listcount > 0) {
                    this.m_StoreItemList.CopyTo(startPosition, list, 0, listcount);
                }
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

        /// <summary>
        /// Contains, Remove and IndexOf test with Equals in a linear scan and do not depend on any
        /// sort order.
        /// </summary>
        public virtual bool Contains(object storeItem) {
            rwlStore.AcquireReaderLock(Timeout.Infinite);
            try {
                return m_StoreItemList.Contains(storeItem);
            }
            finally {
                rwlStore.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Removes only the first Equals match; an absent item leaves the list unchanged.
        /// </summary>
        public virtual void Remove(object storeItem) {
            rwlStore.AcquireWriterLock(Timeout.Infinite);
            try {
                m_StoreItemList.Remove(storeItem);
            }
            finally {
                rwlStore.ReleaseWriterLock();
            }
        }

        public void Clear() {
            rwlStore.AcquireWriterLock(Timeout.Infinite);
            try {
                m_StoreItemList.Clear();
            }
            finally {
                rwlStore.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Compares with each item's IComparable, so the list must already be sorted in that order,
        /// which Add alone does not give. Returns a match index, or the complement of the insertion
        /// point when the value is absent.
        /// </summary>
        public int BinarySearch(object value) {
            rwlStore.AcquireReaderLock(Timeout.Infinite);
            try {
                return this.m_StoreItemList.BinarySearch(value);
            }
            finally {
                rwlStore.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Same search with an explicit comparer; the list must be sorted in that comparer's order.
        /// </summary>
        public int BinarySearch(object value, IComparer comparer) {
            rwlStore.AcquireReaderLock(Timeout.Infinite);
            try {
                return this.m_StoreItemList.BinarySearch(value, comparer);
            }
            finally {
                rwlStore.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Searches only the count items starting at index; the range must lie inside the list.
        /// </summary>
        public int BinarySearch(int index, int count, object value, IComparer comparer) {
            rwlStore.AcquireReaderLock(Timeout.Infinite);
            try {
                return this.m_StoreItemList.BinarySearch(index, count, value, comparer);
            }
            finally {
                rwlStore.ReleaseReaderLock();
            }
        }

        public int IndexOf(object value) {
            rwlStore.AcquireReaderLock(Timeout.Infinite);
            try {
                return this.m_StoreItemList.IndexOf(value);
            }
            finally {
                rwlStore.ReleaseReaderLock();
            }
        }

        public int IndexOf(object value, int startIndex) {
            rwlStore.AcquireReaderLock(Timeout.Infinite);
            try {
                return this.m_StoreItemList.IndexOf(value, startIndex);
            }
            finally {
                rwlStore.ReleaseReaderLock();
            }
        }

        public int IndexOf(object value, int startIndex, int count) {
            rwlStore.AcquireReaderLock(Timeout.Infinite);
            try {
                return this.m_StoreItemList.IndexOf(value, startIndex, count);
            }
            finally {
                rwlStore.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Accepts index 0..Count; using ~BinarySearch(value) as the index for a missing value
        /// keeps a sorted list sorted.
        /// </summary>
        public void Insert(int index, object value) {
            rwlStore.AcquireWriterLock(Timeout.Infinite);
            try {
                this.m_StoreItemList.Insert(index, value);
            }
            finally {
                rwlStore.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Shifts later items down by one; an index outside the list throws.
        /// </summary>
        public void RemoveAt(int index) {
            rwlStore.AcquireWriterLock(Timeout.Infinite);
            try {
                this.m_StoreItemList.RemoveAt(index);
            }
            finally {
                rwlStore.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Shrinks capacity to Count; the items and their order are unchanged.
        /// </summary>
        public void TrimToSize() {
            rwlStore.AcquireWriterLock(Timeout.Infinite);
            try {
                this.m_StoreItemList.TrimToSize();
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
