/*
 * Keeps objects in an ArrayList ordered by a SortedListComparer, with one CustomRWLock per
 * instance guarding the list. Each public method that touches the list takes the reader side for a
 * read or the writer side for a change. Add uses BinarySearch to find where a new item goes and
 * inserts it there, so the list stays ordered while items arrive through Add. Contains, IndexOf
 * and Remove scan with Equals and ignore the order. GetItemList returns a copy typed to the
 * element type fixed at construction, so callers can walk a snapshot without holding the lock.
 */
using System;
using System.Collections;

namespace RENBEMEX.OMS.Common {
    public class BinarySortedSyncList : ISortedList {
        private ArrayList m_StoreItemList;
        /// <summary>
        /// Element type of the arrays built by GetItemList; it is object unless a constructor is
        /// given a non-null type.
        /// </summary>
        private System.Type StoreType;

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
        /// Returns null for an index outside 0..Count-1 instead of throwing, unlike Get.
        /// </summary>
        public object this[int index] {
            get {
                rwlStore.AcquireReaderLock();
                try {
                    if (index >= 0 && index < Count())
                        return this.m_StoreItemList[index];
                    else
                        return null;
                }
                finally {
                    rwlStore.ReleaseReaderLock();
                }
            }
        }
        #endregion

        /// <summary>
        /// Sets the order that BinarySearch, and through it Add, relies on.
        /// </summary>
        SortedListComparer comparer = new SortedListComparer();
        /// <summary>
        /// Single lock guarding m_StoreItemList; reads take its reader side and changes take its
        /// writer side.
        /// </summary>
        CustomRWLock rwlStore = new CustomRWLock();

        #region Constructor
        public BinarySortedSyncList(string name) {
            SetName(name);
            m_StoreItemList = new ArrayList();
            StoreType = typeof(object);
        }

        internal BinarySortedSyncList() {
        }

        internal BinarySortedSyncList(string name, int capacity) {
            SetName(name);
            m_StoreItemList = new ArrayList(capacity);
            StoreType = typeof(object);
        }

        internal BinarySortedSyncList(string name, System.Type type) {
            if (type == null)
                StoreType = typeof(object);
            else
                StoreType = type;

            SetName(name);
            m_StoreItemList = new ArrayList();
        }

        internal BinarySortedSyncList(string name, int capacity,
            System.Type type) {
            if (type == null)
                StoreType = typeof(object);
            else
                StoreType = type;

            SetName(name);
            m_StoreItemList = new ArrayList(capacity);
        }
        #endregion Constructor

        #region ContractStore implementation
        /// <summary>
        /// A bad position throws ArgumentOutOfRangeException from the ArrayList, unlike the
        /// indexer, which returns null.
        /// </summary>
        public virtual object Get(int pos) {
            rwlStore.AcquireReaderLock();
            try {
                return m_StoreItemList[pos];
            }
            finally {
                rwlStore.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Inserts the item where BinarySearch points and returns that index, so the list keeps the
        /// comparer's order.
        /// </summary>
        public virtual int Add(object storeItem) {

            rwlStore.AcquireWriterLock();
            try {
                int addPos;

                // On an empty list the item goes at index 0 and no comparison is made.
                if (m_StoreItemList.Count == 0) {
                    addPos = m_StoreItemList.Add(storeItem);
                    return addPos;
                }

                //using Binary Search find the position to add the item
                int index = BinarySearch(storeItem);

                //if found, insert at the position
                if (index >= 0) {
                    // A match puts the new item in front of whichever equal item BinarySearch
                    // found.
                    addPos = index;
                    m_StoreItemList.Insert(addPos, storeItem);
                }
                else {
                    // A miss returns the bitwise complement of the insertion point; for example,
                    // ~(-3) is 2.
                    int startIndex = ~index;

                    // Below Count there is an item at startIndex to compare with, and it must
                    // implement IComparable or the cast throws InvalidCastException; at Count the
                    // new item sorts after everything and is appended.
                    if (startIndex < StoreItemList.Count) {
                        //If not found, compare with the item at the
                        //suggested position to decide where to insert.
                        IComparable IValue = ((IComparable)(StoreItemList[startIndex]));
                        // Example: with startIndex 2, if the item there compares greater than the
                        // new one, the result is positive and the new item goes in at 2, pushing
                        // the old one to 3; a negative result puts the new item at 3.
                        int compareResult = IValue.CompareTo(storeItem);

                        if (compareResult < 0) {
                            addPos = startIndex + 1;
                        }
                        else {
                            addPos = startIndex;
                        }

                        m_StoreItemList.Insert(addPos, storeItem);
                    }
                    else {
                        addPos = m_StoreItemList.Add(storeItem);
                    }
                }

                return addPos;
            }
            finally {
                rwlStore.ReleaseWriterLock();
            }
        }

        public virtual object[] GetItemList() {
            rwlStore.AcquireReaderLock();
            try {
                // The cast to object[] works only when StoreType is a reference type, and every
                // stored item must be assignable to StoreType for CopyTo to succeed.
                object[] list = (object[])Array.CreateInstance(StoreType, m_StoreItemList.Count);
                m_StoreItemList.CopyTo(list, 0);

                return list;
            }
            finally {
                rwlStore.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Appends srcCount items from srcList, starting at srcStart, to the end of the list
        /// without using the comparer. For BinarySearch and Add to stay valid, the range must
        /// already sort at or after the current last item. GetRange throws if the range lies
        /// outside srcList.
        /// </summary>
        public virtual void OverwriteIndexedRange(ArrayList srcList, int srcStart, int srcCount) {
            rwlStore.AcquireWriterLock();
            try {
                this.StoreItemList.AddRange
                    (srcList.GetRange(srcStart, srcCount));
            }
            finally {
                rwlStore.ReleaseWriterLock();
            }
        }

        public virtual int Count() {
            rwlStore.AcquireReaderLock();
            try {
                return m_StoreItemList.Count;
            }
            finally {
                rwlStore.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Contains, Remove and IndexOf test with Equals in a linear scan and use neither the
        /// comparer nor the sort order.
        /// </summary>
        public virtual bool Contains(object storeItem) {
            rwlStore.AcquireReaderLock();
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
            rwlStore.AcquireWriterLock();
            try {
                m_StoreItemList.Remove(storeItem);
            }
            finally {
                rwlStore.ReleaseWriterLock();
            }
        }

        public virtual void RemoveRange(int start, int count) {
            rwlStore.AcquireWriterLock();
            try {
                this.StoreItemList.RemoveRange(start, count);
            }
            finally {
                rwlStore.ReleaseWriterLock();
            }
        }

        public void Clear() {
            rwlStore.AcquireWriterLock();
            try {
                m_StoreItemList.Clear();
            }
            finally {
                rwlStore.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Returns the index of a match, or the complement of the insertion point when the value is
        /// absent; Add handles both cases.
        /// </summary>
        public int BinarySearch(object value) {
            rwlStore.AcquireReaderLock();
            try {
                return this.m_StoreItemList.BinarySearch(value, comparer);
            }
            finally {
                rwlStore.ReleaseReaderLock();
            }
        }

        public int IndexOf(object value) {
            rwlStore.AcquireReaderLock();
            try {
                return this.m_StoreItemList.IndexOf(value);
            }
            finally {
                rwlStore.ReleaseReaderLock();
            }
        }

        public int IndexOf(object value, int startIndex) {
            rwlStore.AcquireReaderLock();
            try {
                return this.m_StoreItemList.IndexOf(value, startIndex);
            }
            finally {
                rwlStore.ReleaseReaderLock();
            }
        }

        public int IndexOf(object value, int startIndex, int count) {
            rwlStore.AcquireReaderLock();
            try {
                return this.m_StoreItemList.IndexOf(value, startIndex, count);
            }
            finally {
                rwlStore.ReleaseReaderLock();
            }
        }

        public void RemoveAt(int index) {
            rwlStore.AcquireWriterLock();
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
            rwlStore.AcquireWriterLock();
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
    }//end of class
}//end of namespace
