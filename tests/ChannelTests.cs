/*
 * Drives MSMQChannel and ChannelGroup against queues named by NewQueuePath: tests send ASCII byte
 * payloads and read them back in one of three ways: directly, through a raw
 * System.Messaging.MessageQueue, or through a listening subscriber. Collector gathers what
 * listeners deliver, and the listening tests poll it under its lock with TestFiles.WaitFor until
 * the expected count arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using RENBEMEX.OMS.Common;
using Xunit;

namespace RENBEMEX.OMS.Common.Tests
{
	/// <summary>Message-queue channels on the MSMQ stand-in (queues under MSMQ_STANDIN_ROOT, set by tests/run).</summary>
	public class ChannelTests
	{
		/// <summary>
		/// A GUID per call keeps each test on its own queue, free of other tests' or earlier runs'
		/// messages.
		/// </summary>
		static string NewQueuePath()
		{
			return @".\private$\test_" + Guid.NewGuid().ToString("N");
		}

		/// <summary>
		/// Asserting Success first fails the test plainly before the byte[] cast could throw.
		/// </summary>
		static string Text(IOperationResult result)
		{
			Assert.True(result.Success);
			return Encoding.ASCII.GetString((byte[])result.Obj);
		}

		/// <summary>
		/// Received is locked here and in each wait condition, since Process may run on the
		/// listening thread while the test polls.
		/// </summary>
		class Collector : IChannelCallBack
		{
			public readonly List<string> Received = new List<string>();

			public void Process(IChannel sender, IOperationResult iResult)
			{
				lock (Received)
					Received.Add(Encoding.ASCII.GetString((byte[])iResult.Obj));
			}
		}

		[Fact]
		public void ChannelSendsPeeksReadsCountsPurgesAndDeletes()
		{
			MSMQChannel channel = new MSMQChannel(new MSMQChannelKey(NewQueuePath()), true);

			Assert.True(channel.Send(Encoding.ASCII.GetBytes("low"), PRIORITY.LOW).Success);
			Assert.True(channel.Send(Encoding.ASCII.GetBytes("normal")).Success);
			Assert.True(channel.Send(Encoding.ASCII.GetBytes("high"), PRIORITY.HIGH, "label").Success);
			Assert.True(channel.Send(Encoding.ASCII.GetBytes("high2"), PRIORITY.HIGH, "label", 42).Success);
			Assert.Equal(4, channel.Count);

			// The expected order is priority first, then send order within a priority: high,
			// high2, normal. Low stays behind, so Count is 1.
			Assert.Equal("high", Text(channel.Peek()));
			Assert.Equal("high", Text(channel.Read()));
			Assert.Equal("high2", Text(channel.Read()));
			Assert.Equal("normal", Text(channel.Read()));
			Assert.Equal(1, channel.Count);

			// A payload that is not byte[] must give a failed result; CREATE is expected to fail
			// on the queue still present, and after DELETE a second DELETE and a Send both fail.
			Assert.False(channel.Send("not bytes", PRIORITY.NORMAL).Success);
			Assert.True(channel.Execute(MSMQ_ACTION.PURGE));
			Assert.Equal(0, channel.Count);
			Assert.False(channel.Execute(MSMQ_ACTION.CREATE));
			Assert.True(channel.Execute(MSMQ_ACTION.DELETE));
			Assert.False(channel.Execute(MSMQ_ACTION.DELETE));
			Assert.False(channel.Send(Encoding.ASCII.GetBytes("gone")).Success);
		}

		[Fact]
		public void LabelAndAppSpecificSurviveTheTrip()
		{
			string path = NewQueuePath();
			MSMQChannel channel = new MSMQChannel(new MSMQChannelKey(path), true);
			channel.Send(Encoding.ASCII.GetBytes("x"), PRIORITY.LOW, "order 17", 42);

			// Reading with the raw MessageQueue checks that the label, AppSpecific and
			// PRIORITY.LOW land on the message itself.
			System.Messaging.Message message = new System.Messaging.MessageQueue(path).Receive();

			Assert.Equal("order 17", message.Label);
			Assert.Equal(42, message.AppSpecific);
			Assert.Equal(System.Messaging.MessagePriority.Low, message.Priority);
			channel.Execute(MSMQ_ACTION.DELETE);
		}

		[Fact]
		public void ListeningHandsEachMessageToTheSubscriber()
		{
			MSMQChannel channel = new MSMQChannel(new MSMQChannelKey(NewQueuePath()), true);
			Collector collector = new Collector();
			channel.ReceiveSubscriber = collector;
			Assert.True(channel.StartListening().Success);

			for (int i = 0; i < 5; i++)
				channel.Send(Encoding.ASCII.GetBytes("m" + i));

			Assert.True(TestFiles.WaitFor(() => { lock (collector.Received) return collector.Received.Count == 5; }, 5000));
			Assert.Equal(new[] { "m0", "m1", "m2", "m3", "m4" }, collector.Received);
			channel.Free();
		}

		[Fact]
		public void StopListeningLeavesMessagesInTheQueueUntilListeningAgain()
		{
			MSMQChannel channel = new MSMQChannel(new MSMQChannelKey(NewQueuePath()), true);
			Collector collector = new Collector();
			channel.ReceiveSubscriber = collector;
			Assert.True(channel.StartListening().Success);
			channel.Send(Encoding.ASCII.GetBytes("first"));
			Assert.True(TestFiles.WaitFor(() => { lock (collector.Received) return collector.Received.Count == 1; }, 5000));

			channel.StopListening();
			channel.Send(Encoding.ASCII.GetBytes("while stopped"));
			// The pause gives a listener that failed to stop time to take the message; Count 1
			// shows none did, and restarting must deliver it before the next.
			Thread.Sleep(500);
			Assert.Equal(1, channel.Count);
			Assert.True(channel.StartListening().Success);
			channel.Send(Encoding.ASCII.GetBytes("again"));

			Assert.True(TestFiles.WaitFor(() => { lock (collector.Received) return collector.Received.Count == 3; }, 5000));
			Assert.Equal(new[] { "first", "while stopped", "again" }, collector.Received);
			channel.Free();
		}

		[Fact]
		public void GroupAddsFindsSendsAndFreesChannels()
		{
			Collector collector = new Collector();
			ChannelGroup group = new ChannelGroup(collector);
			string path = NewQueuePath();

			IChannel channel = group.AddChannel(path);
			Assert.Null(group.AddChannel(42));
			Assert.Same(channel, group.FindChannel(channel.Key));
			Assert.True(group.Send(channel.Key, Encoding.ASCII.GetBytes("to key"), PRIORITY.HIGH).Success);
			// A fresh key for the same path is expected not to find the group's channel.
			Assert.False(group.Send(new MSMQChannelKey(path), Encoding.ASCII.GetBytes("unknown key")).Success);
			group.StartListening(channel.Key);

			Assert.True(TestFiles.WaitFor(() => { lock (collector.Received) return collector.Received.Count == 1; }, 5000));
			Assert.Equal("to key", collector.Received[0]);
			TheKey key = channel.Key;
			group.FreeChannel(key);
			Assert.Null(group.FindChannel(key));
		}

		[Fact]
		public void FormatNamePathReachesTheSameQueue()
		{
			string name = "test_" + Guid.NewGuid().ToString("N");
			MSMQChannel local = new MSMQChannel(new MSMQChannelKey(@".\private$\" + name), true);
			MSMQChannel direct = new MSMQChannel(new MSMQChannelKey(@"FormatName:DIRECT=TCP:127.0.0.1\private$\" + name));

			Assert.True(direct.Send(Encoding.ASCII.GetBytes("over tcp")).Success);

			Assert.Equal("over tcp", Text(local.Read()));
			local.Execute(MSMQ_ACTION.DELETE);
		}

		[Fact]
		public void TwoReadersNeverGetAMessageTwice()
		{
			string path = NewQueuePath();
			MSMQChannel sender = new MSMQChannel(new MSMQChannelKey(path), true);
			for (int i = 0; i < 200; i++)
				sender.Send(Encoding.ASCII.GetBytes("m" + i));

			// Each reader quits at the first stop it reads, so there is one per reader, sent at
			// LOW so that both sort after the 200 others.
			sender.Send(Encoding.ASCII.GetBytes("stop"), PRIORITY.LOW);
			sender.Send(Encoding.ASCII.GetBytes("stop"), PRIORITY.LOW);

			List<string> received = new List<string>();
			// As background threads, readers stuck in Read cannot keep the process running, and
			// the 20000 ms Join fails the test instead of hanging it.
			Thread[] readers = Enumerable.Range(0, 2).Select(r => new Thread(() =>
			{
				MSMQChannel reader = new MSMQChannel(new MSMQChannelKey(path));
				for (string text = Text(reader.Read()); text != "stop"; text = Text(reader.Read()))
					lock (received)
						received.Add(text);
			}) { IsBackground = true }).ToArray();
			foreach (Thread reader in readers)
				reader.Start();
			foreach (Thread reader in readers)
				Assert.True(reader.Join(20000));

			// 200 received and 200 distinct mean nothing was lost and nothing was read twice.
			Assert.Equal(200, received.Count);
			Assert.Equal(200, received.Distinct().Count());
			sender.Execute(MSMQ_ACTION.DELETE);
		}
	}
}
