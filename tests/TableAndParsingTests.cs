/*
 * Checks the parsers and formatters for delimited name and value text, command-line tokens and
 * database settings, enum display names, DataTable columns and rows built from attributed
 * properties, descriptor ordering and caching, a multi-condition flag, price factors loaded from a
 * table, writable performance counters, array differences and two lock types. The small attributed
 * classes exist only to drive the column and descriptor tests. Price factors and the performance
 * counter switch are static, and each is set by the test that reads it.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RENBEMEX.OMS.Common;
using Xunit;

namespace RENBEMEX.OMS.Common.Tests
{
	/// <summary>
	/// Underscored upper-case names let the display-text conversion be checked both ways.
	/// </summary>
	public enum OrderEvent { NEW_ORDER, PARTIAL_FILL }

	public class ParsingTests
	{
		[Fact]
		public void NameValuePairsParseAndFormat()
		{
			NameValuePairs pairs = new NameValuePairs('=', ';');
			// The empty segment is skipped, "B=2=3" keeps only 2 as B's value, and A=4 overwrites
			// A=1 in place; finding B by "b" shows keys match without regard to case.
			pairs.Parse("A=1;;B=2=3;A=4");
			Assert.Equal("4", pairs["A"]);
			Assert.Equal("2", pairs["b"]);
			Assert.Equal("A=4;B=2;", pairs.ToString());

			NameValuePairs stopped = new NameValuePairs('=', ';');
			// Parsing stops at the first segment without '=', so C=3 after B is never read; the
			// array overload likewise stops at the empty element before D=4.
			stopped.Parse("A=1;B;C=3");
			Assert.Equal("A=1;", stopped.ToString());
			stopped.Parse(new[] { "C=3", "", "D=4" });
			Assert.Equal("A=1;C=3;", stopped.ToString());
		}

		[Fact]
		public void CommandLineArgsParseAndFormat()
		{
			CommandLineArgs args = new CommandLineArgs();
			// Tokens are key~value pairs split on spaces; formatting writes them back in this
			// order, each followed by a space.
			args.Parse("ID~7 PSCId~3 RP~.\\private$\\in SP~.\\private$\\out DBServer~db1 Database~oms User~sa Password~pw PSCFlag~1");
			Assert.Equal(7, args.AppId);
			Assert.Equal(3, args.PSCId);
			Assert.Equal(".\\private$\\out", args.SendPath);
			Assert.Equal("pw", args.Password);
			Assert.Equal(1, args.PSCFlag);
			Assert.Equal("ID~7 PSCId~3 RP~.\\private$\\in SP~.\\private$\\out DBServer~db1 Database~oms User~sa Password~pw PSCFlag~1 ", args.ToString());

			CommandLineArgs fromArray = new CommandLineArgs();
			// Unset fields keep their defaults, 0 and null, and the test expects formatting to
			// throw NullReferenceException in that state.
			fromArray.Parse(new[] { "ID~9", "User~u" });
			Assert.Equal(9, fromArray.AppId);
			Assert.Equal(0, fromArray.PSCId);
			Assert.Null(fromArray.Database);
			Assert.Throws<NullReferenceException>(() => fromArray.ToString());
		}

		[Fact]
		public void DBInfoParsesAndFormats()
		{
			// Fields are '|'-separated NAME=value pairs; the unknown OTHER pair is dropped,
			// ToUIString masks the password, a missing PASS leaves Password null, and a pair
			// without '=' throws IndexOutOfRangeException.
			DBInfo info = DBInfo.Parse("SERVER=db1|DB=oms|USER=sa|PASS=abc|OTHER=x");
			Assert.Equal("db1", info.ServerName);
			Assert.Equal("oms", info.Database);
			Assert.Equal("SERVER=db1|DB=oms|USER=sa|PASS=abc", info.ToString());
			Assert.Equal("SERVER=db1|DB=oms|USER=sa|PASS=***", info.ToUIString());
			Assert.Equal(info.ToString(), DBInfo.Parse(new DBInfo("db1", "oms", "sa", "abc").ToString()).ToString());
			Assert.Null(DBInfo.Parse("SERVER=db1").Password);
			Assert.Throws<IndexOutOfRangeException>(() => DBInfo.Parse("SERVER"));
		}

		[Fact]
		public void EnumNamesBecomeDisplayTextAndBack()
		{
			// Underscores become spaces and each word keeps only its first letter upper-case;
			// Parse turns display text back into the underscored name as a string.
			Assert.Equal("New Order", EnumToStringConvertor.GetString(OrderEvent.NEW_ORDER));
			Assert.Equal("Partial Fill", EnumToStringConvertor.GetString(OrderEvent.PARTIAL_FILL));
			Assert.Equal("PARTIAL_FILL", EnumToStringConvertor.Parse("Partial Fill"));
		}
	}

	/// <summary>
	/// Position orders the columns, the name argument renames Quantity to Qty, the true flag drops
	/// Internal, IsNested adds Leg's columns, and Placed, with no attribute, still gets a column,
	/// placed last.
	/// </summary>
	public class TableOrder
	{
		[PropertyUsage(Position = 2)]
		public string Symbol { get; set; }
		[PropertyUsage("Qty", Position = 1)]
		public int Quantity { get; set; }
		[PropertyUsage(true)]
		public string Internal { get; set; }
		[PropertyUsage(IsNested = true)]
		public TableLeg Leg { get; set; }
		public DateTime Placed { get; set; }
	}

	public class TableLeg
	{
		/// <summary>
		/// This flag pair makes the Price column's mapping Hidden.
		/// </summary>
		[PropertyUsage(false, true)]
		public double Price { get; set; }
	}

	public class QuoteSide
	{
		[PropertyUsage]
		public double Bid { get; set; }
		[PropertyUsage]
		public double Ask { get; set; }
	}

	/// <summary>
	/// With no positions, the nested side's Bid and Ask come first and Symbol follows, in
	/// declaration order.
	/// </summary>
	public class Quote
	{
		[PropertyUsage(IsNested = true)]
		public QuoteSide Side { get; set; }
		[PropertyUsage]
		public string Symbol { get; set; }
	}

	/// <summary>
	/// Internal is left out despite Position 0; the rest sort by Position, giving Quantity, Price,
	/// Symbol.
	/// </summary>
	public class DescribedOrder
	{
		[PropertyUsage(Position = 3)]
		public string Symbol { get; set; }
		[PropertyUsage(Position = 1)]
		public int Quantity { get; set; }
		[PropertyUsage(true, Position = 0)]
		public string Internal { get; set; }
		[PropertyUsage(Position = 2)]
		public double Price { get; set; }
	}

	public class DataTableTests
	{
		[Fact]
		public void ColumnsComeFromAttributesAndRowsFromObjects()
		{
			DataTable table = new DataTable();
			DataTableManupilator.InitializeDataColumns(table, typeof(TableOrder));

			Assert.Equal(new[] { "Qty", "Symbol", "Price", "Placed" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
			Assert.Equal(MappingType.Hidden, table.Columns["Price"].ColumnMapping);
			Assert.Equal(typeof(int), table.Columns["Qty"].DataType);

			DateTime placed = new DateTime(2026, 12, 14);
			foreach (var order in new[] { new TableOrder { Symbol = "RENB", Quantity = 10, Leg = new TableLeg { Price = 12.5 }, Placed = placed },
				new TableOrder { Symbol = "OMS", Quantity = 10, Leg = new TableLeg { Price = 3 }, Placed = placed } })
			{
				DataRow row = table.NewRow();
				DataTableManupilator.FillDataRow(order, row, typeof(TableOrder));
				DataTableManupilator.AddRow(row, table);
			}

			// A row matches only when every given pair equals its cell.
			DataRow found = DataTableManupilator.FetchDataRow(table, new[] { new NameValuePair("Qty", 10), new NameValuePair("Symbol", "OMS") });
			Assert.Equal(3.0, found["Price"]);
			Assert.Equal(placed, found["Placed"]);
			// Both rows have Qty 10, and the first row added is the one returned.
			Assert.Equal("RENB", DataTableManupilator.FetchDataRow(table, new NameValuePair("Qty", 10))["Symbol"]);
			// A long 10 finds nothing in the int column, so cells are compared with their types,
			// not as numbers.
			Assert.Null(DataTableManupilator.FetchDataRow(table, new NameValuePair("Qty", 10L)));
			DataTableManupilator.RemoveRow(found, table);
			Assert.Equal(1, table.Rows.Count);
		}

		[Fact]
		public void ANullNestedMemberLeavesOnlyItsColumnEmpty()
		{
			DataTable table = new DataTable();
			DataTableManupilator.InitializeDataColumns(table, typeof(TableOrder));
			DataRow row = table.NewRow();

			// Leg is null, so only the Price column stays DBNull while the other columns are still
			// filled.
			DataTableManupilator.FillDataRow(new TableOrder { Symbol = "RENB", Placed = new DateTime(2026, 12, 14) }, row, typeof(TableOrder));

			Assert.Equal(DBNull.Value, row["Price"]);
			Assert.Equal(new DateTime(2026, 12, 14), row["Placed"]);
		}

		[Fact]
		public void MembersAfterANestedOneKeepTheirOrder()
		{
			DataTable table = new DataTable();
			DataTableManupilator.InitializeDataColumns(table, typeof(Quote));

			Assert.Equal(new[] { "Bid", "Ask", "Symbol" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
		}

		[Fact]
		public void DescriptorsAreSortedByPositionWithoutIgnoredOnes()
		{
			PropertyDescriptorCollection descriptors = PropertyDescriptorStore.GetPropertyDescriptor(typeof(DescribedOrder));

			Assert.Equal(new[] { "Quantity", "Price", "Symbol" }, descriptors.Cast<PropertyDescriptor>().Select(d => d.Name));
			// A second call returns the same collection, so descriptors are kept per type.
			Assert.Same(descriptors, PropertyDescriptorStore.GetPropertyDescriptor(typeof(DescribedOrder)));
		}

		[Fact]
		public void MultiBooleanIsAllTrueOnlyWhenEveryConditionIs()
		{
			// Two conditions: SetItemName names one and returns its index, and Set accepts either
			// that index or the name; IsAllTrue holds only after both are set.
			MultiBoolean conditions = new MultiBoolean(2);
			int priced = conditions.SetItemName("priced");
			conditions.Set(priced, true);
			Assert.False(conditions.IsAllTrue);
			conditions.Set("priced", true);
			conditions.Set(1, true);
			Assert.True(conditions.IsAllTrue);
		}
	}

	public class PriceFactorTests
	{
		[Fact]
		public void FactorsComeFromTheTable()
		{
			DataTable table = new DataTable();
			foreach (string column in new[] { "nPriceNum", "nPriceDen", "nAVMBuyMargin", "nAVMSellMargin", "nRegularLot", "nToken", "nMarketSegmentId", "nPriceBdAttribute" })
				table.Columns.Add(column);
			// Each row gives a factor for its market segment and token; token 555 appears under
			// segments 8 and 16 with different factors, so lookups need both. The zero-denominator
			// row and the non-numeric row both yield 0.
			table.Rows.Add(3, 2, 4, 2, 100, 555, 8, 10);
			table.Rows.Add(1, 0, 1, 1, 100, 556, 8, 10);
			table.Rows.Add("x", 1, 1, 1, 100, 557, 8, 10);
			table.Rows.Add(1, 1, 1, 1, 50, 555, 16, 1);

			PriceFactor.InitPriceFactor(table);

			Assert.Equal(30.0, PriceFactor.GetPriceFactor(8, 555));
			Assert.Equal(50.0, PriceFactor.GetPriceFactor(16, 555));
			Assert.Equal(0.0, PriceFactor.GetPriceFactor(8, 556));
			Assert.Equal(0.0, PriceFactor.GetPriceFactor(8, 557));
		}
	}

	public class AppPerformanceTests
	{
		// Mono does not implement PerformanceCounterCategory.ReadCategory, so GetAppCounters and
		// GetCounters are not tested here.
		[Fact]
		public void CountersAreUpdatedIncrementedAndReadBack()
		{
			// Enabled is a static switch over all instances, and the category name is made unique
			// so runs do not share counters.
			AppPerformance.Enabled = true;
			string category = "J21 " + Guid.NewGuid().ToString("N").Substring(0, 8);
			AppPerformance performance = new AppPerformance(category, new[] { "Orders", "Fills" });

			// Update with a value sets 40, Increment adds 1 and Update without a value adds 1
			// more, giving 42.
			performance.Update("Orders", "", 40);
			performance.Increment("Orders", "");
			performance.Update("Orders", "");
			performance.Update("Fills", 7);
			IAppPerformanceCounter orders = performance.GetAppPerformanceCounter("Orders", "");
			IAppPerformanceCounter fills = performance.GetAppPerformanceCounter("Fills", "");

			Assert.Equal(42, orders.DataValue);
			Assert.Equal(7, fills.DataValue);
			fills.DataValue = 9;
			Assert.Equal(9, performance.GetAppPerformanceCounter("Fills", "").DataValue);
			// a counter that opens but cannot be written (a system counter) is not handed on
			new AppPerformance("Processor", new string[0]).Update("% Processor Time", "_Total", 5);
			AppPerformance.Enabled = false;
			// With the switch off, Update leaves the counter unchanged.
			performance.Update("Orders", "", 1);
			Assert.Equal(42, orders.DataValue);
			Assert.Equal(category, performance.Category);
		}
	}

	public class DiffAndLockTests
	{
		[Fact]
		public void ArrayDifferencesListRemovedThenAdded()
		{
			// Items only in the first array are listed as removals, in their order, before items
			// only in the second as additions; the same elements in another order give no
			// differences.
			ArrayDiffItem[] diff = new ArrayComparer().CompareArray(new[] { "a", "b", "c" }, new[] { "b", "d" });

			Assert.Equal(new[] { "Remove a", "Remove c", "Add d" }, diff.Select(d => d.ToString()));
			Assert.Empty(new ArrayComparer().CompareArray(new[] { 1, 2 }, new[] { 2, 1 }));
		}

		[Fact]
		public void LocksExcludeOtherThreads()
		{
			CustomLock customLock = new CustomLock();
			int inside = 0, most = 0;
			// Four workers each take the lock 50 times, alternating Lock and WriteLock; a peak of
			// 1 inside means the two modes also exclude each other.
			Parallel.For(0, 4, i =>
			{
				for (int n = 0; n < 50; n++)
					using (n % 2 == 0 ? customLock.Lock() : customLock.WriteLock())
					{
						most = Math.Max(most, Interlocked.Increment(ref inside));
						Thread.SpinWait(100);
						Interlocked.Decrement(ref inside);
					}
			});
			Assert.Equal(1, most);

			CustomRWLock rwLock = new CustomRWLock();
			rwLock.AcquireReaderLock();
			Assert.True(rwLock.IsReaderLockHeld);
			bool writerGotIn = true;
			// While this thread holds a read lock, the writer's 100 ms attempt ends in
			// ApplicationException.
			Thread writer = new Thread(() =>
			{
				try { rwLock.AcquireWriterLock(100); rwLock.ReleaseWriterLock(); }
				catch (ApplicationException) { writerGotIn = false; }
			});
			writer.Start();
			writer.Join();
			Assert.False(writerGotIn);
			rwLock.ReleaseReaderLock();
			// Once the reader is released the writer gets in, and ReleaseLock releases the writer
			// lock.
			rwLock.AcquireWriterLock(TimeSpan.FromSeconds(1));
			Assert.True(rwLock.IsWriterLockHeld);
			rwLock.ReleaseLock();
			Assert.False(rwLock.IsWriterLockHeld);
		}
	}
}
