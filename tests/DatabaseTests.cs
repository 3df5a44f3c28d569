using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using RENBEMEX.OMS.Common;
using Xunit;

namespace RENBEMEX.OMS.Common.Tests
{
	/// <summary>DBAccessor on the SQL Server stand-in, which tests/run starts at SQL_TEST_SERVER (host,port); each test has a database of its own.</summary>
	public class DatabaseTests : IDisposable
	{
		/// <summary>
		/// xUnit creates a new instance for each test, so every test gets its own database, built
		/// in the constructor.
		/// </summary>
		private readonly string m_Database = "test_" + Guid.NewGuid().ToString("N");
		private readonly DBAccessor m_Accessor = new DBAccessor();

		public DatabaseTests()
		{
			Assert.True(m_Accessor.EstablishConnection(ConnectionString()));
			m_Accessor.ExecuteNonQuery("create table [Orders] ([Id] int primary key, [Symbol] varchar(20) not null, [Qty] int, [Price] decimal(10,2))", null);
			foreach (object[] order in new[] { new object[] { 1, "RENB", 10, 12.5m }, new object[] { 2, "OMS", 25, 3.25m }, new object[] { 3, "IOCP", 40, 7m } })
				m_Accessor.ExecuteNonQuery("insert into [Orders] ([Id], [Symbol], [Qty], [Price]) values (@Id, @Symbol, @Qty, @Price)", new[]
				{
					new SqlParameter("@Id", order[0]), new SqlParameter("@Symbol", order[1]), new SqlParameter("@Qty", order[2]), new SqlParameter("@Price", order[3])
				});
		}

		public void Dispose()
		{
			m_Accessor.CloseConnection();
		}

		private string ConnectionString()
		{
			return "server=" + Environment.GetEnvironmentVariable("SQL_TEST_SERVER") + ";uid=oms;pwd=oms;database=" + m_Database;
		}

		private string[] Symbols(string where, params SqlParameter[] parameters)
		{
			DataSet found = m_Accessor.ExecuteQuery("select [Symbol] from [Orders] " + where + " order by [Id]", parameters);
			return found.Tables[0].Rows.Cast<DataRow>().Select(r => (string)r["Symbol"]).ToArray();
		}

		[Fact]
		public void QueriesNonQueriesAndScalarsRunWithParameters()
		{
			Assert.Equal(new[] { "OMS", "IOCP" }, Symbols("where [Qty] >= @Qty", new SqlParameter("@Qty", 20)));
			Assert.Equal(2, m_Accessor.ExecuteScalarQuery("select count(*) from [Orders] where [Price] < @Price", new[] { new SqlParameter("@Price", 10m) }));
			Assert.Equal(12.5m, m_Accessor.ExecuteScalarQuery("select [Price] from [Orders] where [Symbol] = @Symbol", new[] { new SqlParameter("@Symbol", "RENB") }));
			// No row gives null, not DBNull.
			Assert.Null(m_Accessor.ExecuteScalarQuery("select [Price] from [Orders] where [Id] = 99", null));
			Assert.True(m_Accessor.ExecuteNonQuery("update [Orders] set [Qty] = [Qty] + @Add where [Id] = @Id", new[] { new SqlParameter("@Add", 5), new SqlParameter("@Id", 1) }));
			Assert.Equal(15, m_Accessor.ExecuteScalarQuery("select [Qty] from [Orders] where [Id] = 1", null));
			// A null entry among the parameters is refused with DBException before anything runs.
			Assert.Equal("DBExecuteProc : Invalid Parameter !", Assert.Throws<DBException>(() => m_Accessor.ExecuteQuery("select 1", new SqlParameter[] { null })).Message);
		}

		[Fact]
		public void ProceduresRunByNameAndThroughACommand()
		{
			m_Accessor.ExecuteNonQuery("CREATE PROCEDURE stp_OrdersFrom @Qty int AS SELECT [Symbol], [Qty] FROM [Orders] WHERE [Qty] >= @Qty ORDER BY [Id]", null);

			DataSet orders = m_Accessor.ExecuteProcedure("stp_OrdersFrom", new[] { new SqlParameter("@Qty", 25) });
			Assert.Equal(new[] { "OMS", "IOCP" }, orders.Tables[0].Rows.Cast<DataRow>().Select(r => (string)r["Symbol"]));

			using (SqlDataReader reader = m_Accessor.ExecuteReaderCommand("stp_OrdersFrom", new[] { new SqlParameter("@Qty", 40) }))
			{
				Assert.True(reader.Read());
				Assert.Equal("IOCP", reader.GetString(0));
				Assert.Equal(40, reader.GetInt32(1));
				Assert.False(reader.Read());
			}

			m_Accessor.ExecuteNonQuery("CREATE PROCEDURE stp_Rename @Id int, @Symbol varchar(20) AS BEGIN UPDATE [Orders] SET [Symbol] = @Symbol WHERE [Id] = @Id; END", null);
			SqlCommand rename = new SqlCommand("stp_Rename") { CommandType = CommandType.StoredProcedure };
			rename.Parameters.AddWithValue("@Id", 2);
			rename.Parameters.AddWithValue("@Symbol", "OMS2");
			m_Accessor.ExecuteProcedure(rename);
			Assert.Equal(new[] { "RENB", "OMS2", "IOCP" }, Symbols(""));

			// ExecuteProcedure by name lets SqlException through unwrapped; 2812 is SQL Server's
			// number for a stored procedure it cannot find. ExecuteReaderCommand wraps the same
			// failure in DBException (below).
			SqlException missing = Assert.Throws<SqlException>(() => m_Accessor.ExecuteProcedure("stp_Missing", null));
			Assert.Equal(2812, missing.Number);
		}

		[Fact]
		public void UpdateWritesAddedChangedAndDeletedRowsBack()
		{
			DataSet orders = m_Accessor.ExecuteQuery("select * from [Orders]", null);
			DataTable table = orders.Tables[0];
			table.Rows.Cast<DataRow>().Single(r => (int)r["Id"] == 1)["Qty"] = 11;
			table.Rows.Cast<DataRow>().Single(r => (int)r["Id"] == 2).Delete();
			table.Rows.Add(4, "NEW", 1, 0.5m);

			// Update writes back the changed, deleted and added rows even though the queried table
			// is not named Orders.
			Assert.True(m_Accessor.Update(orders, "Orders"));

			DataSet again = m_Accessor.ExecuteQuery("select [Id], [Symbol], [Qty], [Price] from [Orders] order by [Id]", null);
			Assert.Equal(new[] { "1 RENB 11 12.50", "3 IOCP 40 7.00", "4 NEW 1 0.50" },
				again.Tables[0].Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray.Select(v => string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", v)))));

			// After AcceptChanges only row 3's edit is pending, and that row is deleted
			// underneath, so the update touches no row and fails as a concurrency violation.
			table.AcceptChanges();
			table.Rows.Cast<DataRow>().Single(r => (int)r["Id"] == 3)["Qty"] = 1;
			m_Accessor.ExecuteNonQuery("delete from [Orders] where [Id] = 3", null);
			DBException conflict = Assert.Throws<DBException>(() => m_Accessor.Update(orders, "Orders"));
			Assert.Equal("Update Fail", conflict.Reason);
			Assert.Contains("Concurrency violation", m_Accessor.GetLastError);

			// a data set whose table bears the target table's name
			DataSet named = m_Accessor.ExecuteQuery("select * from [Orders]", null);
			named.Tables[0].TableName = "Orders";
			named.Tables[0].Rows.Add(5, "NAMED", 2, 1.5m);
			Assert.True(m_Accessor.Update(named, "Orders"));
			Assert.Equal(1, m_Accessor.ExecuteQuery("select * from [Orders] where [Symbol] = 'NAMED'", null).Tables[0].Rows.Count);
		}

		[Fact]
		public void BroadcastMessagesAreStoredThroughTheShippedSchema()
		{
			string schema = File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(DBAccessor).Assembly.Location), "Sql", "BroadcastMessages.sql"));
			// GO separates batches for SQL tools and is not T-SQL, so each batch between GO lines
			// runs on its own.
			foreach (string batch in Regex.Split(schema, @"^\s*GO\s*$", RegexOptions.Multiline).Where(b => b.Trim().Length > 0))
				Assert.True(m_Accessor.ExecuteNonQuery(batch, null));

			Assert.True(m_Accessor.UpdateBCastExgMessages(2, 7201, 1734171000, "A", 11, "hello world"));

			DataRow row = m_Accessor.ExecuteQuery("select * from BCastExchMsgs", null).Tables[0].Rows.Cast<DataRow>().Single();
			// Columns come back in the order the schema defines them.
			Assert.Equal(new object[] { 2, 7201, 1734171000, "A", 11, "hello world" }, row.ItemArray);
		}

		[Fact]
		public void FailuresRaiseDBExceptionWithTheLastError()
		{
			DBException error = Assert.Throws<DBException>(() => m_Accessor.ExecuteQuery("select * from [NoSuchTable]", null));
			Assert.Equal("Error in Execution of Query ", error.Reason);
			Assert.IsType<SqlException>(error.ErrorDescription);
			Assert.Contains("NoSuchTable", m_Accessor.GetLastError);

			// A null Symbol breaks the not null column.
			Assert.Throws<DBException>(() => m_Accessor.ExecuteNonQuery("insert into [Orders] ([Id], [Symbol]) values (@Id, @Symbol)", new[] { new SqlParameter("@Id", 5), new SqlParameter("@Symbol", DBNull.Value) }));
			Assert.Contains("Symbol", m_Accessor.GetLastError);
			Assert.Throws<DBException>(() => m_Accessor.ExecuteScalarQuery("select nothing from", null));
			Assert.Throws<DBException>(() => m_Accessor.ExecuteReaderCommand("stp_Missing", null));
		}

		[Fact]
		public void ConnectionsOpenInBothFormsAndClose()
		{
			string[] server = Environment.GetEnvironmentVariable("SQL_TEST_SERVER").Split(',');
			DBAccessor accessor = new DBAccessor();
			// An empty or null connection string gives false instead of an exception.
			Assert.False(accessor.EstablishConnection(""));
			Assert.False(accessor.EstablishConnection(null));
			// This form takes the server as "host,port" plus database, user and password.
			Assert.True(accessor.EstablishConnection(server[0] + "," + server[1], m_Database, "oms", "oms"));
			Assert.Equal(3, accessor.ExecuteScalarQuery("select count(*) from [Orders]", null));
			accessor.CloseConnection();
			// A connection string that cannot be used throws DBException with "Connection Fail"
			// and sets the last error.
			Assert.Equal("Connection Fail", Assert.Throws<DBException>(() => accessor.EstablishConnection("server=" + server[0] + "," + server[1] + ";Connect Timeout=nonsense")).Reason);
			Assert.NotNull(accessor.GetLastError);
		}
	}
}
