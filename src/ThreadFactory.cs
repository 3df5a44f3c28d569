/*
 * Creates background threads and records each one in a synchronized dictionary store, keyed by a
 * generated name, so they can be listed or aborted later. GetNewThread returns the thread
 * unstarted, and the caller must start it. FreeThread removes one entry and aborts that thread.
 * Dispose sets the flag and aborts every live registered thread without removing any entries. A
 * shared static Instance is built when the type is first used.
 */
using System;
using System.Threading;
using System.Diagnostics;

namespace RENBEMEX.OMS.Common
{
    /// <summary>
    /// Class to manage threads.
    /// </summary>
    public class ThreadFactory : IDisposable
    {
        #region Attributes

        /// <summary>
        /// Object to store ThreadFactory object.
        /// </summary>
        private IStoreDict m_StoreThread;
        private bool m_IsDisposed;
        #endregion

        #region Public static methods

        /// <summary>
        /// Public static object of <see cref="ThreadFactory"/>.
        /// </summary>
        public static ThreadFactory Instance = new ThreadFactory();

        #endregion

        #region Constructors

        public ThreadFactory()
        {
            // FreeAll and GetThreadDetails cast GetItemList's result to Thread[], so the store is
            // created with the Thread type.
            m_StoreThread = StoreFactory.CreateDictStore("ThreadFactory", true, typeof(System.Threading.Thread));
        }

        #endregion

        #region Properties

        public bool IsDisposed
        {
            get
            {
                return m_IsDisposed;
            }
            set
            {
                m_IsDisposed = value;
            }
        }

        #endregion

        #region Methods

        public void Dispose()
        {
            IsDisposed = true;
            FreeAll();
        }

        private void FreeAll()
        {
            // Entries stay in the store, so GetThreadDetails still lists these threads after
            // Dispose.
            Thread[] threads = (Thread[])m_StoreThread.GetItemList();

            foreach (Thread t in threads)
            {
                if (t.IsAlive)
                {
                    t.Abort();
                }
            }
        }

        /// <summary>
        /// Function to free(stop)the thread .
        /// </summary>
        /// <param name="thread">Thread do be freed</param>
        public void FreeThread(Thread thread)
        {
            try
            {
                if (thread == null)
                {
                    return;
                }

                // Holding the lock makes Contains and Remove one step against other code that
                // locks the store.
                lock (m_StoreThread)
                {
                    // Removal matches on the key that GetNewThread assigned as the name. A thread
                    // not created there is still aborted, but nothing is removed.
                    string key = thread.Name;
                    if (key != null && m_StoreThread.Contains(key))
                    {
                        m_StoreThread.Remove(key);
                    }
                }

                if (thread.IsAlive)
                {
                    thread.Abort();
                }
            }
            catch (ThreadAbortException e)
            {
                // This is reached when the thread being freed is the current thread. The runtime
                // raises the abort again at the end of this catch block.
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Function to obtain new thread object.
        /// </summary>
        /// <param name="threadstart">Delegate to the thread to start.</param>
        /// <param name="threadname">Thread name.</param>
        /// <returns>New thread</returns>
        public Thread GetNewThread(ThreadStart threadstart, string threadname)
        {
            // A null name or delegate returns null instead of throwing.
            if (threadname == null || threadstart == null)
            {
                return null;
            }
            Thread thd = new Thread(threadstart);
            thd.IsBackground = true;
            // The hash-code suffix separates threads requested under the same name, such as
            // "Feed_12" and "Feed_13".
            string key = threadname + "_" + thd.GetHashCode().ToString();
            thd.Name = key;
            // If the key is already present, the new thread is still returned but is not
            // registered, so FreeAll and GetThreadDetails never see it.
            if (!m_StoreThread.Contains(key))
            {
                m_StoreThread.Add(key, thd);
            }
            return thd;
        }

        public string[] GetThreadDetails()
        {
            Thread[] threads = (Thread[])m_StoreThread.GetItemList();
            string[] threadsdetails = new string[threads.Length];

            for (int i = 0; i < threads.Length; i++)
            {
                // Each line reads like "Thread0: Feed_12_Unstarted", made of the position, the
                // stored key and the ThreadState, in the store's order.
                threadsdetails[i] = "Thread" + i.ToString() + ": " + threads[i].Name + "_" + threads[i].ThreadState.ToString();
            }
            return threadsdetails;
        }
        #endregion
    }
}
