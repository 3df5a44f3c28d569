// Stand-in for SQL Server: one client connection. It answers PRELOGIN and LOGIN7, then runs each SQL
// batch and RPC (a stored procedure by name, or sp_executesql) on the SQLite file of the database named at
// login, and answers in TDS: result sets, row counts, return status and errors.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
	class Session
	{
		private const string ProcedureTable = "__standin_procedures";
		private const ushort SpExecuteSql = 10;
		private readonly TdsStream m_Stream;
		private readonly string m_DataFolder;
		private SqliteConnection m_Database;
		private bool m_FmtOnly, m_NoBrowseTable, m_NoCount;

		public Session(NetworkStream stream, string dataFolder)
		{
			m_Stream = new TdsStream(stream);
			m_DataFolder = dataFolder;
		}

		public void Run()
		{
			byte type;
			for (byte[] message = m_Stream.ReadMessage(out type); message != null; message = m_Stream.ReadMessage(out type))
			{
				TdsWriter reply = new TdsWriter();
				switch (type)
				{
					case Tds.PreLogin: PreLogin(reply); break;
					case Tds.Login7: Login(message, reply); break;
					case Tds.SqlBatch: Batch(message, reply); break;
					case Tds.Rpc: Rpc(message, reply); break;
					case Tds.Attention: reply.Done(Tds.Done, Tds.DoneAttention, 0); break;
					default:
						reply.Error(50000, "The request type 0x" + type.ToString("X2") + " is not supported.");
						reply.Done(Tds.Done, Tds.DoneError, 0);
						break;
				}
				m_Stream.WriteMessage(Tds.Reply, reply.ToArray());
			}
			if (m_Database != null)
				m_Database.Close();
		}

		private static void PreLogin(TdsWriter reply)
		{
			// options: VERSION, ENCRYPTION (2: not supported), INSTOPT, THREADID, MARS, then their data
			byte[][] options = { Tds.Version.Concat(new byte[2]).ToArray(), new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
			int offset = options.Length * 5 + 1;
			for (int i = 0; i < options.Length; i++)
			{
				reply.Byte(i);
				reply.Byte(offset >> 8);
				reply.Byte(offset);
				reply.Byte(options[i].Length >> 8);
				reply.Byte(options[i].Length);
				offset += options[i].Length;
			}
			reply.Byte(0xFF);
			foreach (byte[] option in options)
				reply.Bytes(option);
		}

		private void Login(byte[] message, TdsWriter reply)
		{
			// Only the database name is read from LOGIN7; user name and password are never
			// checked, unlike SQL Server.
			TdsReader login = new TdsReader(message, 68);
			int offset = login.UShort(), chars = login.UShort();
			string database = chars == 0 ? "master" : new TdsReader(message, offset).Unicode(chars);
			// SQLite creates a missing file, so an unknown database is made on login instead of
			// being refused as SQL Server does.
			m_Database = new SqliteConnection("Data Source=" + Path.Combine(m_DataFolder, database.ToLowerInvariant() + ".db") + ";Version=3;Default Timeout=10");
			m_Database.Open();
			Sqlite("create table if not exists " + ProcedureTable + " (name text primary key collate nocase, parameters text, body text)", null);

			TdsWriter name = new TdsWriter();
			name.BVarChar(database);
			TdsWriter master = new TdsWriter();
			master.BVarChar("master");
			reply.EnvChange(1, name.ToArray(), master.ToArray());
			reply.EnvChange(7, new byte[] { 5 }.Concat(Tds.Collation).ToArray(), new byte[] { 0 });
			string program = "SQL Server stand-in";
			reply.Byte(Tds.LoginAck);
			reply.UShort(1 + 4 + 1 + program.Length * 2 + 4);
			reply.Byte(1);
			reply.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
			reply.BVarChar(program);
			reply.Bytes(Tds.Version);
			reply.Done(Tds.Done, 0, 0);
		}

		private static int SkipAllHeaders(byte[] message)
		{
			return BitConverter.ToInt32(message, 0);
		}

		private void Batch(byte[] message, TdsWriter reply)
		{
			int start = SkipAllHeaders(message);
			string sql = Encoding.Unicode.GetString(message, start, message.Length - start);
			if (Execute(sql, new Dictionary<string, object>(), reply, Tds.Done))
				reply.Done(Tds.Done, 0, 0);
			else
				reply.Done(Tds.Done, Tds.DoneError, 0);
		}

		private void Rpc(byte[] message, TdsWriter reply)
		{
			TdsReader rpc = new TdsReader(message, SkipAllHeaders(message));
			ushort nameLength = rpc.UShort();
			string procedure = nameLength == 0xFFFF ? null : rpc.Unicode(nameLength);
			ushort procedureId = nameLength == 0xFFFF ? rpc.UShort() : (ushort)0;
			rpc.UShort();
			List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
			bool ok = true;
			try
			{
				while (!rpc.AtEnd)
				{
					string name = rpc.Unicode(rpc.Byte());
					rpc.Byte();
					parameters.Add(new KeyValuePair<string, object>(name, rpc.TypedValue()));
				}
				// sp_executesql is the only procedure accepted by id; SQL Server also accepts
				// others, such as sp_prepare.
				if (procedure == null && procedureId != SpExecuteSql)
				{
					reply.Error(2812, "Could not find stored procedure with id " + procedureId + ".");
					ok = false;
				}
				else if (procedure == null)
				{
					Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
					foreach (KeyValuePair<string, object> parameter in parameters.Skip(2))
						values[parameter.Key] = parameter.Value;
					ok = Execute((string)parameters[0].Value, values, reply, Tds.DoneInProc);
				}
				else
					ok = RunProcedure(procedure, parameters, reply);
			}
			catch (Exception e)
			{
				reply.Error(50000, e.Message);
				ok = false;
			}
			if (ok)
			{
				// The return status is always 0 and output parameters are never sent back, unlike
				// SQL Server.
				reply.Byte(Tds.ReturnStatus);
				reply.Int(0);
			}
			reply.Done(Tds.DoneProc, ok ? (ushort)0 : Tds.DoneError, 0);
		}

		private bool RunProcedure(string procedure, List<KeyValuePair<string, object>> given, TdsWriter reply)
		{
			string parameterList = null, body = null;
			using (SqliteCommand find = new SqliteCommand("select parameters, body from " + ProcedureTable + " where name = @name", m_Database))
			{
				find.Parameters.AddWithValue("@name", SqlText.Unquote(procedure));
				using (SqliteDataReader reader = find.ExecuteReader())
					if (reader.Read())
					{
						parameterList = reader.GetString(0);
						body = reader.GetString(1);
					}
			}
			if (body == null)
			{
				reply.Error(2812, "Could not find stored procedure '" + procedure + "'.");
				return false;
			}
			Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			string[] defined = parameterList.Length == 0 ? new string[0] : parameterList.Split('\n');
			for (int i = 0; i < defined.Length; i++)
			{
				string[] parts = defined[i].Split(new[] { '\t' }, 2);
				KeyValuePair<string, object> byName = given.FirstOrDefault(p => string.Equals(p.Key, parts[0], StringComparison.OrdinalIgnoreCase));
				if (byName.Key != null)
					values[parts[0]] = byName.Value;
				else if (i < given.Count && given[i].Key.Length == 0)
					values[parts[0]] = given[i].Value;
				else
					values[parts[0]] = parts.Length > 1 ? Literal(parts[1]) : DBNull.Value;
			}
			return Execute(body, values, reply, Tds.DoneInProc);
		}

		private static object Literal(string text)
		{
			text = text.Trim();
			if (text.StartsWith("'"))
				return text.Substring(1, text.Length - 2).Replace("''", "'");
			long number;
			if (long.TryParse(text, out number))
				return number;
			double real;
			if (double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out real))
				return real;
			return DBNull.Value;
		}

		private void Sqlite(string sql, Dictionary<string, object> values)
		{
			using (SqliteCommand command = Command(sql, values))
				command.ExecuteNonQuery();
		}

		private SqliteCommand Command(string sql, Dictionary<string, object> values)
		{
			SqliteCommand command = new SqliteCommand(sql, m_Database);
			if (values != null)
				foreach (KeyValuePair<string, object> value in values)
					command.Parameters.AddWithValue(value.Key.StartsWith("@") ? value.Key : "@" + value.Key, value.Value ?? DBNull.Value);
			return command;
		}

		/// <summary>Runs the statements of a batch or body; false after an error, which is written.</summary>
		private bool Execute(string sql, Dictionary<string, object> values, TdsWriter reply, byte doneToken)
		{
			try
			{
				Match create = Regex.Match(sql, @"^\s*CREATE\s+PROC(?:EDURE)?\s+(?<name>(?:\[[^\]]+\]|[\w.])+)(?<parameters>.*?)\s+AS\s+(?<body>.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
				if (create.Success)
				{
					CreateProcedure(create.Groups["name"].Value, create.Groups["parameters"].Value, create.Groups["body"].Value);
					reply.Done(doneToken, Tds.DoneMore, 0);
					return true;
				}
				foreach (string statement in SqlText.Statements(sql))
					Statement(statement, values, reply, doneToken);
				return true;
			}
			catch (Exception e)
			{
				// SQLite's message starts with a line naming the error class; the detail is the last line
				string[] lines = e.Message.Split('\n');
				// All SQLite errors get number 50000 and stop the rest of the batch; SQL Server
				// gives each error its own number and goes on after most statement errors.
				reply.Error(e is SqliteException ? 50000 : 50001, lines[lines.Length - 1].Trim());
				return false;
			}
		}

		private void CreateProcedure(string name, string parameterText, string body)
		{
			parameterText = parameterText.Trim();
			if (parameterText.StartsWith("(") && parameterText.EndsWith(")"))
				parameterText = parameterText.Substring(1, parameterText.Length - 2);
			List<string> parameters = new List<string>();
			foreach (string definition in SqlText.SplitTopLevel(parameterText, ','))
			{
				Match parameter = Regex.Match(definition, @"^\s*@(?<name>\w+)\s+[^=]*?(?:=\s*(?<default>.+?))?(?:\s+OUT(?:PUT)?)?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
				if (!parameter.Success)
					throw new FormatException("Incorrect syntax near '" + definition.Trim() + "'.");
				parameters.Add("@" + parameter.Groups["name"].Value + (parameter.Groups["default"].Success ? "\t" + parameter.Groups["default"].Value : ""));
			}
			Match block = Regex.Match(body, @"^\s*BEGIN\b(?<inner>.*)\bEND\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			Dictionary<string, object> row = new Dictionary<string, object>();
			row["@name"] = SqlText.Unquote(name);
			row["@parameters"] = string.Join("\n", parameters);
			row["@body"] = block.Success ? block.Groups["inner"].Value : body;
			if (SqlText.Statements((string)row["@body"]).Count == 0)
				throw new FormatException("The procedure '" + name + "' has no statements.");
			Sqlite("insert into " + ProcedureTable + " (name, parameters, body) values (@name, @parameters, @body)", row);
		}

		private void Statement(string statement, Dictionary<string, object> values, TdsWriter reply, byte doneToken)
		{
			Match set = Regex.Match(statement, @"^\s*SET\s+(\w+)\s+(ON|OFF)\s*$", RegexOptions.IgnoreCase);
			if (set.Success)
			{
				bool on = set.Groups[2].Value.ToUpperInvariant() == "ON";
				// Other SET options of this form are accepted and ignored, where SQL Server
				// applies them.
				switch (set.Groups[1].Value.ToUpperInvariant())
				{
					case "FMTONLY": m_FmtOnly = on; break;
					case "NO_BROWSETABLE": m_NoBrowseTable = on; break;
					case "NOCOUNT": m_NoCount = on; break;
				}
				return;
			}
			bool query = Regex.IsMatch(statement, @"^\s*(SELECT|WITH|VALUES|PRAGMA)\b", RegexOptions.IgnoreCase);
			if (m_FmtOnly && !query)
				return;
			ushort counted = m_NoCount ? Tds.DoneMore : (ushort)(Tds.DoneMore | Tds.DoneCount);
			// Apart from (max), statements reach SQLite unchanged, so T-SQL that SQLite does not
			// parse, such as TOP or DECLARE, fails here.
			using (SqliteCommand command = Command(SqlText.ToSqlite(statement), values))
			using (SqliteDataReader reader = command.ExecuteReader())
			{
				if (reader.FieldCount == 0)
				{
					Match change = Regex.Match(statement, @"^\s*(INSERT|DELETE|UPDATE)\b", RegexOptions.IgnoreCase);
					int kind = change.Success ? Array.IndexOf(new[] { "INSERT", "DELETE", "UPDATE" }, change.Groups[1].Value.ToUpperInvariant()) + 0xC3 : 0;
					reply.Done(doneToken, change.Success ? counted : Tds.DoneMore, change.Success ? reader.RecordsAffected : 0, kind);
					return;
				}
				List<object[]> rows = new List<object[]>();
				while (!m_FmtOnly && reader.Read())
				{
					object[] row = new object[reader.FieldCount];
					reader.GetValues(row);
					rows.Add(row);
				}
				List<ResultColumn> columns = new List<ResultColumn>();
				for (int i = 0; i < reader.FieldCount; i++)
					columns.Add(ResultColumn.For(reader.GetName(i), reader.GetDataTypeName(i), rows.Select(r => r[i])));
				string table = m_NoBrowseTable ? SqlText.SingleTable(statement) : null;
				if (table != null)
					DescribeFromTable(table, columns);
				reply.Byte(Tds.ColMetadata);
				reply.UShort(columns.Count);
				foreach (ResultColumn column in columns)
				{
					reply.Int(0);
					reply.UShort(column.Flags);
					column.WriteTypeInfo(reply);
					reply.BVarChar(column.Name);
				}
				if (table != null)
					WriteBrowseInfo(table, columns, reply);
				foreach (object[] row in rows)
				{
					reply.Byte(Tds.Row);
					for (int i = 0; i < columns.Count; i++)
						columns[i].WriteValue(reply, row[i]);
				}
				reply.Done(doneToken, counted, rows.Count, 0xC1);
			}
		}

		/// <summary>Nullability, updatability and key status of the columns that belong to the table.</summary>
		private void DescribeFromTable(string table, List<ResultColumn> columns)
		{
			using (SqliteCommand info = new SqliteCommand("pragma table_info([" + table.Replace("]", "]]") + "])", m_Database))
			using (SqliteDataReader reader = info.ExecuteReader())
				while (reader.Read())
					foreach (ResultColumn column in columns.Where(c => string.Equals(c.Name, reader.GetString(1), StringComparison.OrdinalIgnoreCase)))
					{
						column.TableNumber = 1;
						column.Nullable = Convert.ToInt64(reader.GetValue(3)) == 0;
						column.Key = Convert.ToInt64(reader.GetValue(5)) > 0;
						column.Updatability = 2;
					}
			foreach (ResultColumn column in columns.Where(c => c.TableNumber == 0))
				column.Updatability = 0;
		}

		private static void WriteBrowseInfo(string table, List<ResultColumn> columns, TdsWriter reply)
		{
			reply.Byte(Tds.TabName);
			reply.UShort(1 + 2 + table.Length * 2);
			reply.Byte(1);
			reply.UsVarChar(table);
			reply.Byte(Tds.ColInfo);
			reply.UShort(columns.Count * 3);
			for (int i = 0; i < columns.Count; i++)
			{
				reply.Byte(i + 1);
				reply.Byte(columns[i].TableNumber);
				reply.Byte(columns[i].TableNumber == 0 ? 0x04 : columns[i].Key ? 0x08 : 0x00);
			}
		}
	}
}
