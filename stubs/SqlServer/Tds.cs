// Stand-in for SQL Server: the TDS 7.4 framing and tokens that System.Data.SqlClient reads and writes,
// only as far as the stand-in's sessions need them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn
{
	/// <summary>The TDS packet types and tokens used here.</summary>
	static class Tds
	{
		public const byte SqlBatch = 0x01, Rpc = 0x03, Reply = 0x04, Attention = 0x06, Login7 = 0x10, PreLogin = 0x12;
		public const byte ColMetadata = 0x81, Row = 0xD1, Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF, ReturnStatus = 0x79;
		public const byte Error = 0xAA, LoginAck = 0xAD, EnvChange = 0xE3, TabName = 0xA4, ColInfo = 0xA5;
		public const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;

		public const byte IntN = 0x26, BitN = 0x68, FltN = 0x6D, MoneyN = 0x6E, DateTimeN = 0x6F, DecimalN = 0x6A, NumericN = 0x6C;
		public const byte Guid = 0x24, DateN = 0x28, BigVarBinary = 0xA5, BigBinary = 0xAD, BigVarChar = 0xA7, BigChar = 0xAF;
		public const byte NVarChar = 0xE7, NChar = 0xEF;

		/// <summary>Latin1_General_CI_AS, the collation sent with every character type.</summary>
		public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
		/// <summary>The server version the stand-in reports: 16.0.2000.</summary>
		public static readonly byte[] Version = { 16, 0, 0x07, 0xD0 };
		public static readonly Encoding SingleByte = Encoding.GetEncoding(28591);
		public static readonly DateTime BaseDate = new DateTime(1900, 1, 1);
	}

	/// <summary>Reads whole messages (packets up to the end-of-message bit) and writes replies in packets.</summary>
	class TdsStream
	{
		private const int PacketSize = 4096;
		private readonly NetworkStream m_Stream;
		private byte m_PacketId;

		public TdsStream(NetworkStream stream)
		{
			m_Stream = stream;
		}

		private bool ReadExactly(byte[] buffer, int count)
		{
			int done = 0;
			while (done < count)
			{
				int got = m_Stream.Read(buffer, done, count - done);
				if (got <= 0)
					return false;
				done += got;
			}
			return true;
		}

		/// <summary>The next message and its type, or null when the client has gone.</summary>
		public byte[] ReadMessage(out byte type)
		{
			MemoryStream message = new MemoryStream();
			byte[] header = new byte[8];
			type = 0;
			while (true)
			{
				if (!ReadExactly(header, 8))
					return null;
				type = header[0];
				int length = (header[2] << 8) | header[3];
				byte[] payload = new byte[length - 8];
				if (!ReadExactly(payload, payload.Length))
					return null;
				message.Write(payload, 0, payload.Length);
				// Only the end-of-message bit is read; a connection reset asked for by a pooled
				// client is ignored, so session SET options carry over, where SQL Server resets
				// them.
				if ((header[1] & 0x01) != 0)
					return message.ToArray();
			}
		}

		public void WriteMessage(byte type, byte[] data)
		{
			int offset = 0;
			do
			{
				int chunk = Math.Min(PacketSize - 8, data.Length - offset);
				bool last = offset + chunk >= data.Length;
				byte[] packet = new byte[chunk + 8];
				packet[0] = type;
				packet[1] = (byte)(last ? 0x01 : 0x00);
				packet[2] = (byte)((chunk + 8) >> 8);
				packet[3] = (byte)(chunk + 8);
				// Every session reports the same SPID, 51, where SQL Server sends each session's
				// own.
				packet[5] = 51;
				packet[6] = ++m_PacketId;
				Buffer.BlockCopy(data, offset, packet, 8, chunk);
				m_Stream.Write(packet, 0, packet.Length);
				offset += chunk;
			}
			while (offset < data.Length);
		}
	}

	/// <summary>Little-endian reads over a message.</summary>
	class TdsReader
	{
		private readonly byte[] m_Data;
		public int Position;

		public TdsReader(byte[] data, int position)
		{
			m_Data = data;
			Position = position;
		}

		public bool AtEnd
		{
			get { return Position >= m_Data.Length; }
		}

		public byte Byte()
		{
			return m_Data[Position++];
		}

		public ushort UShort()
		{
			ushort value = BitConverter.ToUInt16(m_Data, Position);
			Position += 2;
			return value;
		}

		public int Int()
		{
			int value = BitConverter.ToInt32(m_Data, Position);
			Position += 4;
			return value;
		}

		public long Long()
		{
			long value = BitConverter.ToInt64(m_Data, Position);
			Position += 8;
			return value;
		}

		public byte[] Bytes(int count)
		{
			byte[] value = new byte[count];
			Buffer.BlockCopy(m_Data, Position, value, 0, count);
			Position += count;
			return value;
		}

		public string Unicode(int chars)
		{
			string value = Encoding.Unicode.GetString(m_Data, Position, chars * 2);
			Position += chars * 2;
			return value;
		}

		/// <summary>A partially length-prefixed value: the total length, then chunks up to an empty one.</summary>
		public byte[] Plp()
		{
			ulong total = (ulong)Long();
			if (total == ulong.MaxValue)
				return null;
			MemoryStream value = new MemoryStream();
			for (int chunk = Int(); chunk != 0; chunk = Int())
				value.Write(Bytes(chunk), 0, chunk);
			return value.ToArray();
		}

		/// <summary>One RPC parameter value after its TYPE_INFO, as a value SQLite can bind.</summary>
		public object TypedValue()
		{
			byte type = Byte();
			switch (type)
			{
				case Tds.IntN:
				{
					Byte();
					int length = Byte();
					if (length == 0) return DBNull.Value;
					if (length == 1) return (long)Byte();
					if (length == 2) return (long)(short)UShort();
					if (length == 4) return (long)Int();
					return Long();
				}
				case Tds.BitN:
					Byte();
					return Byte() == 0 ? DBNull.Value : (object)(long)Byte();
				case Tds.FltN:
				{
					Byte();
					int length = Byte();
					if (length == 0) return DBNull.Value;
					return length == 4 ? (double)BitConverter.ToSingle(Bytes(4), 0) : BitConverter.ToDouble(Bytes(8), 0);
				}
				case Tds.MoneyN:
				{
					Byte();
					int length = Byte();
					if (length == 0) return DBNull.Value;
					long raw = length == 4 ? Int() : ((long)Int() << 32) | (uint)Int();
					return raw / 10000m;
				}
				case Tds.DateTimeN:
				{
					Byte();
					int length = Byte();
					if (length == 0) return DBNull.Value;
					if (length == 4)
						return Tds.BaseDate.AddDays(UShort()).AddMinutes(UShort());
					int days = Int();
					uint ticks = (uint)Int();
					return Tds.BaseDate.AddDays(days).AddMilliseconds(Math.Round(ticks * 10 / 3.0));
				}
				case Tds.DateN:
				{
					int length = Byte();
					if (length == 0) return DBNull.Value;
					byte[] days = Bytes(3);
					return new DateTime(1, 1, 1).AddDays(days[0] | (days[1] << 8) | (days[2] << 16));
				}
				case Tds.DecimalN:
				case Tds.NumericN:
				{
					Byte();
					Byte();
					int scale = Byte();
					int length = Byte();
					if (length == 0) return DBNull.Value;
					bool positive = Byte() == 1;
					byte[] magnitude = new byte[16];
					Buffer.BlockCopy(Bytes(length - 1), 0, magnitude, 0, length - 1);
					return new decimal(BitConverter.ToInt32(magnitude, 0), BitConverter.ToInt32(magnitude, 4), BitConverter.ToInt32(magnitude, 8), !positive, (byte)scale);
				}
				case Tds.Guid:
				{
					Byte();
					int length = Byte();
					return length == 0 ? DBNull.Value : (object)new Guid(Bytes(16)).ToString();
				}
				case Tds.BigVarChar:
				case Tds.BigChar:
				case Tds.NVarChar:
				case Tds.NChar:
				case Tds.BigVarBinary:
				case Tds.BigBinary:
				{
					ushort maxLength = UShort();
					bool binary = type == Tds.BigVarBinary || type == Tds.BigBinary;
					if (!binary)
						Bytes(5);
					byte[] data;
					if (maxLength == 0xFFFF)
						data = Plp();
					else
					{
						ushort length = UShort();
						data = length == 0xFFFF ? null : Bytes(length);
					}
					if (data == null) return DBNull.Value;
					if (binary) return data;
					return type == Tds.NVarChar || type == Tds.NChar ? Encoding.Unicode.GetString(data) : Tds.SingleByte.GetString(data);
				}
				default:
					// Other parameter types, such as datetime2, time or table-valued ones, end the
					// call with an error here; SQL Server accepts them.
					throw new NotSupportedException("The parameter type 0x" + type.ToString("X2") + " is not supported.");
			}
		}
	}

	/// <summary>Little-endian writes of a reply.</summary>
	class TdsWriter
	{
		private readonly MemoryStream m_Data = new MemoryStream();

		public byte[] ToArray()
		{
			return m_Data.ToArray();
		}

		public void Byte(int value)
		{
			m_Data.WriteByte((byte)value);
		}

		public void Bytes(byte[] value)
		{
			Bytes(value, value.Length);
		}

		public void Bytes(byte[] value, int count)
		{
			m_Data.Write(value, 0, count);
		}

		public void UShort(int value)
		{
			Bytes(BitConverter.GetBytes((ushort)value));
		}

		public void Int(int value)
		{
			Bytes(BitConverter.GetBytes(value));
		}

		public void Long(long value)
		{
			Bytes(BitConverter.GetBytes(value));
		}

		/// <summary>A string with a one-byte length in characters.</summary>
		public void BVarChar(string value)
		{
			Byte(value.Length);
			Bytes(Encoding.Unicode.GetBytes(value));
		}

		/// <summary>A string with a two-byte length in characters.</summary>
		public void UsVarChar(string value)
		{
			UShort(value.Length);
			Bytes(Encoding.Unicode.GetBytes(value));
		}

		/// <summary>command: the statement's kind (0xC1 select, 0xC3 insert, 0xC4 delete, 0xC5 update); SqlClient counts rows of all but selects.</summary>
		public void Done(byte token, ushort status, long count, int command = 0)
		{
			Byte(token);
			UShort(status);
			UShort(command);
			Long(count);
		}

		public void Error(int number, string message)
		{
			int length = 4 + 1 + 1 + 2 + message.Length * 2 + 1 + "standin".Length * 2 + 1 + 4;
			Byte(Tds.Error);
			UShort(length);
			Int(number);
			Byte(1);
			Byte(16);
			UsVarChar(message);
			BVarChar("standin");
			BVarChar("");
			Int(1);
		}

		public void EnvChange(int type, byte[] newValue, byte[] oldValue)
		{
			Byte(Tds.EnvChange);
			UShort(1 + newValue.Length + oldValue.Length);
			Byte(type);
			Bytes(newValue);
			Bytes(oldValue);
		}
	}
}
