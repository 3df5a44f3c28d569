/*
 * Keeps one message store per runtime type in a dictionary and lets callers query it by a
 * comparable key. AddMessageStore must run for a type before Add or any query can see that type,
 * and Add wraps each object with its key in a MessageHolder. Get copies out every message of a
 * type. The keyed Get, GetFrom and GetListFrom binary-search the type's store and return a tail of
 * it, which assumes the store holds its entries in key order.
 */
using System;

namespace RENBEMEX.OMS.Common
{
  public class DataService
  {
    private IStoreDict m_MessageStores;

    public IStoreDict MessageStores
    {
      get
      {
        return m_MessageStores;
      }
    }

    public DataService()
    {
      m_MessageStores = StoreFactory.CreateDictStore("MessageStores", true, typeof(MessageStore));
    }

    public void AddMessageStore(Type itemType)
    {
      MessageStore store = new MessageStore(itemType);
      MessageStores.Add(itemType, store);
    }

    public bool Add(object obj, IComparable comparerObject)
    {
      // The lookup uses the object's exact runtime type. An instance of a subclass therefore does
      // not reach a store registered for its base type, and Add returns false.
      MessageStore msgStore = (MessageStore)MessageStores[obj.GetType()];

      if (msgStore == null)
        return false;

      MessageHolder msgHolder = new MessageHolder(obj, comparerObject);
      msgStore.Store.Add(msgHolder);

      return true;
    }

    public object[] Get(Type itemType)
    {
      MessageStore msgStore = (MessageStore)MessageStores[itemType];

      if (msgStore == null)
      {
        // An unregistered type yields an empty array of that type rather than null.
        return (object[])Array.CreateInstance(itemType, 0);
      }

      MessageHolder msgHolder;
      IStoreList arrayList = StoreFactory.CreateListStore(itemType.ToString(), false, itemType);

      for (int i = 0; i < msgStore.Store.Count(); i++)
      {
        msgHolder = (MessageHolder)msgStore.Store[i];
        arrayList.Add(msgHolder.MessageObject);
      }

      return arrayList.GetItemList();
    }

    public object[] Get(Type itemType, IComparable comparerObject)
    {
      MessageStore msgStore = (MessageStore)MessageStores[itemType];

      if (msgStore == null)
      {
        return (object[])Array.CreateInstance(itemType, 0);
      }

      // A holder with no message and only the key serves as the search probe.
      MessageHolder msgHolder = new MessageHolder(null, comparerObject);

      IStoreList arrayList = StoreFactory.CreateListStore(string.Empty, false, itemType);

      // For keys [1, 3, 3, 5], searching 3 hits index 1 or 2 and returns only 5. Searching 4
      // misses, ~index gives insertion point 3, and 5 is returned.
      int index = msgStore.Store.BinarySearch(msgHolder);

      if (index >= 0)
      {
        // On a hit, entries after the found one are returned, skipping any whose key equals the
        // search key.
        for (int i = index + 1; i < msgStore.Store.Count(); i++)
        {
          msgHolder = (MessageHolder)msgStore.Store[i];
          if (msgHolder.ComparerObject.CompareTo(comparerObject) != 0)
            arrayList.Add(msgHolder.MessageObject);
        }
      }
			else if (index < 0)
			{
				int iIndex = ~index;
				// An insertion point equal to Count means the key is above every entry, so the
				// result is empty.
				if (iIndex < msgStore.Store.Count())
				{
					for (int i = iIndex; i < msgStore.Store.Count(); i++)
					{
						msgHolder = (MessageHolder)msgStore.Store[i];
						arrayList.Add(msgHolder.MessageObject);
					}
				}
			}
      return arrayList.GetItemList();
    }

    public object[] GetFrom(Type itemType, IComparable comparerObject)
    {
      MessageStore msgStore = (MessageStore)MessageStores[itemType];

      if (msgStore == null)
      {
        return (object[])Array.CreateInstance(itemType, 0);
      }

      MessageHolder msgHolder = new MessageHolder(null, comparerObject);

      IStoreList arrayList = StoreFactory.CreateListStore(string.Empty, false, itemType);

      int index = msgStore.Store.BinarySearch(msgHolder);

      if (index >= 0)
      {
        // BinarySearch may land on any of several equal keys, so the loop steps back to the first
        // one before the run.
        for (; index >= 0; index--)
        {
          msgHolder = (MessageHolder)msgStore.Store[index];
          if (msgHolder.ComparerObject.CompareTo(comparerObject) != 0)
            break;
        }

        // After the walk back, index sits just before the first equal key, or at -1. For [1, 3, 3,
        // 5] with a hit at 2, the walk stops at 0 and 3, 3, 5 are returned.
        for (int i = index + 1; i < msgStore.Store.Count(); i++)
        {
          msgHolder = (MessageHolder)msgStore.Store[i];
          arrayList.Add(msgHolder.MessageObject);
        }
      }
			else if (index < 0)
			{
				int iIndex = ~index;
				if (iIndex < msgStore.Store.Count())
				{
					for (int i = iIndex; i < msgStore.Store.Count(); i++)
					{
						msgHolder = (MessageHolder)msgStore.Store[i];
						arrayList.Add(msgHolder.MessageObject);
					}
				}
			}
      
      return arrayList.GetItemList();
    }

    /// <summary>
    /// Selects the same entries as GetFrom but returns them as a list store, and a missing type
    /// gives an empty list instead of an empty array.
    /// </summary>
    public IStoreList GetListFrom(Type itemType, IComparable comparerObject)
    {
      IStoreList reqOrderListSent = StoreFactory.CreateListStore(string.Empty, false, itemType);
      MessageStore msgStore = (MessageStore)MessageStores[itemType];
      if (msgStore == null)
        return reqOrderListSent;
      MessageHolder msgHolder = new MessageHolder(null, comparerObject);

      int index = msgStore.Store.BinarySearch(msgHolder);
      if (index >= 0)
      {
        for (; index >= 0; index--)
        {
          msgHolder = (MessageHolder)msgStore.Store[index];
          if (msgHolder.ComparerObject.CompareTo(comparerObject) != 0)
            break;
        }
        for (int i = index + 1; i < msgStore.Store.Count(); i++)
        {
          msgHolder = (MessageHolder)msgStore.Store[i];
          reqOrderListSent.Add(msgHolder.MessageObject);
        }
      } 
      else if (index < 0)
			{
				int iIndex = ~index;
				if (iIndex < msgStore.Store.Count())
				{
					for (int i = iIndex; i < msgStore.Store.Count(); i++)
					{
						msgHolder = (MessageHolder)msgStore.Store[i];
						reqOrderListSent.Add(msgHolder.MessageObject);
					}
				}
			}

      return reqOrderListSent;
    }

  }
}
