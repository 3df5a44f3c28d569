using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using RENBEMEX.OMS.Common;
using Xunit;

namespace RENBEMEX.OMS.Common.Tests
{
	public class PerformanceMonitorTests
	{
		static long MeminfoKb(params string[] fields)
		{
			return File.ReadAllLines("/proc/meminfo")
				.Select(line => line.Split(new[] { ' ', ':' }, StringSplitOptions.RemoveEmptyEntries))
				.Where(parts => fields.Contains(parts[0]))
				.Sum(parts => long.Parse(parts[1]));
		}

		[Fact]
		public void VirtualMemoryAgreesWithMeminfoInKilobytes()
		{
			PerformanceMonitor monitor = new PerformanceMonitor();
			double free = monitor.GetFreeVirtualMemory();
			double total = monitor.GetTotalVirtualMemorySize();

			Assert.Equal(MeminfoKb("MemTotal", "SwapTotal"), total);
			Assert.InRange(free, MeminfoKb("MemAvailable", "SwapFree") - 262144, MeminfoKb("MemAvailable", "SwapFree") + 262144);
			Assert.InRange(free, 1, total - 1);
			Assert.InRange(monitor.GetProcessorTime(), 0.0, 100.0 * Environment.ProcessorCount);
		}

		[Fact]
		public void EachCounterKeepsItsSamplesAcrossOtherReadings()
		{
			PerformanceMonitor monitor = new PerformanceMonitor();
			monitor.GetProcessorTime();
			monitor.GetAvailablePhysicalMemoryBytes();
			for (Stopwatch busy = Stopwatch.StartNew(); busy.ElapsedMilliseconds < 300; ) { }

			Assert.InRange(monitor.GetProcessorTime(), 0.001, 100.0 * Environment.ProcessorCount);
			// Mono's Process category knows no instance, so every value reads 0 here
			Assert.Equal("ProcessID =0|| PageFaults = 0||Working Set =0||Peak Working Set =0||Paged Pool= 0|| Non Paged Pool= 0||PageFileBytes =0||",
				monitor.GetProcessPerformanceCounterInformation("mono"));
		}
	}

	public class ProcessDumpTests
	{
		[Fact]
		public void DumpNamesThisProcessAndHoldsItsMemory()
		{
			string file = Path.Combine(TestFiles.NewFolder(), "process.dmp");
			string marker = "dump-marker-" + Guid.NewGuid().ToString("N");
			byte[] held = Encoding.ASCII.GetBytes(marker);

			OperationResult result = ExceptionMgr.GenerateDumpFile(file);

			Assert.True(result.Success);
			byte[] dump = File.ReadAllBytes(file);
			string text = Encoding.ASCII.GetString(dump);
			Assert.Contains("Pid:\t" + Process.GetCurrentProcess().Id + "\n", text);
			Assert.Contains(marker, text.Substring(text.IndexOf("== memory", StringComparison.Ordinal)));
			GC.KeepAlive(held);
		}

		[Fact]
		public void ADumpReplacesALargerFileAndCanBeTakenAgain()
		{
			string file = Path.Combine(TestFiles.NewFolder(), "process.dmp");
			using (FileStream old = File.Create(file))
				old.SetLength(1L << 32);

			Assert.True(ProcessDumpGenerator.GenerateDumpFile(file).Success);
			Assert.True(ProcessDumpGenerator.GenerateDumpFile(file).Success);
			Assert.InRange(new FileInfo(file).Length, 1, (1L << 32) - 1);
		}

		[Fact]
		public void ADumpThatCannotBeWrittenIsNoSuccess()
		{
			Assert.False(ProcessDumpGenerator.GenerateDumpFile("/dev/full").Success);
		}

		[Fact]
		public void DumpIntoAMissingFolderFailsWithTheException()
		{
			string file = Path.Combine(TestFiles.NewFolder(), "missing", "process.dmp");

			OperationResult result = ProcessDumpGenerator.GenerateDumpFile(file);

			Assert.False(result.Success);
			Assert.IsType<DirectoryNotFoundException>(result.Obj);
		}
	}
}
