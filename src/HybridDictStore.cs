using System;
using System.Collections.Specialized;

namespace RENBEMEX.OMS.Common
{
	/// <summary>
	/// This is a datastore which contains a <c>HybridDictionary</c> object to store the items.
	/// </summary>
	[Serializable]
	internal class HybridDictStore : IStoreDict
	{
		#region [ INSTANCE VARIABLES ]

		private HybridDictionary	m_StoreItemList;
		private Type				StoreType;

		#endregion

		#region [ PROPERTIES ]

		/// <summary>
		/// Ignores the name given to the constructors and reports only the current count, for
		/// example "3 items".
		/// </summary>
		public string Name
		{
			get
			{
				return this.Count().ToString() + " items";
			}
		}

		/// <summary>
		/// Has no body, so names passed to the constructors are dropped.
		/// </summary>
		private void SetName(string name)
		{
		}

		public object[]	ItemList
		{
			get
			{
				return GetItemList();
			}
		}
		/// <summary>
		/// A null key returns null on read, but HybridDictionary throws on a null key when writing.
		/// </summary>
		public object this[object key]
		{
			get
			{
				return key==null ? null : this.m_StoreItemList[key];
			}
			set
			{
				this.m_StoreItemList[key]=value;
			}
		}
		protected	HybridDictionary	StoreItemList
		{
			get
			{
				return m_StoreItemList;
			}
		}
		#endregion

		#region [ CONSTRUTORS ]

		/// <summary>
		/// Initializes a new instance of the <c>HybridDictStore</c> class.
		/// <para>By default, the initial capacity of the <c>HybridDictionary</c> is zero.</para>
		/// </summary>
		public HybridDictStore(string name)
		{
			SetName(name);
            
            StoreType = typeof(Object);
			m_StoreItemList = new HybridDictionary();
		}
		/// <summary>
		/// Initializes a new instance of the <c>HybridDictStore</c> class.
		/// <para>The initial capacity of the <c>HybridDictionary</c> is set to the given capacity.</para>
		/// </summary>
		/// <param name="capacity">The initial capacity of the <c>HybridDictionary</c>.</param>
		public HybridDictStore(string name, int capacity)
		{
			SetName(name);
            
            StoreType = typeof(Object);
			m_StoreItemList = new HybridDictionary(capacity);
		}

		/// <summary>
		/// Initializes a new instance of the <c>HybridDictStore</c> class.
		/// <para>The initial capacity of the <c>HybridDictionary</c> is zero.</para>
		/// <para>The class will use the given <c>Type</c> as the type of the items to be stored.</para>
		/// </summary>
		/// <param name="name">The name for the class instance.</param>
		/// <param name="type">The type of the class store items</param>
		public HybridDictStore(string name,Type type)
		{
			// A null type falls back to object, so GetItemList can still build its array.
			StoreType = type == null ? typeof(Object) : type;
	
			SetName(name);
			m_StoreItemList = new HybridDictionary();
		}

		public HybridDictStore(string name,int capacity, Type type)
		{
			StoreType = type == null ? typeof(Object) : type;
			
			SetName(name);
			m_StoreItemList = new HybridDictionary(capacity);
		}

		#endregion

		#region [ PUBLIC METHODS ]
		public virtual object Get(object key)
		{
			return m_StoreItemList[key];

		}

		public virtual void Add(object key,object storeItem)
		{
			m_StoreItemList.Add(key,storeItem);
		}

		/// <summary>
		/// Builds an array whose element type is StoreType, so every stored value must be
		/// assignable to it or CopyTo throws. Value order follows the dictionary and is not
		/// defined.
		/// </summary>
		public virtual object[] GetItemList()
		{
			object[] list = (object[])Array.CreateInstance(StoreType,m_StoreItemList.Count);
			m_StoreItemList.Values.CopyTo(list,0);
			return list;
		}

		public virtual int Count()
		{
			return m_StoreItemList.Count;
		}

		public virtual bool Contains(object key)
		{
			return m_StoreItemList.Contains(key);
		}

		public virtual void Remove(object key)
		{
			m_StoreItemList.Remove(key);
		}

		public void Clear()
		{
			m_StoreItemList.Clear();
		}   

		public override string ToString()
		{
			return Name;
		}

		#endregion

	}

}
