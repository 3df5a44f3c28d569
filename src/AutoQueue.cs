/*
 * Buffers objects in one or two synchronized queues and passes each one, on a background thread,
 * to the DataFlowEvent callback. The constructor fixes the layout. With one queue, a single thread
 * drains it. With two queues, either one thread alternates between them in bounded batches or two
 * threads each drain one queue. Add enqueues an item and signals the AutoResetEvent its worker
 * waits on; threads come from ThreadFactory and run only after StartThread. Performance counters
 * record the count and thread ids while Enabled is true, and Dispose or FreeAutoQueue clears the
 * queues and returns the threads to ThreadFactory.
 */
using System;
using System.Collections;
using System.Threading;

namespace RENBEMEX.OMS.Common
{

    public class AutoQueue : IDisposable
	{
		#region US.Commons.Init Queue and Thread Properties
		#region Properties

		/// <summary>
		/// Created only when two queues are requested; with QueueUseCount.One it stays null, so
		/// PriorityQueueCount reports 0 and Add routes HIGH items to the normal queue.
		/// </summary>
		private Queue		m_PriorityQueue = null;
		private Queue		m_NormalQueue = null;
		private Thread		m_ThreadNormal = null;
		/// <summary>
		/// Created only in the two-queue, two-thread layout; otherwise null.
		/// </summary>
		private Thread		m_ThreadPriority = null;
		/// <summary>
		/// Build forces this to One whenever only one queue is used.
		/// </summary>
		private ThreadUseCount	m_ThreadUseCount;
		private QueueUseCount	m_QueueUseCount;
		/// <summary>
		/// Wakes the normal worker, or in the one-thread layout the single worker, which waits here
		/// for both queues.
		/// </summary>
		private AutoResetEvent	m_QueueAutoResetNormal = new AutoResetEvent(false);
		/// <summary>
		/// Set by Add only in the two-thread layout, for HIGH items.
		/// </summary>
		private AutoResetEvent	m_QueueAutoResetPriority = new AutoResetEvent(false);

		#endregion

		#region Queue

		/// <summary>
		/// Initialize queue/es.
		/// </summary>
		public void InitializeQueue()
		{
			// Queue.Synchronized makes single calls thread-safe; Add and the workers also lock the
			// wrapper so that a count check and its Dequeue happen as one step.
			if (m_QueueUseCount == QueueUseCount.One)
			{
				m_NormalQueue = Queue.Synchronized(new Queue());
				return;
			}
			else
			{
				m_NormalQueue =Queue.Synchronized(new Queue());
				m_PriorityQueue = Queue.Synchronized(new Queue());
				return;
			}
		}

		/// <summary>
		/// Close both/single queue.
		/// </summary>
		public void Clean()
		{
			// The null checks let Clean run before or without queues; items cleared here never
			// reach the callback.
			if (m_NormalQueue != null)
			{
				lock (m_NormalQueue)
				{
					m_NormalQueue.Clear();
				}
			}
			if ( m_PriorityQueue != null)
			{
				lock (m_PriorityQueue)
				{
					m_PriorityQueue.Clear();
				}
			}
		}

		#endregion

		#endregion


		CustomRWLock rwlEnabled = new CustomRWLock();
		private bool m_Enabled = false;

        /// <summary>
        /// Guards m_Enabled between the worker threads and callers.
        /// </summary>
        object lockObject = new object();

		/// <summary>
		/// Gates only the performance counter updates; queue processing runs either way. It starts
		/// false, so after the initial zero no counter changes until a caller enables it.
		/// </summary>
		public bool Enabled
		{
			get
			{
				bool b;
                lock (lockObject)
                {
                    b = m_Enabled;
                }
                return b;
			}
			set
			{
                lock (lockObject)
                {
                    m_Enabled = value;
                }
			}
		}

		AppPerformance					AutoQueuePerformance;
		IAppPerformanceCounter					countAppPerformanceCounter;
		private void InitPerformanceCounter()
		{
			// Declares the three counter names written by the methods below and seeds Count with 0
			// for this queue's Name, whether or not Enabled is set. It also keeps the Count
			// counter so that UpdateCount can write to it directly.
			AutoQueuePerformance = new AppPerformance("AutoQueue", 
				new string[] { "Count", "NormalThreadID", "PriorityThreadID" });

            
			AutoQueuePerformance.Update(
				"Count", this.Name, 0);
            countAppPerformanceCounter = AutoQueuePerformance.GetAppPerformanceCounter("Count", this.Name);
		}
		private void SetNormalThreadID()
		{
			// Runs once when the worker starts, so if Enabled is false at that moment the thread
			// id is never recorded.
			if (!this.Enabled)
				return;
			AutoQueuePerformance.Update(
				"NormalThreadID", this.Name, m_ThreadNormal.ManagedThreadId);
		}
		private void SetPriorityThreadID()
		{
			if (!this.Enabled)
				return;

			AutoQueuePerformance.Update(
				"PriorityThreadID", this.Name, m_ThreadPriority.ManagedThreadId);
		}
        private void UpdateCount()
		{
			if (!this.Enabled)
				return;

			// Stays null if GetAppPerformanceCounter returned nothing, in which case updates are
			// skipped.
			if(countAppPerformanceCounter != null)
				countAppPerformanceCounter.DataValue = TotalCount;
		}

		#region US.Comms.DataFlowEvent Handler

		/// <summary>
		/// Register listener and subscribe to the events of
		/// AutoQueue.
		/// </summary>
		public DataFlowEvent RegisterEvent
		{
			get
			{
				return m_DataFlowEvent;
			}
			set
			{
				m_DataFlowEvent = value;
			}
		}
		#endregion

		#region Public Property

		/// <summary>
		/// Batch size per round for the priority queue, used only by ProcessBothQueue in the
		/// single-thread layout.
		/// </summary>
		private int m_ReadPriorityCount = 1;
		/// <summary>
		/// The number of messages read by the thread
		/// 
		/// </summary>
		public int ReadPriorityCount
		{
			get{ return m_ReadPriorityCount; }
			set
			{
				// Zero or negative values are ignored, so each round reads at least one available
				// item.
				if (value > 0)
					m_ReadPriorityCount = value;
			}
		}

		

		/// <summary>
		/// Batch size per round for the normal queue, used only by ProcessBothQueue.
		/// </summary>
		private int m_ReadNormalCount = 1;
		/// <summary>
		/// The number of messages read by the thread
		/// 
		/// </summary>
		public int ReadNormalCount
		{
			get{ return m_ReadNormalCount; }
			set
			{
				if (value > 0)
					m_ReadNormalCount = value;
			}
		}

		private int m_CallBackTime = 1;
		/// <summary>
		/// The call back time; only positive values are accepted.
		/// </summary>
		public int CallBackTime
		{
			get { return m_CallBackTime;	}
			set
			{
				if (value > 0)
					m_CallBackTime = value;
			}
		}

        private bool m_IsDisposed = false;

        /// <summary>
        /// Setting this to true makes Dispose skip FreeAutoQueue.
        /// </summary>
        public bool IsDisposed
        {
            get { return m_IsDisposed; }
            set { m_IsDisposed = value; }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // The flag makes repeated Dispose calls release resources only once.
            if (!this.m_IsDisposed)
            {
                m_IsDisposed = true;
                FreeAutoQueue();
            }
        }

        #endregion

        #endregion

        #region Global Variables

		private DataFlowEvent m_DataFlowEvent = null;

		private string	m_Name;

		/// <summary>
		/// Name of the queue. Should be unique string.
		/// </summary>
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
		#endregion


		/// <summary>
		/// Release both thread and queues. Should be called
		/// by subclass before releasing itself.
		/// </summary>
		public void FreeAutoQueue()
		{
			// Reset discards a pending signal; a worker already blocked in WaitOne stays blocked.
			if (m_ThreadUseCount == ThreadUseCount.One)
			{
				m_QueueAutoResetNormal.Reset();
			}
			else
			{
				m_QueueAutoResetNormal.Reset();
			
				m_QueueAutoResetPriority.Reset();
			}


			Clean();
			m_DataFlowEvent = null;


			// In layouts without a priority thread m_ThreadPriority is null, and that null is what
			// FreeThread receives.
			ThreadFactory.Instance.FreeThread(m_ThreadNormal);
			ThreadFactory.Instance.FreeThread(m_ThreadPriority);
		}


		/// <summary>
		/// This method determines the current number
		/// including both normal and priority queues.
		/// If only normal exists. this method returns it
		/// </summary>
		public int TotalCount
		{
			get
			{
				// The two counts are read one after the other, so while workers run the sum is
				// only a snapshot.
				return NormalQueueCount + PriorityQueueCount;
			}
		}



		/// <summary>
		/// Find out the current total number of the normal thread.
		/// </summary>
		public int NormalQueueCount
		{
			get
			{
				if (m_NormalQueue != null)
				{
						return m_NormalQueue.Count;
				}
				return 0;
			}
		}

		/// <summary>
		/// Find out the current total number of the priority thread.
		/// </summary>
		public int PriorityQueueCount
		{
			get
			{
				if (m_PriorityQueue != null)
				{
						return m_PriorityQueue.Count;
				}
				return 0;
			}
		}


        /// <summary>
        /// Honoured only with two queues; Build overrides it to One otherwise.
        /// </summary>
        public enum ThreadUseCount
        {
            One = 1,
            Two = 2
        }

        public enum QueueUseCount
        {
            One = 1,
            Two = 2
        }
        #region US.Common.AutoQueueOverride


		/// <summary>
		/// Construct the AutoQueue 
		/// </summary>
		/// <param name="name">URI of the queue.all named queues are not same unique queue.
		/// User should manage thier creation. It always a good way to create a static class
		/// to manage all the uniqueness of the URI.</param>
		/// <param name="eQueueUseCount">you select either one or two queues (Both for high-priority)</param>
		/// <param name="eThreadUseCount">you select either one or two threads (Both for high-priority)</param>

        public AutoQueue(string name, QueueUseCount eQueueUseCount, ThreadUseCount eThreadUseCount)
        {
            // Build creates the queues and threads but does not start them; StartThread must be
            // called before queued items are processed.
            Build(name, eQueueUseCount, eThreadUseCount);
            // Runs after Build because the counters are keyed by the Name set there.
            InitPerformanceCounter();
        }
		private void Build(string name, QueueUseCount eQueueUseCount, ThreadUseCount eThreadUseCount)
		{
			Name  = name;
			m_QueueUseCount = eQueueUseCount;
			// Example layouts: (One, Two) gives one queue served by ProcessNormalQueue. (Two, One)
			// gives one thread running ProcessBothQueue. (Two, Two) gives separate normal and
			// priority threads.
			if (m_QueueUseCount == QueueUseCount.One)
				m_ThreadUseCount = ThreadUseCount.One;
			else
				m_ThreadUseCount = eThreadUseCount;
            
            // Queues are created before threads so that a worker never finds its queue null.
            InitializeQueue();

            InitializeThread();
		}

		/// <summary>
		/// For each object/message invoked in
		/// AutoThread, this event is raised
		/// </summary>
		/// <param name="ePRIORITY"></param>
		/// <param name="obj"></param>
		/// <returns></returns>
		private bool RaiseEvent(PRIORITY ePRIORITY, object obj)
		{
			bool bwork = false;
			if (m_DataFlowEvent != null)
			{
				// With no subscriber the item is dropped; the callback's result is returned, but
				// the workers ignore it.
				bwork = m_DataFlowEvent(this, ePRIORITY, obj);
			}

			// Runs after each item, so the counter shows what is still queued.
			UpdateCount();

			return bwork;
		}

		
		/// <summary>
		/// Resouce thread for handling normal queue.
		/// </summary>
		private void ProcessNormalQueue()
		{
			int totalmsg = 0;
			int index = 0;
			object obj = null;

            SetNormalThreadID();

            while (true)
            {
                // An AutoResetEvent releases one WaitOne per Set. Checking the count first lets
                // items that arrived during the last pass be drained without waiting for another
                // signal.
                if (this.NormalQueueCount == 0)
                {
                    m_QueueAutoResetNormal.WaitOne();
                }

                index = 0;
                // The count is snapshotted to bound this pass; items added meanwhile are handled
                // on the next loop iteration.
                totalmsg = m_NormalQueue.Count;

                for (; index < totalmsg; index++)
                {
                    try
                    {
                        #region read normal values
                        lock (m_NormalQueue)
                        {
                            // The count is checked again under the lock because Clean may have
                            // emptied the queue since the snapshot; obj then stays null and
                            // nothing is raised.
                            if (m_NormalQueue.Count > 0)
                            {
                                obj = m_NormalQueue.Dequeue();
                            }
                        }

                        if (obj != null)
                        {
                            RaiseEvent(PRIORITY.NORMAL, obj);
                            // obj is cleared so that a later pass that dequeues nothing cannot
                            // raise the previous item again.
                            obj = null;
                        }
                        #endregion
                    }
                    catch (Exception e)
                    {
                        // A failing item is logged and the loop moves on to the next one; the
                        // worker loop never exits.
                        System.Console.WriteLine(OMSException.Format(e));
                    }
                }
            }
		}
		/// <summary>
		/// Resouce thread for handling priority queue.
		/// </summary>
		private void ProcessPriorityQueue()
		{
			int totalmsg = 0;
			int index = 0;
			object obj = null;
			SetPriorityThreadID();
			while (true)
			{
				// Follows the same pattern as ProcessNormalQueue, but waits on the priority event
				// and raises items as HIGH.
				if (this.PriorityQueueCount == 0)
				{
					m_QueueAutoResetPriority.WaitOne();
				}

				index = 0;
				totalmsg = m_PriorityQueue.Count;
				for (; index < totalmsg; index++)
				{
					try
					{
						#region read high prio values
						lock (m_PriorityQueue)
						{
							if (m_PriorityQueue.Count > 0)
							{
								obj = m_PriorityQueue.Dequeue();
							}
						}

						if (obj != null)
						{
							RaiseEvent(PRIORITY.HIGH, obj);
							obj = null;
						}
						#endregion
					}
					catch (Exception e)
					{
						System.Console.WriteLine(OMSException.Format(e));
					}

				}
			}
		}


		/// <summary>
		/// Resouce thread for handling both normal and priority queue.
		/// But still have one thread. Application may have two
		/// objects one for each purpose
		/// </summary>
		private void ProcessBothQueue()
		{
			int totalmsg = 0;
			int index = 0;
			object obj = null;

            SetNormalThreadID();

            while (true)
            {
                // In this layout Add signals the normal event for both priorities, so one wait
                // covers both queues.
                if (NormalQueueCount == 0 && PriorityQueueCount == 0)
                {
                    m_QueueAutoResetNormal.WaitOne();
                }

                index = 0;

                // Each round takes at most ReadPriorityCount priority items and then at most
                // ReadNormalCount normal items, so neither queue starves. Example with both counts
                // at 1, five HIGH and three NORMAL items: H N H N H N H H, after which the worker
                // waits.
                totalmsg = System.Math.Min(m_ReadPriorityCount, m_PriorityQueue.Count);
                for (; index < totalmsg; index++)
                {
                    try
                    {
                        #region read high prio values
                        lock (m_PriorityQueue)
                        {
                            if (m_PriorityQueue.Count > 0)
                            {
                                obj = m_PriorityQueue.Dequeue();
                            }
                        }

                        if (obj != null)
                        {
                            RaiseEvent(PRIORITY.HIGH, obj);
                            obj = null;
                        }
                        #endregion
                    }
                    catch (Exception e)
                    {
                        System.Console.WriteLine(OMSException.Format(e));
                    }
                }

                index = 0;

                totalmsg = System.Math.Min(m_ReadNormalCount, m_NormalQueue.Count);
                for (; index < totalmsg; index++)
                {
                    try
                    {
                        #region read normal values
                        lock (m_NormalQueue)
                        {
                            if (m_NormalQueue.Count > 0)
                            {
                                obj = m_NormalQueue.Dequeue();
                            }
                        }

                        if (obj != null)
                        {
                            RaiseEvent(PRIORITY.NORMAL, obj);
                            obj = null;
                        }
                        #endregion
                    }
                    catch (Exception e)
                    {
                        System.Console.WriteLine(OMSException.Format(e));
                    }
                }
            }
		}


		public bool Add(object	obj, PRIORITY	ePRIORITY)
		{
			#region Checks, validation and error handling
			// Null is rejected, since the workers treat a null obj as nothing dequeued.
			if (obj == null)
				return false;

			bool Success = false;
		#endregion

			try
			{
				#region Enqueue
				// HIGH goes to the normal queue when no priority queue exists; every other
				// priority goes to the normal queue.
				if (ePRIORITY == PRIORITY.HIGH && m_PriorityQueue != null)
				{
					lock (m_PriorityQueue)
					{
						m_PriorityQueue.Enqueue(obj);
						Success = true;
					}
				}
				else if (m_NormalQueue != null)
				{
					lock (m_NormalQueue)
					{
						m_NormalQueue.Enqueue(obj);
						Success = true;
					}
				}
				#endregion

				// The event chosen here must match what each worker waits on: the single thread
				// waits on the normal event, while two threads wait on separate events.
				if (m_ThreadUseCount == ThreadUseCount.One)
				{
					m_QueueAutoResetNormal.Set();
				}
				else
				{
					if (ePRIORITY == PRIORITY.HIGH)
					{
						m_QueueAutoResetPriority.Set();
					}
					else
					{
						m_QueueAutoResetNormal.Set();
					}
				}
			}
            catch (Exception e)
            {
                // Exceptions are logged, and Success is returned as it stood when the exception
                // was thrown.
                System.Console.WriteLine(OMSException.Format(e));
            }

			return Success;
		}



		private void InitializeNormalThread()
		{
			ThreadStart t1 = new ThreadStart(ProcessNormalQueue);
			// The null checks allow for ThreadFactory returning no thread.
			m_ThreadNormal = ThreadFactory.Instance.GetNewThread(t1, "AQN" + Name);

			if (m_ThreadNormal != null)
				m_ThreadNormal.Priority = System.Threading.ThreadPriority.Normal;
		}

		private void InitializeBothThread()
		{
			if (m_ThreadUseCount == ThreadUseCount.One)
			{
				ThreadStart t1 = new ThreadStart(ProcessBothQueue);
				m_ThreadNormal = ThreadFactory.Instance.GetNewThread(t1, "AQN" + Name);

				if (m_ThreadNormal != null)
					m_ThreadNormal.Priority = System.Threading.ThreadPriority.Normal;
				return;
			}
			else
			{
				ThreadStart t1 = new ThreadStart(ProcessNormalQueue);
				m_ThreadNormal = ThreadFactory.Instance.GetNewThread(t1, "AQN" + Name);

				if (m_ThreadNormal != null)
					m_ThreadNormal.Priority = System.Threading.ThreadPriority.Normal;

				ThreadStart t2 = new ThreadStart(ProcessPriorityQueue);
				m_ThreadPriority = ThreadFactory.Instance.GetNewThread(t2, "AQP" + Name);

				if (m_ThreadPriority != null)
					m_ThreadPriority.Priority = System.Threading.ThreadPriority.Highest;
			}
		}
        
		/// <summary>
		/// Initialize threads according to the use count
		/// </summary>
		private void InitializeThread()
		{
			#region Thread start
			if (m_QueueUseCount == QueueUseCount.One)
			{
				InitializeNormalThread();
			}
			else
			{
				InitializeBothThread();
			}
			#endregion
		}

        private void StartNormalThread()
        {
            // The IsAlive check keeps a second StartThread call from starting a running thread
            // again.
            if (!m_ThreadNormal.IsAlive)
            {
                m_ThreadNormal.Start();
            }
        }

        private void StartPriorityThread()
        {
            if (!m_ThreadPriority.IsAlive)
            {
                m_ThreadPriority.Start();
            }
        }

        public void StartThread()
        {
            if (m_ThreadUseCount == ThreadUseCount.One)
            {
                StartNormalThread();
            }
            else
            {
                // The priority thread is started before the normal one.
                StartPriorityThread();
                StartNormalThread();
            }
        }
		#region Factory
		/// <summary>
		/// Construct AutoQueue. Can be called anytime.
		/// </summary>
		/// <param name="name">Unique identifier of the 
		/// AutoQueue object.</param>
		/// <returns>New AutoQueue object itself.</returns>
		
		public static AutoQueue NewAutoQueue(string name, QueueUseCount eQueueUseCount, ThreadUseCount eThreadUseCount)
		{
			// Equivalent to calling the constructor directly.
			return new AutoQueue(name, eQueueUseCount, eThreadUseCount);
		}
		#endregion

		/// <summary>
		/// Write-only; it has no effect when the matching thread was not created.
		/// </summary>
		public System.Threading.ThreadPriority NormalQueueThreadPriority
		{
			set
			{
				if ( m_ThreadNormal != null)
					m_ThreadNormal.Priority = value;
			}
		}
		public System.Threading.ThreadPriority PriorityQueueThreadPriority
		{
			set
			{
				if ( m_ThreadPriority != null)
					m_ThreadPriority.Priority = value;
			}
		}
		#endregion
	}
}
