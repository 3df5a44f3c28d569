using System;
using System.Collections.Generic;
using System.Collections;

namespace RENBEMEX.OMS.Common
{
    /// <summary>
    /// Only AddByIndexedKey keeps the items in Comparer order. Add appends at the end, while
    /// BinarySearch and the range queries assume sorted items. Every member locks m_List. Nested
    /// calls to Count and BinarySearch re-enter the same monitor, which is reentrant.
    /// </summary>
    [Serializable]
    public class SortedGenericKeyList<T>
    {
        // Instance of the comparer object implementing the IComparer interface
        private IComparer<T> m_Comparer;
        public IComparer<T> Comparer
        {
            get { return m_Comparer; }
            // Setting a new comparer does not re-sort the items already held.
            set { m_Comparer = value; }
        }
        // The data buffer for storing the key elements
        private List<T> m_List;

        // The name of the list is its item count
        public string Name
        {
            get { return Count().ToString(); }
        }

        public SortedGenericKeyList(IComparer<T> comparer)
        {
            m_List = new List<T>();
            // Assign the comparer to sort the list
            m_Comparer = comparer;
        }

        public object this[int index]
        {
            // An index out of range returns null instead of throwing.
            get
            {
                // Get the key element at the given index, null when out of range
                object pRetKey = null;
                lock (m_List)
                {
                    // Verify the index is within the list
                    if (index >= 0 && index < Count())
                    {
                        pRetKey = m_List[index];
                    }
                }
                return pRetKey;
            }
        }

        public virtual object Get(int pos)
        {
            return this[pos];
        }

        public void Add(T key)
        {
            lock (m_List)
            {

                m_List.Add(key);
            }
        }

        /// <summary>
        /// Returns the index where the key was placed, and 0 for an empty list. For [2,5,8], key 5
        /// is found at 1 and inserted at 2, giving [2,5,5,8]. Key 6 is not found, BinarySearch
        /// gives ~2, and it is inserted at 2. With several equal items, the new key follows
        /// whichever one BinarySearch returns.
        /// </summary>
        public int AddByIndexedKey(T key)
        {
            //Insertion Index
            int nInsertIndex = 0;
            lock (m_List)
            {
                nInsertIndex = 0;
                if (Count() == 0)
                {
                    m_List.Add(key);
                }
                else
                {
                    int position = BinarySearch(key);

                    // A match at the head is inserted before it, not after.
                    if (position == 0) // Match found at the head
                    {
                        nInsertIndex = position;
                        m_List.Insert(nInsertIndex, key);
                    }
                    else if (position > 0) // Match found
                    {
                        nInsertIndex = position + 1;
                        // This holds only when the match is the last item. Add then places the key
                        // at the end.
                        if (nInsertIndex >= Count()) // greater than the greatest value in the list
                        {
                            m_List.Add(key); // Add the item to the end of the list
                        }
                        else // Insert the value
                        {
                            m_List.Insert(nInsertIndex, key);
                        }
                    }
                    else if (position < 0) //  Match not found
                    {
                        int insertionPointIndex = ~position;
                        nInsertIndex = insertionPointIndex;
                        m_List.Insert(nInsertIndex, key);
                    }
                }
            }
            return nInsertIndex;
        }
        // Get the items from the key's position to the end of the list
        public virtual T[] GetItemListBasedOnKey(T Key)
        {
            // Returns items from the key's found position, or its insertion point, to the end. For
            // [2,5,8], key 6 gives [8] and key 9 gives null.
            int index = -1;
            int totalItems = -1;
            int valid_items = -1;
            T[] items;
            lock (m_List)
            {
                //Find the key in the list
                index = BinarySearch(Key);

                if (index >= 0) // Match found
                {
                }
                else if (index < 0) //  Match not found
                {   // The complement is the insertion point
                    index = ~index;
                }

                //The total number of items
                totalItems = Count();

                // Read the list if the index is within the range
                if (index < totalItems)
                {
                    valid_items = totalItems - index;
                    items = m_List.GetRange(index, valid_items).ToArray();
                }
                else
                {
                    items = null;
                }
            }

            //Return the range of items
            return items;
        }
        // Get the top items from the sorted list
        public T[] GetTopRange(int rangeCount)
        {
            //Total item count
            int totalItems = -1;

            //Requested key array
            T[] items;

            // A count above the total is capped. A negative count makes GetRange throw.
            lock (m_List)
            {
                //The total number of items
                totalItems = Count();
                //Check if range count is greater than the item count
                if (rangeCount > totalItems)
                {
                    //Reset range count to the total items
                    rangeCount = totalItems;
                }

                items = m_List.GetRange(0, rangeCount).ToArray();
            }
            //return items
            return items;
        }

        // Get the bottom items from the sorted list
        public T[] GetBottomRange(int rangeCount)
        {
            //Total item count
            int totalItems = -1;
            //index pointng to the start of the range
            int index = 0;
            //Requested key array
            T[] items;
            lock (m_List)
            {
                //The total number of items
                totalItems = Count();
                //Check if range count is greater than the item count
                if (rangeCount > totalItems)
                {
                    //Reset range count to the total items
                    rangeCount = totalItems;
                }

                // For 5 items and rangeCount 2, this gives index 3 and returns the items at 3 and
                // 4.
                index = totalItems - rangeCount;
                items = m_List.GetRange(index, rangeCount).ToArray();
            }
            //return items
            return items;
        }

        public virtual int Count()
        {
            int count;
            lock (m_List)
            {
                count = m_List.Count;
            }
            return count;
        }
        /// <summary>
        /// Contains, Remove and IndexOf use default equality, not Comparer.
        /// </summary>
        public virtual bool Contains(T key)
        {
            bool contains;
            lock (m_List)
            {
                contains = m_List.Contains(key);
            }
            return contains;
        }
        public virtual bool Remove(T key)
        {
            bool removed;
            lock (m_List)
            {
                removed = m_List.Remove(key);
            }
            return removed;

        }
        public virtual void RemoveRange(int start, int count)
        {
            lock (m_List)
            {
                m_List.RemoveRange(start, count);
            }
        }

        public void Clear()
        {
            // Clear the list
            lock (m_List)
            {
                m_List.Clear();
            }
        }

        /// <summary>
        /// The result is meaningful only while the list is in Comparer order. A negative result is
        /// the complement of the insertion point.
        /// </summary>
        public int BinarySearch(T key)
        {
            int index;
            lock (m_List)
            {
                index = m_List.BinarySearch(key, Comparer);
            }
            return index;
        }

        public int IndexOf(T value)
        {
            int index;
            lock (m_List)
            {
                index = m_List.IndexOf(value);
            }
            return index;
        }

        public int IndexOf(T value, int startIndex)
        {
            int index;
            lock (m_List)
            {
                index = m_List.IndexOf(value, startIndex);
            }
            return index;
        }

        public int IndexOf(T value, int startIndex, int count)
        {
            int index;
            lock (m_List)
            {
                index = m_List.IndexOf(value, startIndex, count);
            }
            return index;
        }

        public void RemoveAt(int index)
        {
            lock (m_List)
            {
                m_List.RemoveAt(index);
            }
        }

        public void TrimToSize()
        {
            lock (m_List)
            {
                m_List.TrimExcess();
            }
        }
        public override string ToString()
        {
            return this.Name;
        }

    }
}
