using System;

namespace RENBEMEX.OMS.Common
{
    /// <summary>
    /// Class to sorted list for storage.
    /// </summary>
    public class SortedItemStore
    {
        private ISortedList m_Store;
        /// <summary>
        /// Property to name of the Store.
        /// </summary>
        public string Name
        {
            get
            {
                return this.Store.Name;
            }
        }

        public ISortedList Store
        {
            get
            {
                return this.m_Store;
            }
        }
        /// <summary>
        /// Gets item by key for given Store.
        /// </summary>
        public object this[int index]
        {
            get
            {
                // Indexes out of range return null instead of throwing, so a null result can also
                // be a stored null.
                if (index >= 0 && index < this.Count())
                {
                    return this.Store[index];
                }

                return null;
            }
        }

        //Empty Construcor.
        internal SortedItemStore()
        {
        }

        /// <summary>
        /// Another Constructor.
        /// </summary>
        /// <param name="name">store name.</param>
        internal SortedItemStore(string name)
        {
            // This constructor always builds an unsynchronized list.
            this.m_Store = StoreFactory.CreateBinarySortedList(name, false);
        }

        /// <summary>
        /// Another Constructor.
        /// </summary>
        /// <param name="name">store name.</param>
        /// <param name="synchronized">synchronized flag.</param>
        /// <param name="capacity">size of the list.</param>
        internal SortedItemStore(string name, bool synchronized, int capacity)
        {
            this.m_Store = StoreFactory.CreateBinarySortedList(name, synchronized, capacity);
        }

        /// <summary>
        /// Another Constructor.
        /// </summary>
        /// <param name="name">store name.</param>
        /// <param name="synchronized">synchronized flag.</param>
        /// <param name="type">object type.</param>
        internal SortedItemStore(string name, bool synchronized, Type type)
        {
            this.m_Store = StoreFactory.CreateBinarySortedList(name, synchronized, type);
        }

        /// <summary>
        /// Another Constructor.
        /// </summary>
        /// <param name="name">store name.</param>
        /// <param name="synchronized">synchronized flag.</param>
        /// <param name="capacity">size of the list.</param>
        /// <param name="type">object type.</param>
        internal SortedItemStore(string name, bool synchronized, int capacity, Type type)
        {
            this.m_Store = StoreFactory.CreateBinarySortedList(name, synchronized, capacity, type);
        }

        /// <summary>
        /// add item into store.
        /// </summary>
        /// <param name="itemHolder">ItemHolder Object.</param>
        /// <returns>store total.</returns>
        public int Add(ItemHolder itemHolder)
        {
            return this.Store.Add(itemHolder);
        }

        /// <summary>
        /// add item into store.
        /// </summary>
        /// <param name="item">Object.</param>
        /// <param name="comparerObject">IComparable Object.</param>
        /// <returns>store total.</returns>
        public int Add(object item, System.IComparable comparerObject)
        {
            // Items are wrapped so the sorted list orders them by comparerObject instead of by the
            // item itself.
            ItemHolder itemHolder = new ItemHolder(item, comparerObject);

            return this.Store.Add(itemHolder);
        }

        /// <summary>
        /// gets all the item in store.
        /// </summary>
        /// <returns>object list.</returns>
        public object[] GetItemList()
        {
            return this.Store.GetItemList();
        }

        /// <summary>
        /// gets total number of object in store.
        /// </summary>
        /// <returns>object count.</returns>
        public int Count()
        {
            return this.Store.Count();
        }
    }
}
