/*
 * Keeps one AutoQueue per name in a process-wide registry backed by a hash store whose keys are
 * AutoQueueKey objects. AutoQueueKey compares keys by their name string and hashes them by that
 * name's hash, cached on first use. Get returns the queue already registered under a name, or
 * creates, enables and registers a new one. Dispose runs once: it disposes each registered queue,
 * clears the store and sets the store reference to null. GetAutoQueueDetails reports the normal
 * and priority counts of each registered queue.
 */
using System;
using System.Collections.Generic;

namespace RENBEMEX.OMS.Common
{
    [Serializable]
    class AutoQueueKey : TheKey
    {
        private string m_QueueKey;

        private int m_UniqueKey;

        private AutoQueueKey(string name)
        {
            m_QueueKey = name;
        }

        public string QueueKey
        {
            get { return m_QueueKey; }
        }

        public int UniqueKey
        {
            get
            {
                // Zero is also the "not yet computed" marker, so a name whose hash is 0 is
                // rehashed on every call; the returned value is the same either way.
                if (m_UniqueKey == 0)
                {
                    m_UniqueKey = m_QueueKey.GetHashCode();
                }
                return m_UniqueKey;
            }
        }

        public override object GetUniqueID()
        {
            return UniqueKey;
        }

        public override int GetHashCode()
        {
            return UniqueKey;
        }

        /// <summary>
        /// Equality uses the name alone, matching GetHashCode, so a key freshly built from the same
        /// string finds the queue stored under an earlier key object.
        /// </summary>
        public override bool Equals(object obj)
        {
            AutoQueueKey autoQueueKey = (AutoQueueKey)obj;
            return (m_QueueKey == autoQueueKey.m_QueueKey);
        }

        public override string ToString()
        {
            return string.Format("{0}", m_QueueKey);
        }

        public static AutoQueueKey NewKey(string name)
        {
            return new AutoQueueKey(name);
        }
    }

	public class AutoQueueHolder : IDisposable
	{
		public static AutoQueueHolder Instance= new AutoQueueHolder();

        //hash table of autoqueues.. the Key is the name
		private IStoreDict queueHolder;

        private bool m_IsDisposed;
		public AutoQueueHolder()
		{
			// The store's element type is AutoQueue, so GetItemList returns an AutoQueue[] and the
			// casts in Dispose and GetAutoQueueDetails succeed.
			queueHolder= StoreFactory.CreateHashStore("QueueHolder", true , typeof(AutoQueue));
		}

        public bool IsDisposed
        {
            get { return m_IsDisposed; }
        }

        public void Dispose()
        {
            if (m_IsDisposed)
                return;
            // The flag is set before any queue is disposed, so a repeated call returns at once and
            // never reaches the store reference set to null below.
            m_IsDisposed = true;
            AutoQueue[] autoqueues= (AutoQueue[]) queueHolder.GetItemList();
            foreach (AutoQueue autoqueue in autoqueues)
            {
                autoqueue.Dispose();
            }
            queueHolder.Clear();
            queueHolder = null;
        }
    
		public AutoQueue Get(string name, AutoQueue.QueueUseCount eQueueUseCount, AutoQueue.ThreadUseCount eThreadUseCount)
		{
            AutoQueueKey key = AutoQueueKey.NewKey(name);
			// Each call builds a new key object, and the lookup still hits because keys compare by
			// name.
			if(queueHolder.Contains(key))
			{
                Console.WriteLine("The Queue is fetched more than once.");
				return (AutoQueue) queueHolder[key];
			}

			// The queue is enabled before it is registered, so callers never receive a disabled
			// queue from here.
			AutoQueue autoQueue = AutoQueue.NewAutoQueue(name, eQueueUseCount, eThreadUseCount);
			autoQueue.Enabled= true;
			
			queueHolder.Add(key, autoQueue);
			return (AutoQueue) queueHolder[key];
		}

		public string[] GetAutoQueueDetails()
		{
			AutoQueue[] autoQueues=(AutoQueue[]) queueHolder.GetItemList();

			string[] msg= new string[autoQueues.Length];
			
			for(int i=0; i < autoQueues.Length; i++)
			{
				// For example, queue index 0 named Orders with 5 normal and 2 priority items gives
				// "AutoQ0: Orders_5:2".
				msg[i]= "AutoQ"+ i +": "+ autoQueues[i].Name +"_" +  autoQueues[i].NormalQueueCount 
					+":"+autoQueues[i].PriorityQueueCount;
			}
			
			return msg;
		}
	}
}
