using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RENBEMEX.OMS.Common;
using Xunit;

namespace RENBEMEX.OMS.Common.Tests
{
	public class Fill
	{
		public string Id;

		public Fill(string id)
		{
			Id = id;
		}
	}

	public class DataServiceTests
	{
		static string Ids(object[] items)
		{
			return string.Join(",", ((Fill[])items).Select(f => f.Id));
		}

		[Fact]
		public void MessagesComeBackByTypeInComparerOrder()
		{
			DataService service = new DataService();
			service.AddMessageStore(typeof(Fill));
			IComparable t1 = 10, t2 = 20, t3 = 30;
			Assert.True(service.Add(new Fill("b"), t2));
			Assert.True(service.Add(new Fill("a"), t1));
			Assert.True(service.Add(new Fill("c"), t3));
			Assert.False(service.Add("no store for strings", t1));

			Assert.Equal("a,b,c", Ids(service.Get(typeof(Fill))));
			Assert.Equal("c", Ids(service.Get(typeof(Fill), t2)));
			Assert.Equal("b,c", Ids(service.Get(typeof(Fill), 15)));
			Assert.Equal("b,c", Ids(service.GetFrom(typeof(Fill), t2)));
			Assert.Equal("c", Ids(service.GetFrom(typeof(Fill), 25)));
			Assert.Equal("", Ids(service.GetFrom(typeof(Fill), 35)));
			IStoreList list = service.GetListFrom(typeof(Fill), t2);
			Assert.Equal("b,c", Ids(list.GetItemList()));
		}

		[Fact]
		public void KeysAreComparedByValueNotByReference()
		{
			DataService service = new DataService();
			service.AddMessageStore(typeof(Fill));
			foreach (int key in new[] { 1010, 1025, 1040, 1040, 1055 })
				service.Add(new Fill("f" + key), key);

			Assert.Equal("f1040,f1040,f1055", Ids(service.GetFrom(typeof(Fill), 1040)));
			Assert.Equal("f1040,f1040,f1055", Ids(service.GetListFrom(typeof(Fill), 1040).GetItemList()));
			Assert.Equal("f1055", Ids(service.Get(typeof(Fill), 1040)));
		}

		[Fact]
		public void AnUnknownTypeGivesAnEmptyTypedArray()
		{
			DataService service = new DataService();

			Assert.IsType<Fill[]>(service.Get(typeof(Fill)));
			Assert.Empty(service.Get(typeof(Fill), 1));
			Assert.IsType<Fill[]>(service.GetFrom(typeof(Fill), 1));
			Assert.Equal(0, service.GetListFrom(typeof(Fill), 1).Count());
		}
	}

	public class HashContainerTests
	{
		class FillContainer : HashContainer<string, Fill>
		{
		}

		[Fact]
		public void ContainerAddsUpdatesAndRemovesByDescriptor()
		{
			FillContainer container = new FillContainer();
			UniqueDescriptor<string> a = "A", b = "B";
			Fill a1 = new Fill("a1"), a2 = new Fill("a2"), b1 = new Fill("b1");

			Assert.True(container.Add(a, a1));
			Assert.False(container.Add(a, a2));
			Assert.False(container.Add(b, null));
			Assert.False(container.Update(b, b1));
			container.AddUpdate(b, b1);
			Assert.True(container.Update(a, a2));
			container.AddUpdate(b, a1);

			Assert.Same(a2, container.Get(a));
			Assert.Same(a1, container.Get(b));
			// a stored descriptor equals its raw key, so the store finds it by the key itself
			Assert.Same(a2, container.Hash["A"]);
			Assert.Equal(2, container.Get().Length);
			Assert.True(container.Remove(a));
			Assert.False(container.Remove(a));
			Assert.False(container.Contains(a));
			Assert.Equal("B", (string)b);
		}

		[Fact]
		public void TwoThreadsAddingTheSameNewKeysNeverCollide()
		{
			FillContainer container = new FillContainer();
			Barrier together = new Barrier(2);
			int failures = 0;
			Action addAll = () =>
			{
				for (int i = 0; i < 20000; i++)
				{
					together.SignalAndWait();
					try { container.AddUpdate("K" + i, new Fill("f" + i)); }
					catch (ArgumentException) { Interlocked.Increment(ref failures); }
				}
			};

			Task.WaitAll(Task.Run(addAll), Task.Run(addAll));
			Assert.Equal(0, failures);
			Assert.Equal(20000, container.Get().Length);
		}

		[Fact]
		public void ANewDescriptorOfTheSameKeyFindsTheEntry()
		{
			FillContainer container = new FillContainer();
			Fill c = new Fill("c"), c2 = new Fill("c2");

			Assert.True(container.Add("C-100", c));
			Assert.False(container.Add("C-100", c2));
			Assert.Same(c, container.Get("C-100"));
			Assert.True(container.Contains("C-100"));
			Assert.True(container.Update("C-100", c2));
			Assert.Same(c2, container.Get("C-100"));
			Assert.True(container.Remove("C-100"));
			Assert.Empty(container.Get());
		}
	}

	public class ThreadFactoryTests
	{
		[Fact]
		public void ThreadsAreNamedListedAndFreed()
		{
			ManualResetEvent release = new ManualResetEvent(false);
			Thread thread = ThreadFactory.Instance.GetNewThread(() => release.WaitOne(), "J6 worker");
			Assert.Null(ThreadFactory.Instance.GetNewThread(null, "J6 none"));
			Assert.StartsWith("J6 worker_", thread.Name);
			Assert.True(thread.IsBackground);
			thread.Start();

			Assert.Contains(ThreadFactory.Instance.GetThreadDetails(), d => d.Contains(": " + thread.Name + "_"));
			ThreadFactory.Instance.FreeThread(thread);
			Assert.True(thread.Join(5000));
			Assert.DoesNotContain(ThreadFactory.Instance.GetThreadDetails(), d => d.Contains(thread.Name));
		}

		[Fact]
		public void DetailsShowACombinedThreadState()
		{
			Thread thread = ThreadFactory.Instance.GetNewThread(() => { }, "J6 idle");

			Assert.Contains(ThreadFactory.Instance.GetThreadDetails(), d => d.EndsWith(": " + thread.Name + "_Background, Unstarted"));
			ThreadFactory.Instance.FreeThread(thread);
		}
	}

	public class LogTests
	{
		[Fact]
		public void TraceLogWritesItsFile()
		{
			string file = Path.Combine(TestFiles.NewFolder(), "logs", "trace.log");
			TraceLog log = new TraceLog();
			log.LogFileName = "  ";
			Assert.Equal("", log.LogFileName);
			log.LogFileName = file;
			log.WriteLog("plain");
			log.WriteTimeLog("timed");
			log.WriteLog(DateTime.Now, "dated");
			log.BufferLog("buffered");
			log.FlushLog();
			log.Dispose();
			log.WriteLog("after dispose");

			string[] lines = TestFiles.ReadShared(file).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			Assert.Equal("plain", lines[0]);
			Assert.Matches(@"^\d\d:\d\d:\d\d\.\d\d\d : timed$", lines[1]);
			Assert.Matches(@"^\d\d:\d\d:\d\d\.\d\d\d : dated$", lines[2]);
			Assert.Equal(new[] { "buffered" }, lines.Skip(3));
		}

		[Fact]
		public void TraceLogTakesABareFileName()
		{
			string previous = Environment.CurrentDirectory;
			Environment.CurrentDirectory = TestFiles.NewFolder();
			try
			{
				TraceLog log = new TraceLog();
				log.LogFileName = "trace.log";
				log.WriteLog("bare");
				log.Dispose();

				Assert.Equal("trace.log", log.LogFileName);
				Assert.Equal("bare", File.ReadAllText("trace.log").Trim());
			}
			finally
			{
				Environment.CurrentDirectory = previous;
			}
		}

		[Fact]
		public void LazyWriterLinesReachItsFile()
		{
			string file = Path.Combine(TestFiles.NewFolder(), "lazy.log");
			LazyWriter writer = new LazyWriter(file);
			for (int i = 0; i < 25; i++)
				writer.Write("line " + i);
			writer.Write(new LogHolder("last"));

			Assert.True(TestFiles.WaitFor(() => TestFiles.ReadShared(file).Contains("last"), 5000));
			string[] lines = TestFiles.ReadShared(file).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			Assert.Equal(new[] { "----------" }.Concat(Enumerable.Range(0, 25).Select(i => "line " + i)).Concat(new[] { "last" }), lines);
			Assert.Throws<Exception>(() => new LazyWriter(" "));
		}

		[Fact]
		public void ConsoleWritesAreRaisedAsDataOut()
		{
			TextWriter original = Console.Out;
			List<string> seen = new List<string>();
			EventHandler onData = (s, e) =>
			{
				ConsoleDataArgs args = (ConsoleDataArgs)e;
				lock (seen)
					seen.Add(args.Data + (args.NewLine ? "\\n" : ""));
			};
			try
			{
				ConsoleDataReceiver.Instance.DataOut += onData;
				Console.Write("order ");
				Console.WriteLine("filled");
				Assert.True(TestFiles.WaitFor(() => { lock (seen) return seen.Count == 2; }, 5000));
			}
			finally
			{
				ConsoleDataReceiver.Instance.DataOut -= onData;
				Console.SetOut(original);
			}
			Assert.Equal(new[] { "order ", "filled\\n" }, seen);
		}
	}

	public class NotificationTests
	{
		class Receiver : IUIChannel, IInspect
		{
			public readonly List<string> Seen = new List<string>();

			public void Send(UIChannelEventArgs e)
			{
				Seen.Add("ui " + e.DisplayString + " " + e.AppendTime + " " + e.MessageObject);
			}

			public void Process(InspectEventArgs e)
			{
				Seen.Add("inspect " + e.Uniqueness + " " + e.Inspection + " " + e.Description);
			}
		}

		[Fact]
		public void NotifyRaisesNotificationWithTimeAndMessage()
		{
			List<string> seen = new List<string>();
			NotificationEventHandler handler = (s, e) => seen.Add(e.Message);
			Notifier.Notification += handler;
			try
			{
				Notifier.Notify("engine up");
				Notifier.Notify_NoNewLine("console only");
			}
			finally
			{
				Notifier.Notification -= handler;
			}
			Assert.Matches(@"^\d\d:\d\d:\d\d\.\d\d\d engine up" + Environment.NewLine + "$", Assert.Single(seen));
		}

		[Fact]
		public void UIChannelAndInspectionPublishToTheirReceiver()
		{
			Receiver receiver = new Receiver();
			UIChannel.Send("dropped while no receiver");
			UIChannel.Instance.Publish = receiver;
			Inspection.Instance.Publish = receiver;
			try
			{
				UIChannel.Send("one");
				UIChannel.Send("two", false);
				UIChannel.Send(42, "three");
				Inspection.Track("InspectionQueue", INSPECTION.DISPLAY, "heartbeat");
				Inspection.Track("Orders", INSPECTION.START, "started");
			}
			finally
			{
				UIChannel.Instance.Publish = null;
				Inspection.Instance.Publish = null;
			}
			Assert.Equal(new[] { "ui one True ", "ui two False ", "ui three True 42", "inspect Orders START started" }, receiver.Seen);
		}

		[Fact]
		public void ExceptionMgrHandsErrorsToTheRegisteredHandler()
		{
			List<Exception> handled = new List<Exception>();
			ExceptionMgr.RegisterErrorHandler(e => { lock (handled) handled.Add(e); });
			InvalidOperationException error = new InvalidOperationException("bad order");

			ExceptionMgr.Publish(error);
			ExceptionMgr.Publish("Orders", error);
			ExceptionMgr.Publish("text only");

			lock (handled)
			{
				Assert.Same(error, handled[handled.Count - 3]);
				Assert.Same(error, handled[handled.Count - 2]);
				Assert.Equal("text only", handled[handled.Count - 1].Message);
			}
			string report = ExceptionMgr.GetExceptionMessage(new Exception("outer", error));
			Assert.Contains("Message : outer", report);
			Assert.Contains("Inner Exception " + Environment.NewLine + "bad order", report);
		}

		[Fact]
		public void FormatReportsTheExceptionAndItsInner()
		{
			string report = OMSException.Format(new OMSException("outer", new Exception("inner")));

			Assert.StartsWith("Error " + Environment.NewLine + "Time\t:", report);
			Assert.Contains("Class\t:NotificationTests" + Environment.NewLine, report);
			Assert.Contains("Method\t:FormatReportsTheExceptionAndItsInner" + Environment.NewLine, report);
			Assert.Contains("Message\t:outer" + Environment.NewLine, report);
			Assert.Contains("Inner Error" + Environment.NewLine + "Message\t:inner", report);
			Assert.Equal("", OMSException.Format(null));
		}
	}
}
