/*
 * Fills a string store with two orders, overwriting one, and prints its count and an entry. Each
 * stored order is then queued, sells at high priority, to an auto-queue whose handler logs it
 * through a lazy writer and counts it down. The example waits for the handler, prints the log back
 * and prints two numbers from a Stamping for today.
 */
using System;
using System.IO;
using System.Threading;
using RENBEMEX.OMS.Common;

// Uses the library as a caller would: a store, an auto-queue that logs through a lazy writer, order numbers.
class Example
{
	static void Main()
	{
		IStoreDict orders = StoreFactory.CreateHashStore("Orders", true, typeof(string));
		orders.Add("A1", "buy 100 @ 12.5");
		orders.Add("A2", "sell 40 @ 13.0");
		orders["A1"] = "buy 120 @ 12.5";
		Console.WriteLine("store: {0} items, A1 = {1}", orders.Count(), orders.Get("A1"));

		string logFile = Path.Combine(Path.GetTempPath(), "renbemex-example.log");
		// File.Delete does not throw when the file is absent, so a first run works.
		File.Delete(logFile);
		LazyWriter log = new LazyWriter(logFile);
		AutoQueue queue = AutoQueueHolder.Instance.Get("Example", AutoQueue.QueueUseCount.Two, AutoQueue.ThreadUseCount.Two);
		CountdownEvent handled = new CountdownEvent(orders.Count());
		queue.RegisterEvent += (sender, priority, item) =>
		{
			log.Write(priority + " " + item);
			handled.Signal();
			return true;
		};
		queue.StartThread();
		foreach (string order in (string[])orders.GetItemList())
			queue.Add(order, order.StartsWith("sell") ? PRIORITY.HIGH : PRIORITY.NORMAL);
		// Wait returns false after five seconds without throwing, so the log is still printed if
		// not every order was handled.
		handled.Wait(5000);
		Thread.Sleep(500);
		Console.WriteLine("log {0}:", logFile);
		// FileShare.ReadWrite lets this read open the log even while another handle may still have
		// it open for writing.
		using (FileStream stream = new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			Console.Write(new StreamReader(stream).ReadToEnd());

		Stamping stamping = new Stamping(DateTime.Today, 7);
		Console.WriteLine("order numbers: {0:F0} {1:F0}", stamping.GetCounter(), stamping.GetCounter());
	}
}
