#region Using directives

using System;
using System.Diagnostics;
using System.Management;

#endregion

namespace RENBEMEX.OMS.Common {
  /// <summary>
  /// The methods of this class will return the value of performance counter requested 
  /// </summary>
  public class PerformanceMonitor : IDisposable {

    /// <summary>
    /// One counter object is shared by every getter, and each call rewrites its category, counter
    /// and instance before reading it. Calls from two threads at once can therefore read each
    /// other's counter.
    /// </summary>
    private PerformanceCounter m_PerformanceCounter;

    /// <summary>
    /// The counter read for each category, counter and instance that the shared counter names, so
    /// a rate or percentage keeps its previous sample from one call to the next.
    /// </summary>
    private System.Collections.Hashtable m_Counters = new System.Collections.Hashtable();

    #region Constructors and Destructors

    public PerformanceMonitor() {
      // The counter is created with no category set; each getter configures it before the first
      // NextValue, so NextValue must not be called here.
      m_PerformanceCounter = new PerformanceCounter();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// this method will return the free virtual memory
    /// </summary>
    /// <returns>double</returns>
    public double GetFreeVirtualMemory() {
      //extra metric
      double dblFreeVirtualMemory = 0;

      //WMI query for the specified class
      ManagementObjectSearcher objManagementObjectSearcher = new ManagementObjectSearcher(new SelectQuery("select * from Win32_OperatingSystem"));

      // When the query returns several operating system objects, the value from the last one wins;
      // with none, the method returns 0.
      foreach (ManagementObject objManagementObject in objManagementObjectSearcher.Get()) {
        dblFreeVirtualMemory = Convert.ToDouble(objManagementObject["FreeVirtualMemory"]);
      }

      // The searcher is disposed only when the loop completes, so if the query throws, it is left
      // for the finalizer.
      objManagementObjectSearcher.Dispose();
      objManagementObjectSearcher = null;

      return dblFreeVirtualMemory;
    }


    /// <summary>
    /// this method will return the total virtual memory
    /// </summary>
    /// <returns>double</returns>
    public double GetTotalVirtualMemorySize() {
      ManagementObjectSearcher objManagementObjectSearcher = null;
      //extra metric
      double dblTotalVirtualMemorySize = 0;

      //WMI query for the specified class
      objManagementObjectSearcher = new ManagementObjectSearcher(new SelectQuery("select * from Win32_OperatingSystem"));

      // The result comes from the same query as free virtual memory, so the two values are
      // comparable. With no rows, the result is 0.
      foreach (ManagementObject objManagementObject in objManagementObjectSearcher.Get()) {
        dblTotalVirtualMemorySize = Convert.ToDouble(objManagementObject["TotalVirtualMemorySize"]);
      }

      objManagementObjectSearcher.Dispose();
      objManagementObjectSearcher = null;

      return dblTotalVirtualMemorySize;
    }


    /// <summary>
    /// this method will return the bytes transferred during I/O opertaions not including data and opertions (Example control operations)  
    /// </summary>
    /// <param name="instanceName">Instance name of the process i.e usually ProcessName</param>
    /// <returns>double</returns>
    public double GetIOOtherBytesOperationPerSec(string instanceName) {
      // The category object is only used for the instance check. A process name that is not
      // running makes the method return 0 instead of throwing from NextValue.
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Process");

      //if Counter exists for an instance
      if (performanceCounterCategory.InstanceExists(instanceName)) {
        // All three properties are set on each call because the shared counter may still hold
        // another category from the last getter.
        m_PerformanceCounter.CategoryName = "Process";
        m_PerformanceCounter.CounterName = "IO Other Bytes/sec";
        m_PerformanceCounter.InstanceName = instanceName;

        // For rate counters, the first reading usually returns 0, because a rate needs two
        // samples; later calls of the same getter compare against the previous one.
        return NextValue();
      }
      return 0;

    }



    /// <summary>
    /// This method will return available physical memory available on this Machine
    /// </summary>
    /// <returns>double</returns>
    public double GetAvailablePhysicalMemoryBytes() {
      //Memory PerformanceCounterCategory object
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Memory");

      // This counter reports kilobytes even though the method name says bytes; for example, 2048
      // here means 2 MB.
      m_PerformanceCounter.CategoryName = "Memory";
      m_PerformanceCounter.CounterName = "Available KBytes";
      // The Memory category has a single instance, so the instance name is cleared, which undoes
      // any process name left by an earlier call.
      m_PerformanceCounter.InstanceName = string.Empty;

      return NextValue();
    }

    /// <summary>
    /// this method will tell the rate at which data bytes are being transferred during I/O operations
    /// </summary>
    /// <param name="instanceName">Instance name of the process i.e usually ProcessName</param>
    /// <returns>double</returns>
    public double GetIODataBytesOperationPerSec(string instanceName) {
      // This method follows the same check-then-configure pattern as the other Process getters and
      // returns 0 for an unknown instance.
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Process");


      //if Counter exists for an instance
      if (performanceCounterCategory.InstanceExists(instanceName)) {
        m_PerformanceCounter.CategoryName = "Process";
        m_PerformanceCounter.CounterName = "IO Data Bytes/sec";
        m_PerformanceCounter.InstanceName = instanceName;

        return NextValue();
      }
      return 0;
    }

    /// <summary>
    /// this method will return the write operations per sec for the process   
    /// </summary>
    /// <param name="instanceName">Instance name of the process i.e usually ProcessName</param>
    /// <returns>double</returns>
    public double GetIOWriteBytesOperationsPerSec(string instanceName) {
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Process");


      //if Counter exists for an instance
      if (performanceCounterCategory.InstanceExists(instanceName)) {
        m_PerformanceCounter.CategoryName = "Process";
        m_PerformanceCounter.CounterName = "IO Write Bytes/sec";
        m_PerformanceCounter.InstanceName = instanceName;

        return NextValue();
      }
      return 0;

    }


    /// <summary>
    /// this method will return the  number of I/O reads generated by a process
    /// </summary>
    /// <param name="instanceName">Instance name of the process i.e usually ProcessName</param>
    /// <returns>double</returns>
    public double GetIOReadBytesOperationsPerSec(string instanceName) {
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Process");


      //if Counter exists for an instance
      if (performanceCounterCategory.InstanceExists(instanceName)) {
        m_PerformanceCounter.CategoryName = "Process";
        m_PerformanceCounter.CounterName = "IO Read Bytes/sec";
        m_PerformanceCounter.InstanceName = instanceName;

        return NextValue();
      }
      return 0;

    }



    /// <summary>
    /// this method will return the  rate of other I/O operations
    /// </summary>
    /// <param name="instanceName">Instance name of the process i.e usually ProcessName</param>
    /// <returns>double</returns>
    public double GetIOOtherOperationsPerSec(string instanceName) {
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Process");

      //if Counter exists for an instance
      if (performanceCounterCategory.InstanceExists(instanceName)) {
        m_PerformanceCounter.CategoryName = "Process";
        m_PerformanceCounter.CounterName = "IO Other Operations/sec";
        m_PerformanceCounter.InstanceName = instanceName;

        return NextValue();
      }
      return 0;

    }

    /// <summary>
    /// this method will return the  rate at which the process is issuing write I/O operations
    /// </summary>
    /// <param name="instanceName">Instance name of the process i.e usually ProcessName</param>
    /// <returns>double</returns>
    public double GetIOWriteOperationsPerSec(string instanceName) {
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Process");

      //if Counter exists for an instance
      if (performanceCounterCategory.InstanceExists(instanceName)) {
        m_PerformanceCounter.CategoryName = "Process";
        m_PerformanceCounter.CounterName = "IO Write Operations/sec";
        m_PerformanceCounter.InstanceName = instanceName;

        return NextValue();
      }
      return 0;

    }


    /// <summary>
    /// this method will return the  rate at which the process is issuing read I/O operations
    /// </summary>
    /// <param name="instanceName">Instance name of the process i.e usually ProcessName</param>
    /// <returns>double</returns>
    public double GetIOReadOperationsPerSec(string instanceName) {
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Process");

      //if Counter exists for an instance
      if (performanceCounterCategory.InstanceExists(instanceName)) {
        m_PerformanceCounter.CategoryName = "Process";
        m_PerformanceCounter.CounterName = "IO Read Operations/sec";
        m_PerformanceCounter.InstanceName = instanceName;

        return NextValue();
      }
      return 0;
    }


    /// <summary>
    /// This method will return the particular process handle count
    /// </summary>
    /// <param name="instanceName">Instance name of the process i.e usually ProcessName</param>
    /// <returns>double</returns>
    public double GetHandleCount(string instanceName) {
      // Handle count is a snapshot rather than a rate, so it is meaningful even on the first read.
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Process");

      //if Counter exists for an instance
      if (performanceCounterCategory.InstanceExists(instanceName)) {
        m_PerformanceCounter.CategoryName = "Process";
        m_PerformanceCounter.CounterName = "Handle Count";
        m_PerformanceCounter.InstanceName = instanceName;

        return NextValue();
      }
      return 0;
    }


    /// <summary>
    /// This method will return the total thread count
    /// </summary>
    /// <returns>double</returns>
    public double GetHandleCount() {
      //performance counter get
      return GetTotalThreadCount();
    }




    /// <summary>
    /// This method will give the process pool nonpaged bytes
    /// </summary>
    /// <param name="instanceName">Instance name of the process i.e usually ProcessName</param>
    /// <returns>double</returns>
    public double GetPoolNonPagedBytes(string instanceName) {
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Process");

      //if Counter exists for an instance
      if (performanceCounterCategory.InstanceExists(instanceName)) {
        m_PerformanceCounter.CategoryName = "Process";
        m_PerformanceCounter.CounterName = "Pool Nonpaged Bytes";
        m_PerformanceCounter.InstanceName = instanceName;

        return NextValue();
      }
      return 0;
    }


    /// <summary>
    /// This method will return the process pool paged bytes
    /// </summary>
    /// <param name="instanceName">Instance name of the process i.e usually ProcessName</param>
    /// <returns>double</returns>
    public double GetPoolPagedBytes(string instanceName) {
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Process");

      //if Counter exists for an instance
      if (performanceCounterCategory.InstanceExists(instanceName)) {
        m_PerformanceCounter.CategoryName = "Process";
        m_PerformanceCounter.CounterName = "Pool Paged Bytes";
        m_PerformanceCounter.InstanceName = instanceName;

        return NextValue();
      }
      return 0;

    }


    /// <summary>
    /// This method wiill return the elapsed time for the process
    /// </summary>
    /// <param name="instanceName">Instance name of the process i.e usually ProcessName</param>
    /// <returns>double</returns>
    public double GetElapsedTime(string instanceName) {
      // Elapsed Time is a special counter type; NextValue performs the conversion to seconds, so
      // the raw value is not used.
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Process");

      //if Counter exists for an instance
      if (performanceCounterCategory.InstanceExists(instanceName)) {
        m_PerformanceCounter.CategoryName = "Process";
        m_PerformanceCounter.CounterName = "Elapsed Time";
        m_PerformanceCounter.InstanceName = instanceName;

        return NextValue();
      }
      return 0;
    }


    /// <summary>
    /// This method will return the current base priority of this process
    /// </summary>
    /// <param name="instanceName">Instance name of the process i.e usually ProcessName</param>
    /// <returns>double</returns>
    public double GetPriorityBase(string instanceName) {
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Process");

      //if Counter exists for an instance
      if (performanceCounterCategory.InstanceExists(instanceName)) {
        m_PerformanceCounter.CategoryName = "Process";
        m_PerformanceCounter.CounterName = "Priority Base";
        m_PerformanceCounter.InstanceName = instanceName;

        return NextValue();
      }
      return 0;
    }


    /// <summary>
    /// This method will return the current no of threads of the process
    /// </summary>
    /// <param name="instanceName">Instance name of the process i.e usually ProcessName</param>
    /// <returns>double</returns>
    public double GetThreadCount(string instanceName) {
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Process");

      //if Counter exists for an instance
      if (performanceCounterCategory.InstanceExists(instanceName)) {
        m_PerformanceCounter.CategoryName = "Process";
        m_PerformanceCounter.CounterName = "Thread Count";
        m_PerformanceCounter.InstanceName = instanceName;

        return NextValue();
      }
      return 0;
    }


    /// <summary>
    /// this method wil return the Total number of threads
    /// </summary>
    /// <returns>double</returns>
    public double GetThreadCount() {
      //Performance counter
      return GetTotalThreadCount();
    }


    /// <summary>
    /// This method will return the current number of bytes allocated for this procees
    /// </summary>
    /// <param name="instanceName">Instance name of the process i.e usually ProcessName</param>
    /// <returns>double</returns>
    public double GetPrivateBytes(string instanceName) {
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Process");

      //if Counter exists for an instance
      if (performanceCounterCategory.InstanceExists(instanceName)) {
        m_PerformanceCounter.CategoryName = "Process";
        m_PerformanceCounter.CounterName = "Private Bytes";
        m_PerformanceCounter.InstanceName = instanceName;

        return NextValue();
      }

      return 0;
    }

    /// <summary>
    /// this method will return the current number of bytes paging file for this process
    /// </summary>
    /// <param name="instanceName">Instance name of the process i.e usually ProcessName</param>
    /// <returns>double</returns>
    public double GetPageFileBytes(string instanceName) {
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Process");

      //if Counter exists for an instance
      if (performanceCounterCategory.InstanceExists(instanceName)) {
        m_PerformanceCounter.CategoryName = "Process";
        m_PerformanceCounter.CounterName = "Page File Bytes";
        m_PerformanceCounter.InstanceName = instanceName;

        return NextValue();
      }

      return 0;
    }


    /// <summary>
    /// This method will return the maximum number of bytes used in the paging file 
    /// </summary>
    /// <param name="instanceName">Instance name of the process i.e usually ProcessName</param>
    /// <returns>double</returns>
    public double GetPageFileBytesPeak(string instanceName) {

      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Process");

      //if Counter exists for an instance
      if (performanceCounterCategory.InstanceExists(instanceName)) {
        m_PerformanceCounter.CategoryName = "Process";
        m_PerformanceCounter.CounterName = "Page File Bytes Peak";
        m_PerformanceCounter.InstanceName = instanceName;

        return NextValue();
      }
      return 0;
    }

    /// <summary>
    /// this method will return the process id of the intanceName
    /// </summary>
    /// <param name="instanceName">Instance name of the process i.e usually ProcessName</param>
    /// <returns>double</returns>
    public double GetProcessID(string instanceName) {
      // The process id is returned as a double. When several processes share a name, only the
      // instance named exactly is read, for example "name#1" for the second one.
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Process");

      //if Counter exists for an instance
      if (performanceCounterCategory.InstanceExists(instanceName)) {
        m_PerformanceCounter.CategoryName = "Process";
        m_PerformanceCounter.CounterName = "ID Process";
        m_PerformanceCounter.InstanceName = instanceName;

        return NextValue();
      }
      return 0;

    }

    /// <summary>
    /// this method will return the privileged processor time for system
    /// </summary>
    /// <returns>double</returns>
    public double GetPrivilegedTime() {
      //Processor PerformanceCounterCategory object
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Processor");

      m_PerformanceCounter.CategoryName = "Processor";
      m_PerformanceCounter.CounterName = "% Privileged Time";
      // "_Total" is the aggregate instance over all processors. Percentage counters like this need
      // two samples, so the first call usually returns 0.
      m_PerformanceCounter.InstanceName = "_Total";

      //perf monitor
      return NextValue();
    }


    /// <summary>
    /// this method will return the user processor time for system
    /// </summary>
    /// <returns>double</returns>
    public double GetUserTime() {
      //Processor PerformanceCounterCategory object
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Processor");

      m_PerformanceCounter.CategoryName = "Processor";
      m_PerformanceCounter.CounterName = "% User Time";
      m_PerformanceCounter.InstanceName = "_Total";

      //perf monitor
      return NextValue();

    }

    /// <summary>
    /// this method will return the user processor time for the instance
    /// </summary>
    /// <param name="instanceName">Instance name of the process i.e usually ProcessName</param>
    /// <returns>double</returns>
    public double GetUserTime(string instanceName) {
      //Process PerformanceCounterCategory object
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Process");

      //if Counter exists for an instance
      if (performanceCounterCategory.InstanceExists(instanceName)) {
        m_PerformanceCounter.CategoryName = "Process";
        m_PerformanceCounter.CounterName = "% User Time";
        m_PerformanceCounter.InstanceName = instanceName;

        //perf monitor
        return NextValue();
      }
      return 0;

    }


    /// <summary>
    /// This method will retun the processor time for whole System
    /// </summary>
    /// <returns>double</returns> 
    public double GetProcessorTime() {
      //Processor PerformanceCounterCategory object
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Processor");

      m_PerformanceCounter.CategoryName = "Processor";
      m_PerformanceCounter.CounterName = "% Processor Time";
      m_PerformanceCounter.InstanceName = "_Total";

      //perf monitor
      return NextValue();

    }



    /// <summary>
    /// This method will return the processor time for the process instance present
    /// </summary>
    /// <param name="instanceName">Instance name of the process i.e usually ProcessName</param>
    /// <returns>double</returns>
    public double GetProcessorTime(string instanceName) {


      //Process PerformanceCounterCategory object
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Process");

      // For a multi-core machine, the process value can exceed 100 because it sums over
      // processors.
      //if Counter exists for an instance
      if (performanceCounterCategory.InstanceExists(instanceName)) {
        m_PerformanceCounter.CategoryName = "Process";
        m_PerformanceCounter.CounterName = "% Processor Time";
        m_PerformanceCounter.InstanceName = instanceName;

        //perf monitor
        return NextValue();
      }
      return 0;

    }


    /// <summary>
    /// This method will return the working set of the process
    /// </summary>
    /// <param name="instanceName">Instance name of the process i.e usually ProcessName</param>
    /// <returns>double</returns>
    public double GetWorkingSet(string instanceName) {
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Process");

      //if Counter exists for an instance
      if (performanceCounterCategory.InstanceExists(instanceName)) {
        m_PerformanceCounter.CategoryName = "Process";
        m_PerformanceCounter.CounterName = "Working Set";
        m_PerformanceCounter.InstanceName = instanceName;

        return NextValue();
      }
      return 0;

    }



    /// <summary>
    /// This method will return the peak working set of the process
    /// </summary>
    /// <param name="instanceName">Instance name of the process i.e usually ProcessName</param>
    /// <returns>double</returns>
    public double GetWorkingSetPeak(string instanceName) {
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Process");

      //if Counter exists for an instance
      if (performanceCounterCategory.InstanceExists(instanceName)) {
        m_PerformanceCounter.CategoryName = "Process";
        m_PerformanceCounter.CounterName = "Working Set Peak";
        m_PerformanceCounter.InstanceName = instanceName;

        return NextValue();
      }
      return 0;
    }


    /// <summary>
    /// This method will return the number of times this page is being faulted per second
    /// </summary>
    /// <param name="instanceName">Instance name of the process i.e usually ProcessName</param>
    /// <returns>double</returns>
    public double GetPageFaults(string instanceName) {
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Process");

      //if Counter exists for an instance
      if (performanceCounterCategory.InstanceExists(instanceName)) {
        m_PerformanceCounter.CategoryName = "Process";
        m_PerformanceCounter.CounterName = "Page Faults/sec";
        m_PerformanceCounter.InstanceName = instanceName;

        return NextValue();
      }
      return 0;
    }

    /// <summary>
    /// this method will return the Total number of threads
    /// </summary>
    /// <returns>double</returns>
    public double GetTotalThreadCount() {
      //PerformanceCounterCategory("Objects")
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Objects");


      // The Objects category has a single instance, so the instance name is cleared.
      m_PerformanceCounter.CategoryName = "Objects";
      m_PerformanceCounter.CounterName = "Threads";
      m_PerformanceCounter.InstanceName = string.Empty;

      return NextValue();

    }

    /// <summary>
    /// This method will return the total current number of processes
    /// </summary>
    /// <returns>double</returns>
    public double GetTotalProcessCount() {

      //PerformanceCounterCategory("Objects")
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("Objects");


      m_PerformanceCounter.CategoryName = "Objects";
      m_PerformanceCounter.CounterName = "Processes";
      m_PerformanceCounter.InstanceName = string.Empty;

      return NextValue();
    }


    /// <summary>
    /// this method will return the string that will have information about the process counters regardinf Processor
    /// thread and memory
    /// </summary>
    /// <param name="m_ProcessName">Name of the process</param>
    /// <returns>string</returns>
    public string GetHostPerformanceCounterInformation(string m_ProcessName) {
      double handleCounter = GetHandleCount(m_ProcessName);

      double threadCounter = GetThreadCount(m_ProcessName);

      double totalThreadCounter = GetTotalThreadCount();

      // This reading is taken but is not included in the returned string.
      double memoryCounter = GetAvailablePhysicalMemoryBytes();

      // Fields are separated by "||" and each is written as name=value. The "ProcessCount" field
      // carries the total thread count.
      string hostPerformanceCounterInformation = "HandleCount=" + Convert.ToString(handleCounter) + "||" +
                                                 "ThreadCount = " + Convert.ToString(threadCounter) + "||" +
                                                 "ProcessCount=" + Convert.ToString(totalThreadCounter) + "|| ";

      return hostPerformanceCounterInformation;

    }


    /// <summary>
    /// this method will return the string that will have information about the 
    /// business counters (orders etc.)
    /// </summary>
    /// <param name="m_ProcessName">Name of the process</param>
    /// <returns>string</returns> 
    public string GetBusinessPerformanceCountersInfo(string m_ProcessName) {

      // The order count is a constant, not a counter reading.
      string businessPerformanceCountersInformation = "OrderCount= " + 100 + "||";

      return businessPerformanceCountersInformation;
    }


    /// <summary>
    /// this method will return the string that will have information about the process
    /// </summary>
    /// <param name="m_ProcessName">Name of the process</param>
    /// <returns>string</returns>
    public string GetProcessPerformanceCounterInformation(string m_ProcessName) {
      double pid = GetProcessID(m_ProcessName);
      double pageFaults = GetPageFaults(m_ProcessName);
      double workingSet = GetWorkingSet(m_ProcessName);
      double peakWorkingSet = GetWorkingSetPeak(m_ProcessName);
      double pagedPool = GetPoolPagedBytes(m_ProcessName);
      double nonPagedPool = GetPoolNonPagedBytes(m_ProcessName);
      double pageFileSize = GetPageFileBytes(m_ProcessName);

      double threadCounter = GetThreadCount(m_ProcessName); 

      // The thread count read above is not output.
      string processPerformanceCounterInformation = "ProcessID =" +Convert.ToString(pid) + "|| PageFaults = "+
                                                    Convert.ToString(pageFaults) + "||" +
                                                    "Working Set =" + Convert.ToString(workingSet) +
                                                    "||Peak Working Set =" + Convert.ToString(peakWorkingSet) +
                                                    "||Paged Pool= " + Convert.ToString(pagedPool) +
                                                    "|| Non Paged Pool= " + Convert.ToString(nonPagedPool) +
                                                    "||PageFileBytes =" + Convert.ToString(pageFileSize) + "||";

    
     

      return processPerformanceCounterInformation;
    }



    /// <summary>
    /// This method gives the % time in GC in milliseconds since the last GC for the last machine
    /// </summary>
    /// <param name="instanceName">Instance name of the process i.e usually ProcessName</param>
    /// <returns>float</returns> 
    public float GetPercentageTimeInGC(string instanceName) {
      // Instance names in the CLR category usually drop the ".exe" suffix, so the name passed must
      // match that form for this method to return anything but 0.
      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory(".NET CLR Memory");

      if (performanceCounterCategory.InstanceExists(instanceName)) {
        m_PerformanceCounter.CategoryName = ".NET CLR Memory";
        m_PerformanceCounter.CounterName = "% Time in GC";
        m_PerformanceCounter.InstanceName = instanceName;

        return NextValue();
      }
      return 0;
    }

    /// <summary>
    /// This method gives the number of messages in the MSMQ queue
    /// </summary>
    /// <param name="instanceName">Queue name of the MSMQ</param>
    /// <returns>float</returns> 
    public float GetMessageCount(string instanceName) {

      PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory("MSMQ Queue");


      // The queue instance must be named exactly as the MSMQ counter lists it, otherwise the
      // result is 0.
      if (performanceCounterCategory.InstanceExists(instanceName)) {
        m_PerformanceCounter.CategoryName = "MSMQ Queue";
        m_PerformanceCounter.CounterName = "Messages in Queue";
        m_PerformanceCounter.InstanceName = instanceName;

        return NextValue();
      }
      return 0;
    }


    #endregion

    #region Private functions

    /// <summary>
    /// Reads the counter that the shared counter now names, opening it on its first use.
    /// </summary>
    private float NextValue() {
      string key = m_PerformanceCounter.CategoryName + "\\" + m_PerformanceCounter.CounterName + "\\" + m_PerformanceCounter.InstanceName;
      PerformanceCounter counter = (PerformanceCounter)m_Counters[key];
      if (counter == null) {
        counter = new PerformanceCounter(m_PerformanceCounter.CategoryName, m_PerformanceCounter.CounterName, m_PerformanceCounter.InstanceName);
        m_Counters[key] = counter;
      }
      return counter.NextValue();
    }

    /// <summary>
    /// This method reads one process through WMI and picks a single property by counter name. An
    /// unknown name, or a process id that matches no row, gives 0.
    /// </summary>
    private double GetApplicationCounterValue(int ProcessID, string CounterName) {

      //WMI query for the specified class
      ManagementObjectSearcher objManagementObjectSearcher = new ManagementObjectSearcher(new SelectQuery("select * from Win32_Process where ProcessID='" + ProcessID + "'"));

      double pageFaults = 0;
      double handleCount = 0;
      double threadCount = 0;
      double pageFileUsage = 0;
      double peakPageFileUsage = 0;
      double workingSetSize = 0;
      double peakWorkingSetSize = 0;
      double quotaPagedPoolUsage = 0;
      double quotaPeakPagedPoolUsage = 0;
      double quotaNonPagedPoolUsage = 0;
      double quotaPeakNonPagedPoolUsage = 0;
      double privatePageCount = 0;

      //loop to retieve the performance counter values
      foreach (ManagementObject objManagementObject in objManagementObjectSearcher.Get()) {

        pageFaults = Convert.ToDouble(objManagementObject["PageFaults"]);

        handleCount = Convert.ToDouble(objManagementObject["HandleCount"]);

        threadCount = Convert.ToDouble(objManagementObject["ThreadCount"]);

        pageFileUsage = Convert.ToDouble(objManagementObject["PageFileUsage"]);

        peakPageFileUsage = Convert.ToDouble(objManagementObject["PeakPageFileUsage"]);

        workingSetSize = Convert.ToDouble(objManagementObject["WorkingSetSize"]);

        peakWorkingSetSize = Convert.ToDouble(objManagementObject["PeakWorkingSetSize"]);

        quotaPagedPoolUsage = Convert.ToDouble(objManagementObject["QuotaPagedPoolUsage"]);

        quotaPeakPagedPoolUsage = Convert.ToDouble(objManagementObject["QuotaPeakPagedPoolUsage"]);

        quotaNonPagedPoolUsage = Convert.ToDouble(objManagementObject["QuotaNonPagedPoolUsage"]);

        quotaPeakNonPagedPoolUsage = Convert.ToDouble(objManagementObject["QuotaPeakNonPagedPoolUsage"]);

        privatePageCount = Convert.ToDouble(objManagementObject["PrivatePageCount"]);

      }

      objManagementObjectSearcher.Dispose();
      objManagementObjectSearcher = null;

      // These case labels are matched exactly, including case and spacing, and they differ from
      // the Process counter names; "Pool Non Paged Bytes" is one example.
      switch (CounterName) {
        case "Page Faults/sec":
          return pageFaults;

        case "Handle Count":
          return handleCount;

        case "Thread Count":
          return threadCount;

        case "Page File Usage":
          return pageFileUsage;

        case "Peak Page File Usage":
          return peakPageFileUsage;

        case "Working Set":
          return workingSetSize;

        case "Working Set Peak":
          return peakWorkingSetSize;

        case "Pool Paged Bytes":
          return quotaPagedPoolUsage;

        case "Pool Paged Bytes Peak":
          return quotaPeakPagedPoolUsage;

        case "Pool Non Paged Bytes":
          return quotaNonPagedPoolUsage;

        case "Pool Non Paged Bytes Peak":
          return quotaPeakNonPagedPoolUsage;

        case "Private Bytes":
          return privatePageCount;

        default:
          return 0;
      }//switch
    }

    #endregion

    #region Pablic Functions

    /// <summary>
    /// This method will release the wrappers encapsultates and nested wrappers too
    /// </summary>
    public void Dispose() {

      // The null check and reset make repeated Dispose calls harmless. The finalizer routes here
      // as well.
      if (m_PerformanceCounter != null) {
        m_PerformanceCounter.Close();
        m_PerformanceCounter.Dispose();
        m_PerformanceCounter = null;
      }
      foreach (PerformanceCounter counter in m_Counters.Values) {
        counter.Dispose();
      }
      m_Counters.Clear();

    }

    /// <summary>
    /// destructor that will be called from Garbage collector
    /// </summary>
    ~PerformanceMonitor() {

      //call a finalizer method
      Dispose();
    }

    #endregion

    #region Delegate Modified



    /// <summary>
    /// delegate for property invoker 
    /// </summary>
    private delegate Double DelInvokeMethodWOP();//WO-without, P-parameter



    /// <summary>
    /// delegate for property invoker 
    /// </summary>
    /// <param name="instanceName">Instance name of the process i.e usually ProcessName</param>
    private delegate Double DelInvokeMethodWP(string instanceName);//WP=with parameter


    /// <summary>
    /// This methodwill help the client to dynamically invoke the method with other as string there would be no compiletime break
    /// </summary>
    /// <param name="MethodName">Method name</param>
    /// <param name="Param">Given parameter is either empty or string like "Process"</param>
    /// <returns>double</returns>
    public double InvokeMethod(string MethodName, string Param) {

      // An empty Param selects the parameterless overload, and a null Param throws here.
      // MethodName must name a public instance method on this class whose signature matches
      // exactly and that returns double; the float getters do not bind, so CreateDelegate throws
      // for them.
      if (Param.Length == 0) {
        DelInvokeMethodWOP ObjDelInvokeMethodWOP;
        ObjDelInvokeMethodWOP = (DelInvokeMethodWOP)Delegate.CreateDelegate(typeof(DelInvokeMethodWOP), this, MethodName);
        return (double)ObjDelInvokeMethodWOP.DynamicInvoke(new object[] { });
      } else {
        DelInvokeMethodWP ObjDelInvokeMethodWP;
        ObjDelInvokeMethodWP = (DelInvokeMethodWP)Delegate.CreateDelegate(typeof(DelInvokeMethodWP), this, MethodName);
        return (double)ObjDelInvokeMethodWP.DynamicInvoke(new object[] { Param });
      }
    }

    #endregion



  }

}
