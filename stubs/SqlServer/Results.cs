// Stand-in for SQL Server: how a SQLite result column is described to SqlClient (COLMETADATA) and how
// its values are written (ROW), from the column's declared type or, for expressions, from its values.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
	class ResultColumn
	{
		private const int Max = 0xFFFF;
		public string Name;
		public byte Type;
		public int Size;
		public byte Scale;
		public bool Nullable = true;
		/// <summary>SqlClient reads the two bits after fNullable and fCaseSen through the mask 0x0B: 2 is writable, 0 read-only.</summary>
		public int Updatability = 2;
		public int TableNumber;
		public bool Key;

		/// <summary>The column for a declared SQLite type such as "varchar(20)", or from the values when it has none that maps.</summary>
		public static ResultColumn For(string name, string declaredType, IEnumerable<object> values)
		{
			ResultColumn column = new ResultColumn { Name = name };
			Match declared = Regex.Match(declaredType ?? "", @"^\s*(\w+)\s*(?:\(\s*(-?\d+)\s*(?:,\s*(\d+)\s*)?\))?", RegexOptions.IgnoreCase);
			int length = declared.Groups[2].Success ? int.Parse(declared.Groups[2].Value) : -1;
			switch (declared.Groups[1].Value.ToLowerInvariant())
			{
				case "int": case "integer": column.Set(Tds.IntN, 4); break;
				case "bigint": column.Set(Tds.IntN, 8); break;
				case "smallint": column.Set(Tds.IntN, 2); break;
				case "tinyint": column.Set(Tds.IntN, 1); break;
				case "bit": column.Set(Tds.BitN, 1); break;
				case "float": case "real": case "double": column.Set(Tds.FltN, 8); break;
				// Money columns are sent as decimal with scale 4, where SQL Server sends its own
				// money type.
				case "money": case "smallmoney": column.Set(Tds.DecimalN, 17, 4); break;
				case "decimal": case "numeric":
					column.Set(Tds.DecimalN, 17, declared.Groups[3].Success ? byte.Parse(declared.Groups[3].Value) : (byte)0);
					break;
				// Every date and time type is sent as the old datetime, with its 1/300 second
				// steps, where SQL Server keeps date and datetime2 as their own types.
				case "datetime": case "smalldatetime": case "date": case "datetime2": column.Set(Tds.DateTimeN, 8); break;
				case "varchar": case "char": column.Set(Tds.BigVarChar, length > 0 && length <= 8000 ? length : Max); break;
				case "text": column.Set(Tds.BigVarChar, Max); break;
				case "nvarchar": case "nchar": column.Set(Tds.NVarChar, length > 0 && length <= 4000 ? length * 2 : Max); break;
				// A uniqueidentifier column arrives as a string, where SQL Server sends a GUID.
				case "ntext": case "uniqueidentifier": column.Set(Tds.NVarChar, Max); break;
				case "varbinary": case "binary": column.Set(Tds.BigVarBinary, length > 0 && length <= 8000 ? length : Max); break;
				case "image": case "blob": column.Set(Tds.BigVarBinary, Max); break;
				default: column.InferFrom(values); break;
			}
			return column;
		}

		private void Set(byte type, int size, byte scale = 0)
		{
			Type = type;
			Size = size;
			Scale = scale;
		}

		private void InferFrom(IEnumerable<object> values)
		{
			// An expression column with no non-null value is reported as int, where SQL Server
			// reports the expression's own type.
			Set(Tds.IntN, 4);
			foreach (object value in values)
			{
				if (value == null || value is DBNull)
					continue;
				if (value is long && ((long)value < int.MinValue || (long)value > int.MaxValue))
					Set(Tds.IntN, 8);
				else if (value is bool)
					Set(Tds.BitN, 1);
				else if (value is double || value is float)
					Set(Tds.FltN, 8);
				else if (value is decimal)
					Set(Tds.DecimalN, 17, Math.Max(Scale, (byte)(decimal.GetBits((decimal)value)[3] >> 16)));
				else if (value is DateTime)
					Set(Tds.DateTimeN, 8);
				else if (value is byte[])
					Set(Tds.BigVarBinary, Max);
				else if (!(value is long || value is int || value is short || value is byte))
					Set(Tds.NVarChar, Max);
				if (Type != Tds.IntN)
					return;
			}
		}

		public ushort Flags
		{
			get { return (ushort)((Nullable ? 0x01 : 0) | (Updatability << 2)); }
		}

		public void WriteTypeInfo(TdsWriter writer)
		{
			writer.Byte(Type);
			switch (Type)
			{
				case Tds.DecimalN:
					// Precision is always 38 here, whatever the column declared.
					writer.Byte(17);
					writer.Byte(38);
					writer.Byte(Scale);
					break;
				case Tds.BigVarChar:
				case Tds.NVarChar:
					writer.UShort(Size);
					writer.Bytes(Tds.Collation);
					break;
				case Tds.BigVarBinary:
					writer.UShort(Size);
					break;
				default:
					writer.Byte(Size);
					break;
			}
		}

		public void WriteValue(TdsWriter writer, object value)
		{
			bool isNull = value == null || value is DBNull;
			switch (Type)
			{
				case Tds.IntN:
					writer.Byte(isNull ? 0 : Size);
					if (isNull) return;
					long number = Convert.ToInt64(value);
					if (Size == 1) writer.Byte((int)number);
					else if (Size == 2) writer.UShort((int)number);
					else if (Size == 4) writer.Int((int)number);
					else writer.Long(number);
					return;
				case Tds.BitN:
					writer.Byte(isNull ? 0 : 1);
					if (!isNull) writer.Byte(Convert.ToBoolean(value) ? 1 : 0);
					return;
				case Tds.FltN:
					writer.Byte(isNull ? 0 : 8);
					if (!isNull) writer.Bytes(BitConverter.GetBytes(Convert.ToDouble(value)));
					return;
				case Tds.DecimalN:
					writer.Byte(isNull ? 0 : 17);
					if (isNull) return;
					decimal amount = Math.Round(Convert.ToDecimal(value), Scale);
					decimal scaled = decimal.Truncate(Math.Abs(amount) * (decimal)Math.Pow(10, Scale));
					int[] bits = decimal.GetBits(scaled);
					writer.Byte(amount < 0 ? 0 : 1);
					writer.Int(bits[0]);
					writer.Int(bits[1]);
					writer.Int(bits[2]);
					writer.Int(0);
					return;
				case Tds.DateTimeN:
					writer.Byte(isNull ? 0 : 8);
					if (isNull) return;
					DateTime when = value is DateTime ? (DateTime)value : DateTime.Parse(value.ToString(), System.Globalization.CultureInfo.InvariantCulture);
					writer.Int((when.Date - Tds.BaseDate).Days);
					writer.Int((int)(uint)Math.Round(when.TimeOfDay.TotalMilliseconds * 0.3));
					return;
				default:
					byte[] data = null;
					if (!isNull)
					{
						if (Type == Tds.BigVarBinary)
							data = value as byte[] ?? Encoding.UTF8.GetBytes(value.ToString());
						else
						{
							string text = value is byte[] ? Encoding.UTF8.GetString((byte[])value) : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
							data = Type == Tds.NVarChar ? Encoding.Unicode.GetBytes(text) : Tds.SingleByte.GetBytes(text);
						}
					}
					if (Size == Max)
					{
						if (data == null)
						{
							writer.Long(-1);
							return;
						}
						writer.Long(data.Length);
						if (data.Length > 0)
						{
							writer.Int(data.Length);
							writer.Bytes(data);
						}
						writer.Int(0);
						return;
					}
					if (data == null)
					{
						writer.UShort(0xFFFF);
						return;
					}
					int length = Math.Min(data.Length, Size);
					writer.UShort(length);
					writer.Bytes(data, length);
					return;
			}
		}
	}
}
