using System;
using System.IO;
using RENBEMEX.OMS.Common;
using Xunit;

namespace RENBEMEX.OMS.Common.Tests
{
	public class RecordFileTests
	{
		static TradeRecord[] Records()
		{
			return new[]
			{
				new TradeRecord { Id = 1, Price = 12.5, Quantity = 100 },
				new TradeRecord { Id = 2, Price = 13.25, Quantity = -40 },
				new TradeRecord { Id = 3, Price = 0, Quantity = long.MaxValue },
			};
		}

		[Fact]
		public void EncryptedRecordsComeBackEqualInOrder()
		{
			string file = Path.Combine(TestFiles.NewFolder(), "sub", "trades.enc");
			EncryptedBinaryWriter writer = new EncryptedBinaryWriter(file);
			foreach (TradeRecord record in Records())
				writer.Write(record);
			writer.Close();

			EncryptedBinaryReader reader = new EncryptedBinaryReader(file, typeof(TradeRecord));
			object[] read = reader.Read();
			reader.Close();
			Assert.IsType<TradeRecord[]>(read);
			Assert.Equal(Array.ConvertAll(Records(), r => r.ToString()), Array.ConvertAll((TradeRecord[])read, r => r.ToString()));
		}

		[Fact]
		public void StructRecordsUnderABareFileNameComeBack()
		{
			string previous = Environment.CurrentDirectory;
			Environment.CurrentDirectory = TestFiles.NewFolder();
			try
			{
				QuoteRecord quote = new QuoteRecord { Id = 4, Price = 9.5 };
				IFileWriter plain = new BinaryFileWriter("quotes.bin");
				plain.Write(quote);
				plain.Close();
				EncryptedBinaryWriter encrypted = new EncryptedBinaryWriter("quotes.enc");
				encrypted.Write(quote);
				encrypted.Close();

				Assert.Equal(new object[] { quote }, ((IFileReader)new BinaryFileReader("quotes.bin", typeof(QuoteRecord))).Read());
				Assert.Equal(new object[] { quote }, new EncryptedBinaryReader("quotes.enc", typeof(QuoteRecord)).Read());
			}
			finally
			{
				Environment.CurrentDirectory = previous;
			}
		}
	}

	public class OrderNumberingTests
	{
		[Fact]
		public void OrderEvaluatorRefusesASystemIdOutOfRange()
		{
			Assert.Throws<OMSException>(() => Stamping.GetOrderEvaluator(DateTime.Today, 100));
			Assert.Throws<OMSException>(() => Stamping.GetOrderEvaluator(DateTime.Today, 0));
			Assert.Throws<OMSException>(() => Stamping2.GetOrderEvaluator(DateTime.Today, 1, 100));
			Assert.Throws<OMSException>(() => Stamping2.GetOrderEvaluator(DateTime.Today, 1, -1));
		}

		[Fact]
		public void ANumberFromAnEarlierDayGivesWayToTheDaysEvaluator()
		{
			DateTime date = new DateTime(2026, 12, 14, 10, 0, 0);

			Assert.Equal(420984500000000d, Stamping.GetOrderNumberAfterCompare(date, 42, 420984400000077d));
		}
	}

	public class StatisticsLoggerTests
	{
		[Fact]
		public void SampleRowsFollowTheHeaderInTheLog()
		{
			string file = Path.Combine(TestFiles.NewFolder(), "stats.log");
			AppStatisticsLogger logger = new AppStatisticsLogger(file, 100, null);
			logger.Start();
			try
			{
				Assert.True(TestFiles.WaitFor(() => TestFiles.ReadShared(file).Split('\n').Length >= 5, 10000));
			}
			finally
			{
				logger.Stop();
			}
			string[] lines = TestFiles.ReadShared(file).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
			Assert.Contains("Private Bytes, CPU Usage, No.Of Threads, NP Pool, % Time In GC, ", lines[1]);
			// one row a sample, five values each (Mono's process counters mostly read 0)
			Assert.Matches(@"^(-?[\d.E+]+, ){5}\r?$", lines[2]);
			Assert.Matches(@"^(-?[\d.E+]+, ){5}\r?$", lines[3]);
		}

		[Fact]
		public void HeaderSeparatesTheQueueNames()
		{
			string file = Path.Combine(TestFiles.NewFolder(), "stats.log");
			new AppStatisticsLogger(file, 100, new[] { "orders", "fills", "cancels" });

			Assert.True(TestFiles.WaitFor(() => TestFiles.ReadShared(file).Contains("cancels"), 5000));
			Assert.Contains("% Time In GC, orders,fills,cancels,", TestFiles.ReadShared(file));
		}
	}
}
