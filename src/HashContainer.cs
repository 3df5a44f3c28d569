using System;

namespace RENBEMEX.OMS.Common
{
 /// <summary>
 /// A Wrapper over the IStoreDict types 
 /// provides Contains Implementations
 /// Operates only for IStoreDict Dictionary types
 /// </summary>
 public abstract class HashContainer <K, V> : IContainer<K,V>
 {
  /// <summary>
  /// A pointer to IStoreDict type
  /// will be initialized in the constructor
  /// </summary>
  private IStoreDict m_Hash;
  public IStoreDict Hash
  {
   get { return m_Hash; }
  }


  /// <summary>
  /// The default Constructor for the HashContainer
  /// Creates a Hash Store through the StoreFactory
  /// </summary>
  public HashContainer()
  {
   // creatae a hash strore
   string name = "HC" + GetHashCode().ToString();		// generate unique name
            m_Hash = StoreFactory.CreateHashStore(name, true, typeof(V));
  }
  // Search/Lookup and GET methods

  public virtual V Get(UniqueDescriptor<K> uDesc)
  {
   return (V) m_Hash[uDesc];
  }

  public virtual V[] Get()
  {
   // The "as" cast yields null when the store builds its array with an element type other than V.
   return m_Hash.GetItemList() as V[];
  }

  public virtual bool Contains(UniqueDescriptor<K> uDesc)
  {
   return m_Hash.Contains(uDesc);
  }

  // External Data Management Methods

  public virtual bool Add(UniqueDescriptor<K> key, V value)
  {
   // Add refuses a null value or a key that already exists and reports the refusal by returning
   // false.
   bool retValue = false;

   if ( value != null)
   {
    // The check and the add run under one lock, so two callers cannot both add the same key.
    lock (m_Hash)
    {
     if(m_Hash.Contains(key) == false)
     {
      m_Hash.Add(key, value);
              retValue = true;
     }
    }
   }

   return retValue;
  }
  /// <summary>
  /// Update only replaces an entry that is already there and never creates a new one.
  /// </summary>
  public virtual bool Update(UniqueDescriptor<K> key, V value)
  {
   bool retValue = false;

   if ( value != null)
   {
    if(m_Hash.Contains(key))
    {
     m_Hash[key] = value;
             retValue = true;
    }
   }

   return retValue;
  }

  public virtual bool Remove(UniqueDescriptor<K> key)
  {
   bool retValue = false;

   if(m_Hash.Contains(key))
   {
    m_Hash.Remove(key);
        retValue = true;
   }
   return retValue;
  }
  /// <summary>
  /// Adds a key-value pair regardless the key already exists
  /// </summary>
  /// <param name="key"></param>
  /// <param name="value"></param>
  public virtual void AddUpdate(UniqueDescriptor<K> key, V value)
  {
   if (value != null)
   {
    // A key that is missing reads back as null, which sends the pair down the Add branch.
    lock (m_Hash)
    {
     V oldValue = (V) m_Hash[key];
     if(oldValue == null)
      m_Hash.Add(key, value);
     else
      m_Hash[key] = value;
    }
   }
  }
 }
}
