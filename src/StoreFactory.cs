using System;

namespace RENBEMEX.OMS.Common
{
    /// <summary>
    /// Factory class that enables the client to create different storage and 
    /// retrieval items without knowing the implementation details.
    /// </summary>
    public class StoreFactory
    {
        /// <summary>
        /// Creates a store object of the dictionary Store type using a 
        /// synchronized or non synchronized access.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="synchronized"></param>
        /// <returns></returns>
        public static IStoreDict CreateDictStore(string name, bool synchronized)
        {
            // Every factory method follows this pattern: true gives the sync variant, false gives
            // the plain one, and the name is passed through unchanged.
            if (synchronized)
            {
                return new DictSyncStore(name);
            }

            return new DictStore(name);
        }

        /// <summary>
        /// Creates a store object of the dictionary Store type using a 
        /// synchronized or non synchronized access.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="synchronized"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static IStoreDict CreateDictStore(string name, bool synchronized, System.Type type)
        {
            // The type sets the element type of the array that GetItemList returns, so callers can
            // cast the result to a typed array.
            if (synchronized)
            {
                return new DictSyncStore(name, type);
            }

            return new DictStore(name, type);
        }

        /// <summary>
        /// Creates a dictionary Store object using a system hash table.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="synchronized"></param>
        /// <returns></returns>
        public static IStoreDict CreateHashStore(string name, bool synchronized)
        {
            if (synchronized)
            {
                return new HashSyncStore(name);
            }

            return new HashStore(name);
        }

        /// <summary>
        /// Creates a dictionary Store object using a system hash table.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="synchronized"></param>
        /// <param name="capacity"></param>
        /// <returns></returns>
        public static IStoreDict CreateHashStore(string name, bool synchronized, int capacity)
        {
            // Capacity is only the initial size of the underlying table; the store still grows
            // past it.
            if (synchronized)
            {
                return new HashSyncStore(name, capacity);
            }

            return new HashStore(name, capacity);
        }

        /// <summary>
        /// Creates a dictionary Store object using a system hash table.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="synchronized"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static IStoreDict CreateHashStore(string name, bool synchronized, System.Type type)
        {
            if (synchronized)
            {
                return new HashSyncStore(name, type);
            }

            return new HashStore(name, type);
        }

        /// <summary>
        /// Creates a dictionary Store object using a system hash table.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="synchronized"></param>
        /// <param name="capacity"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static IStoreDict CreateHashStore(string name, bool synchronized, int capacity, System.Type type)
        {
            // This overload takes both a capacity and a type, and each is forwarded to the chosen
            // store as given.
            if (synchronized)
            {
                return new HashSyncStore(name, capacity, type);
            }
            else
            {
                return new HashStore(name, capacity, type);
            }
        }

        /// <summary>
        /// Lock implementation of Hashtable.
        /// </summary>
        /// <param name="name">Name of the Store.</param>
        /// <returns></returns>
        public static IStoreDict CreateHashLockStore(string name)
        {
            // The lock stores take no synchronized flag; each operation locks the inner Hashtable
            // instead.
            return new HashLockStore(name);
        }

        /// <summary>
        /// Lock implementation of Hashtable.
        /// </summary>
        /// <param name="name">Name of the Store.</param>
        /// <param name="capacity">Intial Store Cpacity.</param>
        /// <returns></returns>
        public static IStoreDict CreateHashLockStore(string name, int capacity)
        {
            return new HashLockStore(name, capacity);
        }

        /// <summary>
        /// Lock implementation of Hashtable.
        /// </summary>
        /// <param name="name">Name of the Store.</param>
        /// <param name="type">Stored Object Type.</param>
        /// <returns></returns>
        public static IStoreDict CreateHashLockStore(string name, Type type)
        {
            return new HashLockStore(name, type);
        }

        /// <summary>
        /// Lock implementation of Hashtable.
        /// </summary>
        /// <param name="name">Name of the Store.</param>
        /// <param name="capacity">Intial Store Cpacity.</param>
        /// <param name="type">Stored Object Type</param>
        /// <param name="synchronized">Whether choice used with Synchronized or without.</param>
        /// <returns>Instance of Hashlock Store.</returns>
        public static IStoreDict CreateHashLockStore(string name, bool synchronized, int capacity, Type type)
        {
            // The synchronized argument is ignored here; the result is always a HashLockStore.
            return new HashLockStore(name, capacity, type);
        }

        /// <summary>
        /// Creates a dictionary Store object using a hybrid dictionary.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="synchronized"></param>
        /// <returns></returns>
        public static IStoreDict CreateHybridDictStore(string name, bool synchronized)
        {
            // The hybrid dictionary stores follow the same synchronized switch as the plain
            // dictionary stores.
            if (synchronized)
            {
                return new HybridDictSyncStore(name);
            }

            return new HybridDictStore(name);
        }

        /// <summary>
        /// Creates a dictionary Store object using a hybrid dictionary.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="synchronized"></param>
        /// <param name="capacity"></param>
        /// <returns></returns>
        public static IStoreDict CreateHybridDictStore(string name, bool synchronized, int capacity)
        {
            if (synchronized)
            {
                return new HybridDictSyncStore(name, capacity);
            }

            return new HybridDictStore(name, capacity);
        }

        /// <summary>
        /// Creates a dictionary Store object using a hybrid dictionary.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="synchronized"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static IStoreDict CreateHybridDictStore(string name, bool synchronized, System.Type type)
        {
            if (synchronized)
            {
                return new HybridDictSyncStore(name, type);
            }

            return new HybridDictStore(name, type);
        }

        /// <summary>
        /// Creates a dictionary Store object using a hybrid dictionary.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="synchronized"></param>
        /// <param name="capacity"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static IStoreDict CreateHybridDictStore(string name, bool synchronized, int capacity, System.Type type)
        {
            if (synchronized)
            {
                return new HybridDictSyncStore(name, capacity, type);
            }
            else
            {
                return new HybridDictStore(name, capacity, type);
            }
        }

        /// <summary>
        /// <para>
        /// Use ArrayDictStore when there are several keys with same GetHashCode().
        /// ArrayDictStore store objects with same GetHashCode in ArrayList and 
        /// each element in ArrayList is searched to find equals() i.e. unique key
        /// with same hashcode.
        /// </para>
        /// 
        /// <para>CreateArrayDictStore with parm name, capacity, synchronized is not supported.
        /// This is becuase to use this we have to implement ArrayDict for each type
        /// since synchronized option will not bind us to type.
        /// </para>
        /// </summary>
        /// <param name="name"></param>
        /// <param name="synchronized"></param>
        /// <param name="capacity"></param>
        /// <returns></returns>
        public static IStoreDict CreateArrayDictStore(string name, bool synchronized, int capacity)
        {
            // Asking for a synchronized array store returns null instead of throwing, so callers
            // must check the result.
            if (synchronized)
            {
                return null;
            }

            return new ArrayDictStore(name, capacity);
        }

        /// <summary>
        /// <para>
        /// Use ArrayDictStore when there are several keys with same GetHashCode().
        /// ArrayDictStore store objects with same GetHashCode in ArrayList and 
        /// each element in ArrayList is searched to find equals() i.e. unique key
        /// with same hashcode.
        /// </para>
        /// 
        /// <para>CreateArrayDictStore with parm name, capacity, synchronized is not supported.
        /// This is becuase to use this we have to implement ArrayDict for each type
        /// since synchronized option will not bind us to type.
        /// </para>
        /// </summary>
        /// <param name="name"></param>
        /// <param name="synchronized"></param>
        /// <param name="capacity"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static IStoreDict CreateArrayDictStore(string name, bool synchronized, int capacity, System.Type type)
        {
            // As in the overload without a type, a synchronized request yields null.
            if (synchronized)
            {
                return null;
            }

            return new ArrayDictStore(name, capacity, type);
        }

        /// <summary>
        /// Creates a list Store object using a ArrayList.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="synchronized"></param>
        /// <returns></returns>
        public static IStoreList CreateListStore(string name, bool synchronized)
        {
            // The list stores return IStoreList, not IStoreDict, so they are reached through a
            // separate interface.
            if (synchronized)
            {
                return new ListSyncStore(name);
            }

            return new ListStore(name);
        }

        /// <summary>
        /// Creates a list Store object using a ArrayList.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="synchronized"></param>
        /// <param name="capacity"></param>
        /// <returns></returns>
        public static IStoreList CreateListStore(string name, bool synchronized, int capacity)
        {
            if (synchronized)
            {
                return new ListSyncStore(name, capacity);
            }

            return new ListStore(name, capacity);
        }

        /// <summary>
        /// Creates a list Store object using a ArrayList.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="synchronized"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static IStoreList CreateListStore(string name, bool synchronized, System.Type type)
        {
            if (synchronized)
            {
                return new ListSyncStore(name, type);
            }

            return new ListStore(name, type);
        }

        /// <summary>
        /// Creates a list Store object using a ArrayList.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="synchronized"></param>
        /// <param name="capacity"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static IStoreList CreateListStore(string name, bool synchronized, int capacity, System.Type type)
        {
            if (synchronized)
            {
                return new ListSyncStore(name, capacity, type);
            }
            else
            {
                return new ListStore(name, capacity, type);
            }
        }

        /// <summary>
        /// Lock implementation of ArrayList.
        /// </summary>
        /// <param name="name">Name of the Store.</param>
        /// <returns></returns>
        public static IStoreList CreateListLockStore(string name)
        {
            // Like the hash lock stores, the list lock stores take no synchronized flag.
            return new ListLockStore(name);
        }

        /// <summary>
        /// Lock implementation of ArrayList.
        /// </summary>
        /// <param name="name">Name of the Store.</param>
        /// <param name="capacity">Intial Store Cpacity.</param>
        /// <returns></returns>
        public static IStoreList CreateListLockStore(string name, int capacity)
        {
            return new ListLockStore(name, capacity);
        }

        /// <summary>
        /// Lock implementation of ArrayList.
        /// </summary>
        /// <param name="name">Name of the Store.</param>
        /// <param name="type">Stored Object Type.</param>
        /// <returns></returns>
        public static IStoreList CreateListLockStore(string name, Type type)
        {
            return new ListLockStore(name, type);
        }

        /// <summary>
        /// Lock implementation of ArrayList.
        /// </summary>
        /// <param name="name">Name of the Store.</param>
        /// <param name="capacity">Intial Store Cpacity.</param>
        /// <param name="type">Stored Object Type</param>
        /// <returns>Instance of List lock Store.</returns>
        public static IStoreList CreateListLockStore(string name, int capacity, Type type)
        {
            return new ListLockStore(name, capacity, type);
        }

        /// <summary>
        /// Binary operations of arraylist to implement a sorted list.
        /// </summary>
        /// <param name="name">store name.</param>
        /// <param name="synchronized">synchronized flag.</param>
        /// <returns>Sorted List.</returns>
        public static ISortedList CreateBinarySortedList(string name, bool synchronized)
        {
            // The sorted lists are given ItemHolder entries by SortedItemStore, and those entries
            // order themselves through CompareTo.
            if (synchronized)
            {
                return new BinarySortedSyncList(name);
            }
            else
            {
                return new BinarySortedList(name);
            }
        }

        /// <summary>
        /// Binary operations of arraylist to implement a sorted list.
        /// </summary>
        /// <param name="name">store name.</param>
        /// <param name="synchronized">synchronized flag.</param>
        /// <param name="capacity">size of the list.</param>
        /// <returns>Sorted List.</returns>
        public static ISortedList CreateBinarySortedList(string name, bool synchronized, int capacity)
        {
            if (synchronized)
            {
                return new BinarySortedSyncList(name, capacity);
            }
            else
            {
                return new BinarySortedList(name, capacity);
            }
        }

        /// <summary>
        /// Binary operations of arraylist to implement a sorted list.
        /// </summary>
        /// <param name="name">store name.</param>
        /// <param name="synchronized">synchronized flag.</param>
        /// <param name="type">object type.</param>
        /// <returns>Sorted List.</returns>
        public static ISortedList CreateBinarySortedList(string name, bool synchronized, System.Type type)
        {
            if (synchronized)
            {
                return new BinarySortedSyncList(name, type);
            }
            else
            {
                return new BinarySortedList(name, type);
            }
        }

        /// <summary>
        /// Binary operations of arraylist to implement a sorted list.
        /// </summary>
        /// <param name="name">store name.</param>
        /// <param name="synchronized">synchronized flag.</param>
        /// <param name="capacity">size of the list.</param>
        /// <param name="type">object type.</param>
        /// <returns>Sorted List.</returns>
        public static ISortedList CreateBinarySortedList(string name, bool synchronized, int capacity, System.Type type)
        {
            if (synchronized)
            {
                return new BinarySortedSyncList(name, capacity, type);
            }
            else
            {
                return new BinarySortedList(name, capacity, type);
            }
        }

        /// <summary>
        /// Creates a store object of the quick HashtStore Store type using a synchronized type
        /// synchronized access and first list as a quick access.
        /// </summary>
        public static IStoreDict CreateQuickHashSyncStore(string name, System.Type type, int quickListSize)
        {
            // The synchronized quick store is the only variant here; no unsynchronized quick store
            // is created.
            return new QuickHashSyncStore(name, type, quickListSize);
        }
    }
}
