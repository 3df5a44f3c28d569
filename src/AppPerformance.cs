/*
 * Creates and caches writable Windows performance counters for one category per AppPerformance
 * instance, and reports their values as text. A constructor creates the category if it is absent
 * and registers the instance in one of two static stores by category type. Update and Increment
 * get a counter through GetPerformanceCounter, which caches it by counter and instance name, then
 * change it under the instance's lock. The static Enabled switch turns all updates off at once,
 * and GetCounters walks the stores and joins each instance's GetAppCounters output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
namespace RENBEMEX.OMS.Common
{
    /// <summary>
    /// Cache key pairing a counter name with an instance name; two keys are equal only when both
    /// strings match exactly, case included.
    /// </summary>
    class CounterKey
    {
        private string m_Counter;
        private string m_Instance;
        public string Counter
        {
            get { return m_Counter; }
        }
        public string Instance
        {
            get { return m_Instance; }
        }

        public CounterKey(string counter, string instance)
        {
            this.m_Counter = counter;
            this.m_Instance = instance;
        }

        public override int GetHashCode()
        {
            // Hashes the joined names, so ("ab","c") and ("a","bc") share a hash; Equals still
            // tells them apart by comparing each part separately.
            return (Counter + Instance).GetHashCode();
        }
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is CounterKey))
            {
                return false;
            }
            CounterKey other = (CounterKey)obj;
            // Calls Equals on this key's own strings, so Counter and Instance must be non-null for
            // a comparison to succeed.
            return (Counter.Equals(other.Counter) && Instance.Equals(other.Instance));
        }

    }

    /// <summary>
    /// Handle returned by GetAppPerformanceCounter that reads and writes one counter's raw value,
    /// using the owning AppPerformance's lock so its access is serialized with that instance's
    /// Update and Increment calls.
    /// </summary>
    public class AppPerformanceCounter : IAppPerformanceCounter
    {
        PerformanceCounter counter;
        object lockObject;
        public long DataValue
        {
            get
            {
                lock (lockObject)
                {
                    return counter.RawValue;
                }
            }
            set
            {
                lock (lockObject)
                {
                    // Write errors are swallowed, including the case where opening failed and the
                    // wrapped counter is null; the getter has no such catch.
                    try
                    {
                        counter.RawValue = value;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        internal AppPerformanceCounter(PerformanceCounter performanceCounter, object counterLockObject)
        {
            this.counter = performanceCounter;
            this.lockObject = counterLockObject;
        }
    }

    public class AppPerformance
    {
        /// <summary>
        /// Static switch shared by every instance; while false, all Update and Increment overloads
        /// return before touching a counter. The try/finally releases the reader or writer lock
        /// even if the access throws.
        /// </summary>
        public static bool Enabled
        {
            get
            {
                rwlEnabled.AcquireReaderLock();
                try
                {
                    return m_Enabled;
                }
                finally
                {
                    rwlEnabled.ReleaseReaderLock();
                }
            }
            set
            {
                rwlEnabled.AcquireWriterLock();
                try
                {
                    m_Enabled = value;
                }
                finally
                {
                    rwlEnabled.ReleaseWriterLock();
                }
            }
        }
        public string Category
        {
            get { return m_Category; }
        }
        private string m_Category = "";
        private PerformanceCategoryType m_CategoryType = PerformanceCategoryType.TECHNICAL;
        public PerformanceCategoryType CategoryType
        {
            get { return m_CategoryType; }
        }
        /// <summary>
        /// Static registries of instances by category type, filled by the constructors and walked
        /// by GetCounters to build the report.
        /// </summary>
        private static IStoreList PerformanceStore =
            StoreFactory.CreateListStore("PerformanceStore", true, typeof(RENBEMEX.OMS.Common.AppPerformance));
        private static IStoreList BusinessPerformanceStore =
           StoreFactory.CreateListStore("BusinessPerformanceStore", true, typeof(RENBEMEX.OMS.Common.AppPerformance));


        /// <summary>
        /// Per-instance lock guarding every counter write and increment, also shared with the
        /// AppPerformanceCounter handles this instance creates.
        /// </summary>
        private object lockObject = new object();
        /// <summary>
        /// Cache of opened counters keyed by CounterKey, filled lazily by GetPerformanceCounter.
        /// </summary>
        private IStoreDict CounterInformation =
            StoreFactory.CreateHybridDictStore("", true);
        static private CustomRWLock rwlEnabled = new CustomRWLock();
        private static bool m_Enabled = true;
        /// <summary>
        /// Always registers as TECHNICAL. When the category already exists the counters array is
        /// ignored, so names not already in it are not added. If creation throws, the message is
        /// printed and the instance is not registered, because the store Add sits in the same try.
        /// </summary>
        public AppPerformance(string category, string[] counters)
        {
            this.m_Category = category;
            this.m_CategoryType = PerformanceCategoryType.TECHNICAL;
            bool categoryExists = false;
            try
            {
                // Any failure of the existence check is treated as a missing category, so creation
                // is attempted.
                categoryExists = PerformanceCounterCategory.Exists(this.Category);
            }
            catch (Exception) { categoryExists = false; }
            try
            {
                if (!categoryExists)
                {
                    CounterCreationData[] counterCreationData = new CounterCreationData[counters.Length];
                    for (int i = 0; i < counters.Length; i++)
                    {
                        // Each name serves as both counter name and help text, as a 64-bit item
                        // count.
                        counterCreationData[i] = new CounterCreationData(counters[i], counters[i], PerformanceCounterType.NumberOfItems64);
                    }
                    CounterCreationDataCollection ccd = new CounterCreationDataCollection(counterCreationData);

                    PerformanceCounterCategory.Create(Category, Category, PerformanceCounterCategoryType.SingleInstance, ccd);
                }
                PerformanceStore.Add(this);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Same steps as the other constructor, but registers by categoryType: TECHNICAL goes to
        /// PerformanceStore and every other value to BusinessPerformanceStore.
        /// </summary>
        public AppPerformance(string category, PerformanceCategoryType categoryType, string[] counters)
        {
            this.m_Category = category;
            this.m_CategoryType = categoryType;
            bool categoryExists = false;
            try
            {
                categoryExists = PerformanceCounterCategory.Exists(this.Category);
            }
            catch (Exception) { categoryExists = false; }
            try
            {
                if (!categoryExists)
                {
                    CounterCreationData[] counterCreationData = new CounterCreationData[counters.Length];
                    for (int i = 0; i < counters.Length; i++)
                    {
                        counterCreationData[i] = new CounterCreationData(counters[i], counters[i], PerformanceCounterType.NumberOfItems64);
                    }
                    CounterCreationDataCollection ccd = new CounterCreationDataCollection(counterCreationData);

                    PerformanceCounterCategory.Create(Category, Category, PerformanceCounterCategoryType.SingleInstance, ccd);
                }
                if (CategoryType == PerformanceCategoryType.TECHNICAL)
                {
                    PerformanceStore.Add(this);
                }
                else
                {
                    BusinessPerformanceStore.Add(this);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Wraps the cached or newly opened counter with this instance's lock; the wrapped counter
        /// is null when opening failed.
        /// </summary>
        public IAppPerformanceCounter GetAppPerformanceCounter(string counter, string instance)
        {
            PerformanceCounter performanceCounter = GetPerformanceCounter(counter, instance);
            return new AppPerformanceCounter(performanceCounter, lockObject);
        }

        private PerformanceCounter GetPerformanceCounter(string counter, string instance)
        {
            CounterKey key = new CounterKey(counter, instance);
            // On a cache hit the open-and-reset block is skipped and the cached counter is
            // returned.
            PerformanceCounter performanceCounter = (PerformanceCounter)CounterInformation[key];
            try
            {
                if (performanceCounter == null)
                {
                    // A null instance makes Trim throw, which the outer catch turns into a null
                    // result.
                    if (instance.Trim().Length > 0)
                    {
                        try
                        {
                            performanceCounter = new PerformanceCounter(Category, counter, instance, false);
                        }
                        catch
                        {
                            try
                            {
                                // If the named instance cannot be opened, the counter is opened
                                // without an instance; the cache key still carries the instance
                                // name, so each such name gets its own entry for the same counter.
                                performanceCounter = new PerformanceCounter(Category, counter, false);
                            }
                            catch
                            {
                                // A failure of the fallback as well is rethrown to the outer
                                // catch.
                                throw;
                            }
                        }
                    }
                    else
                    {
                        performanceCounter = new PerformanceCounter(Category, counter, false);
                    }
                    lock (lockObject)
                    {
                        // Writing 1 and then 0 leaves the counter at zero whenever it is opened on
                        // a cache miss.
                        performanceCounter.RawValue = 1;
                        performanceCounter.RawValue = 0;
                    }
                    // Cached only after a successful open and reset, so a failed attempt is
                    // retried on the next call.
                    CounterInformation[key] = performanceCounter;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // A counter opened here but not cached is closed again.
                if (performanceCounter != null)
                    performanceCounter.Dispose();
                // Callers treat null as a signal to skip the update.
                performanceCounter = null;
            }
            return performanceCounter;
        }

        /// <summary>
        /// Adds one to the counter, with the same effect as Increment.
        /// </summary>
        public void Update(string counter, string instance)
        {
            if (!AppPerformance.Enabled)
            {
                return;
            }
            PerformanceCounter performanceCounter = GetPerformanceCounter(counter, instance);
            if (performanceCounter == null)
            {
                return;
            }
            lock (lockObject)
            {
                performanceCounter.Increment();
            }
        }

        /// <summary>
        /// Sets the value of the counter opened with no instance, cached under an empty instance
        /// name.
        /// </summary>
        public void Update(string counter, long value)
        {
            if (!AppPerformance.Enabled)
            {
                return;
            }
            PerformanceCounter performanceCounter = GetPerformanceCounter(counter, "");
            if (performanceCounter == null)
            {
                return;
            }
            lock (lockObject)
            {
                performanceCounter.RawValue = value;
            }
        }

        public void Update(string counter, string instance, long value)
        {
            if (!AppPerformance.Enabled)
            {
                return;
            }
            PerformanceCounter performanceCounter = GetPerformanceCounter(counter, instance);
            if (performanceCounter == null)
            {
                return;
            }
            lock (lockObject)
            {
                performanceCounter.RawValue = value;
            }
        }

        /// <summary>
        /// Adds one under the instance lock, like Update(counter, instance).
        /// </summary>
        public void Increment(string counterName, string instanceName)
        {
            if (!AppPerformance.Enabled)
            {
                return;
            }
            PerformanceCounter pCounter =
                GetPerformanceCounter(counterName, instanceName);
            if (pCounter == null)
            {
                return;
            }
            lock (lockObject)
            {
                pCounter.Increment();
            }
        }

        /// <summary>
        /// Reads the whole category in one call and renders each counter and instance as
        /// Counter_Instance=Raw followed by '|'; for example counter Orders, instance A, raw value
        /// 5 gives Orders_A=5|. Ignores Enabled, and an exception from reading the category is not
        /// caught here.
        /// </summary>
        public string GetAppCounters()
        {
            string counterValues = "";

            PerformanceCounterCategory category = new PerformanceCounterCategory(this.Category);
            InstanceDataCollectionCollection collectionCollection = category.ReadCategory();
            InstanceDataCollection[] collectionArray = new InstanceDataCollection[collectionCollection.Values.Count];
            collectionCollection.Values.CopyTo(collectionArray, 0);
            for (int j = 0; j < collectionArray.Length; j++)
            {
                InstanceData[] dataArray = new InstanceData[collectionArray[j].Values.Count];
                collectionArray[j].Values.CopyTo(dataArray, 0);
                for (int k = 0; k < dataArray.Length; k++)
                {
                    counterValues = counterValues + collectionArray[j].CounterName + "_" + dataArray[k].InstanceName + "=" + dataArray[k].RawValue + "|";
                }

            }
            return counterValues;
        }
        /// <summary>
        /// Concatenates the reports of all technical instances, then all business ones.
        /// </summary>
        static public string GetCounters()
        {
            AppPerformance appPerformance;

            string counterValues = "";
            for (int i = 0; i < PerformanceStore.Count(); i++)
            {
                appPerformance = (AppPerformance)PerformanceStore[i];
                counterValues = counterValues + appPerformance.GetAppCounters();
            }
            for (int i = 0; i < BusinessPerformanceStore.Count(); i++)
            {
                appPerformance = (AppPerformance)BusinessPerformanceStore[i];
                counterValues = counterValues + appPerformance.GetAppCounters();
            }
            return counterValues;
        }
        static public string GetCounters(PerformanceCategoryType categoryType)
        {
            AppPerformance appPerformance;
            string counterValues = "";
            // Only TECHNICAL and BUSINESS select a store; any other value returns an empty string.
            if (categoryType == PerformanceCategoryType.TECHNICAL)
            {
                for (int i = 0; i < PerformanceStore.Count(); i++)
                {
                    appPerformance = (AppPerformance)PerformanceStore[i];
                    counterValues = counterValues + appPerformance.GetAppCounters();
                }
            }
            else
                if (categoryType == PerformanceCategoryType.BUSINESS)
                {
                    for (int i = 0; i < BusinessPerformanceStore.Count(); i++)
                    {
                        appPerformance = (AppPerformance)BusinessPerformanceStore[i];
                        counterValues = counterValues + appPerformance.GetAppCounters();
                    }
                }
            return counterValues;
        }

    }
}
