/*
 * Wraps a List<T> with lookups that match an item by calling item.Equals on a key, so finding by
 * id works only when T's Equals accepts that key type.
 */
using System;
using System.Collections.Generic;

namespace RENBEMEX.OMS.Common {

  public class GenericArrayList<T> where T : class {
    #region Private Fields

    private List<T> items = new List<T>();

    #endregion Private Fields

    #region Public Constructors

    public GenericArrayList() {
      // Starts with room for ten items, and the list still grows past that.
      items.Capacity = 10;
    }

    #endregion Public Constructors

    #region Public Properties

    public int Capacity {
      get { return items.Capacity; }
      set { items.Capacity = value; }
    }

    public int Count {
      get { return items.Count; }
    }

    public List<T> Items {
      get { return items; }
    }

    #endregion Public Properties

    #region Public Methods

    public void Add(T item) {
      items.Add(item);
    }

    /// <summary>
    /// Returns the first match, or null when none matches.
    /// </summary>
    public T GetItem<V>(V id) {
      foreach (T item in items) {
        if (item.Equals(id))
          return item;
      }
      return default(T);
    }

    public T this[int index] {
      get {
        // Out-of-range indexes return null instead of throwing.
        if (index < 0 || index >= items.Count)
          return default(T);
        return items[index];
      }
    }

    public void SetItem<V>(T item, V id) {
      T t = GetItem(id);
      // Replaces the first matching item in place, and when nothing matches the call does nothing.
      if (t != null)
        items[items.IndexOf(t)] = item;
    }

    public void RemoveItem(T item) {
      items.Remove(item);
    }

    public bool Exists<U>(U name) {
      foreach (T item in items) {
        if (item.Equals(name))
          return true;
      }
      return false;
    }
    #endregion Public Methods
  }

}
