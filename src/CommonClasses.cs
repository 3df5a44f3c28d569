using System;
using System.Collections.Specialized;
using System.Collections;
using System.Threading;

namespace RENBEMEX.OMS.Common
{
    /// <summary>
    /// Stores the items in an Array List with IArrayItem interface. Default
    /// implementation of the Array Search. The collection object
    /// should have IArrayItem interface implemented; items are looked up
    /// by walking the list and matching the key through KeyEquals.
    /// The object should initialized either through constructor or public methods.
    /// The proper initialization should be called from subclass if 
    /// implemeted through subclasss.
    /// </summary>
    internal class ArrayDictStore : IStoreDict
    {
        #region Members
        /// <summary>
        /// Collection the Store class internally. It holds the current state 
        /// of store object.
        /// </summary>
        private ArrayList m_StoreItemList;
        private Type StoreType = null;
        #endregion

        #region IStore's Properties

        /// <summary>
        /// The name of store.
        /// </summary>
        public string Name
        {
            get
            {
                // Name is derived from the item count, so the name passed to the constructor is
                // never kept; an empty store reads "0 items".
                return Count().ToString() + " items";
            }
        }

        /// <summary>
        /// Set the name of the store.
        /// </summary>
        void SetName(string name)
        {
        }

        /// <summary>
        /// Collection of all items present in the list.
        /// </summary>
        public Object[] ItemList
        {
            get
            {
                return GetItemList();
            }
        }

        #endregion

        #region constructor

        /// <summary>
        /// Create a ArrayDictLite store object.
        /// </summary>
        /// <param name="name">The name of the store.</param>
        /// <param name="capacity">Capacity of the items to be initialized.</param>
        public ArrayDictStore(string name, int capacity)
        {
            m_StoreItemList = new ArrayList(capacity);
            // SetName has an empty body, so this call stores nothing.
            SetName(name);
            StoreType = typeof(Object);
        }
        public ArrayDictStore(string name, int capacity, Type type)
        {
            m_StoreItemList = new ArrayList(capacity);
            // This constructor skips SetName. A non-null type must be one every stored item can be
            // cast to, or GetItemList throws.
            StoreType = type;
        }

        #endregion

        #region protected member


        /// <summary>
        /// Store the object in the local container.
        /// </summary>
        protected ArrayList StoreItemList
        {
            get
            {
                return m_StoreItemList;
            }
        }

        #endregion

        #region IStore's Methods

        /// <summary>
        /// Add the object/item to the list.
        /// </summary>
        /// <param name="key">The Key to added object (should be
        /// IArrayItem's implementer)</param>
        /// <param name="obj">The object/item to add the key in
        /// the store.</param>
        public void Add(object key, object obj)
        {
            if (obj == null)
            {
                throw new NullReferenceException("Cannot add null object to the store.");
            }

            // Only IArrayItem values can be stored, because Get, Remove and Add cast each stored
            // element to IArrayItem to compare keys.
            if (!(obj is IArrayItem))
            {
                throw new InvalidCastException("obj parameter should be of IArrayItem type.");
            }

            IArrayItem item;
            bool blnAdded = false;

            // The lookup is a linear scan, so Add, Get and Remove cost O(n) in the item count. A
            // KeyEquals result of 0 counts as a match.
            for (int i = 0; i < m_StoreItemList.Count; i++)
            {
                item = (IArrayItem)m_StoreItemList[i];

                if (item.KeyEquals(key) == 0)
                {
                    blnAdded = true;
                    // When the key already exists the item is replaced in place and keeps its
                    // position. Duplicates are never appended.
                    m_StoreItemList[i] = obj ;
                    break;
                }
            }

            if (!blnAdded)
            {
                m_StoreItemList.Add(obj);
            }


        }

        /// <summary>
        /// Returns the object/item by the given key.
        /// </summary>
        /// <param name="key">The ketgory by which to return
        /// the object.</param>
        /// <returns>Returns the object/item given the key.</returns>
        public object Get(object key)
        {
            IArrayItem item;
            for (int i = 0; i < m_StoreItemList.Count; i++)
            {
                item = (IArrayItem)m_StoreItemList[i];

                if (item.KeyEquals(key) == 0)
                {
                    // This returns the stored item itself, not a copy. A null result means the key
                    // was not found, which is why Contains tests it.
                    return item;
                }
            }

            return null;
        }


        /// <summary>
        /// Collection of all items present in the store.
        /// </summary>
        /// <returns>Array of objects</returns>
        public Object[] GetItemList()
        {
            // ToArray(StoreType) throws InvalidCastException if any item is not assignable to
            // StoreType. The cast to Object[] fails if StoreType is a value type.
            return (Object[])m_StoreItemList.ToArray(StoreType);
        }


        /// <summary>
        /// Count the number of active items in the store.
        /// </summary>
        /// <returns>The number of active items in the store.</returns>
        public int Count()
        {
            return m_StoreItemList.Count;
        }

        /// <summary>
        /// Checks whether the collection contains the given key.
        /// </summary>
        /// <param name="key">The object to look for in the store.</param>
        /// <returns>true - if the object present in the store.
        /// false - if not present in the store.</returns>
        public virtual bool Contains(object key)
        {
            return Get(key) != null;
        }

        /// <summary>
        /// Remove the object with the given key.
        /// </summary>
        /// <param name="key">The object to remove.</param>
        public void Remove(object key)
        {
            IArrayItem item;
            for (int i = 0; i < m_StoreItemList.Count; i++)
            {
                item = (IArrayItem)m_StoreItemList[i];

                if (item.KeyEquals(key) == 0)
                {
                    // Only the first match is removed. Breaking at once also avoids skipping an
                    // element after RemoveAt shifts the list down.
                    m_StoreItemList.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Clears the collection.
        /// </summary>
        public void Clear()
        {
            m_StoreItemList.Clear();
        }

        #endregion

        #region Object's Overrides

        /// <summary>
        /// Get or Set the items by the key.
        /// </summary>
        public Object this[object key]
        {
            get
            {
                // A null key returns null without scanning, so KeyEquals is never called with null
                // through the indexer.
                if (key != null)
                {
                    return Get(key);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // These checks repeat those in Add so the indexer setter throws the same
                // exceptions before any scan starts.
                if (value == null)
                {
                    throw new NullReferenceException("Null object while adding to the store.");
                }

                if (!(value is IArrayItem))
                {
                    throw new InvalidCastException("Type should be IArrayItem");
                }

                Add(key, value);
            }
        }

        #endregion
    }

	/// <summary>
	/// This class is responsible to emit the event (Notification)
	/// on the happening of an operation.
	/// </summary>
	public class NotificationEventArgs : EventArgs
	{
		string m_Message;

		/// <summary>
		/// The message context
		/// </summary>
		public string Message { get { return m_Message; } }

		public NotificationEventArgs(string message)
		{
			m_Message = message;
		}
	}

    public class Notifier
    {
        /// <summary>
        /// The event is static, so every Notifier caller shares one subscriber list. Handlers
        /// receive a null sender.
        /// </summary>
        public static event NotificationEventHandler  Notification;

        public static void Starting(Object o)
        {
            System.Console.WriteLine("Initialising....." + o.GetType().Name);
        }

        public static void Started(Object o)
        {
        }

        public static void ErrorOccured(Object o)
        {
            System.Console.WriteLine("ErrorOccured Loading....." + o.GetType().Name);
        }

        public static void Notify(string _message)
        {
            System.Console.WriteLine(_message);
            // This test and the call are not atomic: a handler removed between them can still be
            // invoked.
            if (Notification != null)
                Notification(null, new NotificationEventArgs(DateTime.Now.ToString("HH:mm:ss.fff")  + " "
                                                             + _message + Environment.NewLine));
        }

        public static void Notify_NoNewLine(string _message)
        {
            // Unlike Notify, this only writes to the console and raises no event.
            System.Console.Write(_message);
        }
        
        public static void BroadcastEngineStarted()
        {

        }

        public static void BroadcastEngineStopped()
        {

        }
    }

	public class UIChannel
	{
		public IUIChannel Publish;
		/// <summary>
		/// This is a single shared instance. Messages are dropped silently while Publish is null.
		/// </summary>
		public static UIChannel	Instance = new UIChannel();
		public static void Send(string displayString)
		{
			if(Instance.Publish != null)
			{
				Instance.Publish.Send(UIChannelEventArgs.New(displayString));
			}
		}
		public static void Send(string displayString, bool appendTime)
		{
			if(Instance.Publish != null)
			{
				Instance.Publish.Send(UIChannelEventArgs.New(displayString, appendTime));
			}
		}
		public static void Send(object obj, string displayString)
		{
			if(Instance.Publish != null)
			{
				Instance.Publish.Send(UIChannelEventArgs.New(obj, displayString));
			}
		}
	}

	public class UIChannelEventArgs : EventArgs
	{
		private string m_DisplayString;
		private object m_MessageObject;
		private DateTime m_TimeStamp;
		/// <summary>
		/// This defaults to true, so every constructor without an appendTime parameter asks for the
		/// time to be appended.
		/// </summary>
		private bool m_AppendTime = true;

		public UIChannelEventArgs( string displayString, DateTime timeStamp)
		{
			m_DisplayString = displayString;
			m_TimeStamp = timeStamp;
		}

		public UIChannelEventArgs(object obj, string displayString, DateTime timeStamp)
		{
			m_MessageObject = obj;
			m_DisplayString = displayString;
			m_TimeStamp = timeStamp;
		}

		public UIChannelEventArgs(object obj, string displayString, DateTime timeStamp, bool appendTime)
		{
			m_MessageObject = obj;
			m_DisplayString = displayString;
			m_TimeStamp = timeStamp;
			m_AppendTime = appendTime;
		}

		public UIChannelEventArgs(string displayString, DateTime timeStamp, bool appendTime)
		{
			m_DisplayString = displayString;
			m_TimeStamp = timeStamp;
			m_AppendTime = appendTime;
		}

		public bool AppendTime
		{
			get
			{
				return m_AppendTime;
			}
			set
			{
				m_AppendTime = value;
			}
		}
		public string DisplayString
		{
			get
			{
				return m_DisplayString;
			}
		}

		public object MessageObject
		{
			get
			{
				return m_MessageObject;
			}
		}
		public DateTime TimeStamp
		{
			get
			{
				return m_TimeStamp;
			}
		}

		public static UIChannelEventArgs New( object obj, string displayString )
		{
			return new UIChannelEventArgs(obj, displayString, DateTime.Now);
		}

		public static UIChannelEventArgs New( string displayString , DateTime timeStamp )
		{
			return new UIChannelEventArgs(displayString ,timeStamp);
		}

		public static UIChannelEventArgs New( string displayString)
		{
			return new UIChannelEventArgs(displayString, DateTime.Now);
		}

		public static UIChannelEventArgs New( object obj, string displayString, bool appendTime)
		{
			return new UIChannelEventArgs(obj, displayString, DateTime.Now, appendTime);
		}

		public static UIChannelEventArgs New( string displayString, bool appendTime)
		{
			return new UIChannelEventArgs(displayString, DateTime.Now, appendTime);
		}

	}
	/// <summary>
	/// The key in the message store.
	/// </summary>
	class MessageHolder : IComparable
	{
		private object m_MessageObject = null;
		private IComparable m_ComparerObject = null;

		public object		MessageObject	{ get { return m_MessageObject;		} }
		public IComparable	ComparerObject	{ get { return m_ComparerObject;	} }


		internal MessageHolder()
		{
		}

		internal MessageHolder( object messageObject, IComparable comparerObject)
		{
			m_MessageObject = messageObject;
			m_ComparerObject = comparerObject;
		}


		/// <summary>
		/// Ordering follows ComparerObject, so both holders need a non-null ComparerObject or this
		/// throws NullReferenceException.
		/// </summary>
		public int CompareTo(object obj)
		{
			MessageHolder mh = obj as MessageHolder;
			if (mh == null)
				throw new InvalidCastException("object is null or not a MessageHolder.");

			return ComparerObject.CompareTo(mh.ComparerObject);
		}
	}

	public class NameValuePair
	{
		private string m_Name = "";
		private object m_Value = "";

		public string Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				m_Name = value;
			}
		}

		public object Value
		{
			get
			{
				return m_Value;
			}
			set
			{
				m_Value = value;
			}
		}

		public NameValuePair()
		{
		}

		public NameValuePair(string name, object value)
		{
			m_Name = name;
			m_Value = value;
		}

		public override string ToString()
		{
			return m_Name;
		}
	}

	public class CustomListDictionary : ListDictionary
	{

		public object[] Items
		{
			get
			{
				// The size is read from Count before copying, so the collection must not change
				// between the two steps.
				object[] items = new object[this.Count];
				this.Values.CopyTo( items,0);
				return items;
			}
		}
	}

	public class ByteManipulation
	{
		[Flags]
		public enum BitPosition : byte
		{
			/// <summary>
			/// F0 is 0, not bit 0: setting it changes nothing and reading it always returns false.
			/// F1 is bit 0 (value 1) and F8 is bit 7 (value 128).
			/// </summary>
			F0 = 0,
			F1 = 1,
			F2 = 2,
			F3 = 4,
			F4 = 8,
			F5 = 16,
			F6 = 32,
			F7 = 64,
			F8 = 128
		}

		public static void SetBitValue(ref byte byteValue, BitPosition bitPosition, bool flag)
		{
			// The mask can also combine several flags. For example F1|F3 is 5, so all those bits
			// are set or cleared together.
			byte mask = (byte)bitPosition;
			if (flag)
				byteValue = (byte)(byteValue | mask);
			else
				byteValue = (byte)(byteValue & ~mask);
		}

		public static bool GetBitValue(byte byteValue, BitPosition bitPosition)
		{
			byte mask = (byte)bitPosition;
			// With a combined mask this returns true if any one of the bits is set, not only when
			// all of them are.
			return (byteValue & mask) != 0;
		}
	}

	[Serializable]
	class HybridDictSyncStore : IStoreDict
	{
		#region IStore Properties

		public string Name
		{
			get
			{
				return Count().ToString() + " items";
			}
		}

		private void SetName(string name)
		{

		}

		public Object[] ItemList
		{
			get
			{
				return GetItemList();
			}
		}

		/// <summary>
		/// Get or Set the items by the key.
		/// </summary>
		public Object this[object key]
		{
			get
			{
				if (key != null)
				{
					// Reads take a shared reader lock so they can run at the same time. The wait
					// is infinite, so a writer that never releases blocks every reader.
					rwlStore.AcquireReaderLock(Timeout.Infinite);

					try
					{
						return StoreItemList[key];
					}
					finally
					{
						rwlStore.ReleaseReaderLock();
					}
				}
				else
				{
					return null;
				}
			
			}
			set
			{
				rwlStore.AcquireWriterLock(Timeout.Infinite);
				
				try
				{
					// The indexer setter adds the key or overwrites an existing one, whereas Add
					// throws if the key already exists.
					StoreItemList[key] = value;
				}
				finally
				{
					rwlStore.ReleaseWriterLock();	
				}
			}
		}
		#endregion		

		#region Members
		/// <summary>
		/// Actual container where the data will be stored.
		/// </summary>
		private HybridDictionary m_StoreItemList = null;
		private Type StoreType = null;
		#endregion
		#region Constructor

		public HybridDictSyncStore(string name)
		{
			SetName(name);
			m_StoreItemList = new HybridDictionary();
			StoreType = typeof(object);
			rwlStore = new CustomRWLock();

		}


		public HybridDictSyncStore( string name, int capacity)
		{
			SetName(name);
			m_StoreItemList = new HybridDictionary(capacity);
			StoreType = typeof(object);

			rwlStore = new CustomRWLock();
		}

		public HybridDictSyncStore(string name, System.Type type)
		{
			// A null type falls back to Object so that Array.CreateInstance in GetItemList always
			// gets a valid element type.
			if (type == null)
				StoreType = typeof(Object);
			else
				StoreType = type;
			
			SetName(name);
			m_StoreItemList = new HybridDictionary();
			rwlStore = new CustomRWLock();

		}


		public HybridDictSyncStore( string name, int capacity, System.Type type)
		{
			if (type == null)
				StoreType = typeof(Object);
			else
				StoreType = type;

			SetName(name);
			m_StoreItemList = new HybridDictionary(capacity);

			rwlStore = new CustomRWLock();
		}

		#endregion		

		#region Methods
		protected HybridDictionary StoreItemList
		{
			get
			{
				return m_StoreItemList;
			}
		}
		/// <summary>
		/// Reader/writer lock guarding the store.
		/// </summary>
		CustomRWLock rwlStore = null;

		public virtual object Get(object key)
		{
			rwlStore.AcquireReaderLock(Timeout.Infinite);
			try
			{
				return StoreItemList[key];
			}
			finally
			{
				rwlStore.ReleaseReaderLock();
			}
		}


		public virtual void Add(object key, object storeItem)
		{
			rwlStore.AcquireWriterLock(Timeout.Infinite);
			try
			{
				// HybridDictionary.Add throws ArgumentException when the key already exists. The
				// lock is still released by the finally block.
				m_StoreItemList.Add(key, storeItem);
			}
			finally
			{
				rwlStore.ReleaseWriterLock();
			}
		}

		public virtual Object[] GetItemList()
		{
			rwlStore.AcquireReaderLock(Timeout.Infinite);
			Object[] items = null;

			try
			{
				// The array is typed with StoreType. CopyTo throws if any value is not assignable
				// to it.
				items = (Object[])Array.CreateInstance(StoreType, StoreItemList.Count);
				StoreItemList.Values.CopyTo(items, 0);
			}
			finally
			{
				rwlStore.ReleaseReaderLock();
			}
			return items;
		}


		/// <summary>
		/// Count the number of active items in the store.
		/// </summary>
		/// <returns>The number of active items in the store.</returns>
		public virtual int Count()
		{
			rwlStore.AcquireReaderLock(Timeout.Infinite);
			try
			{
				return StoreItemList.Count;
			}
			finally
			{
				rwlStore.ReleaseReaderLock();
			}
		}

		/// <summary>
		/// Checks whether the collection contains the given key.
		/// </summary>
		/// <param name="key">The object to look for in the store.</param>
		/// <returns>true - if the object present in the store.
		/// false - if not present in the store.</returns>
		public virtual bool Contains(object key)
		{
			rwlStore.AcquireReaderLock(Timeout.Infinite);
			try
			{
				return StoreItemList.Contains(key);
			}
			finally
			{
				rwlStore.ReleaseReaderLock();
			}
		}


		public virtual void Remove(object key)
		{
			rwlStore.AcquireWriterLock(Timeout.Infinite);
			try
			{
				StoreItemList.Remove(key);
			}
			finally
			{
				rwlStore.ReleaseWriterLock();
			}
		}

		public void Clear()
		{
			rwlStore.AcquireWriterLock(Timeout.Infinite);
			try
			{
				StoreItemList.Clear();
			}
			finally
			{
				rwlStore.ReleaseWriterLock();
			}

		}
 
		#endregion

		#region Basic Object overrides

		public override string ToString()
		{
			return Name;
		}

		#endregion

	}
}
