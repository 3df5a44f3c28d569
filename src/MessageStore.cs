using System;

namespace RENBEMEX.OMS.Common
{
 /// <summary>
 /// Holds incomming messages for some duration in a sorted list
 /// </summary>
 internal class MessageStore
 {
  ISortedList m_Store;			// exchange message store

  public MessageStore(Type itemType)
  {
   // The store is named after the item type and keeps MessageHolder entries in sorted order.
   m_Store = StoreFactory.CreateBinarySortedList(itemType.ToString(), true, typeof(MessageHolder));
  }

  public ISortedList Store
  {
   get { return m_Store; }
  }
 }
}
