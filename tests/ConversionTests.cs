/*
 * Pins down common helpers by exact worked values: stamp and order numbers built from date, system
 * and settlement digits, unique ids and base-36 codes, two string encoders, appending record
 * files, and byte, struct, number and bit conversions. A change in digit layout, padding, rounding
 * or byte order fails here, and records are compared through TradeRecord's slash-joined ToString.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RENBEMEX.Common;
using RENBEMEX.OMS.Common;
using Xunit;

namespace RENBEMEX.OMS.Common.Tests
{
	public class NumberingTests
	{
		[Fact]
		public void StampingNumbersCarrySystemDaysAndCounter()
		{
			DateTime date = new DateTime(2026, 12, 14, 10, 0, 0);
			Stamping stamping = new Stamping(date, 42);
			// Read as system 42, a five-digit day part 09845 for this date, and an eight-digit
			// counter that starts at 1.
			Assert.Equal(420984500000001d, stamping.GetCounter());
			Assert.Equal(420984500000002d, stamping.GetCounter());
			// StartCounter sets the next counter itself (500, not 501), while StampNo is taken as
			// the last number given, so 901 follows.
			stamping.StartCounter = 500;
			Assert.Equal(420984500000500d, stamping.GetCounter());
			stamping.StampNo = 420984500000900d;
			Assert.Equal(420984500000901d, stamping.GetCounter());
			// The evaluator is the same prefix with a zero counter; a number already of this date
			// and system is expected back unchanged.
			Assert.Equal(420984500000000d, Stamping.GetOrderEvaluator(date, 42));
			Assert.Equal(420984500000077d, Stamping.GetOrderNumberAfterCompare(date, 42, 420984500000077d));
			Assert.Throws<OMSException>(() => new Stamping(date, 0));
			Assert.Throws<OMSException>(() => new Stamping(date, 100));
		}

		[Fact]
		public void Stamping1CountsFromTheDate()
		{
			Stamping1 stamping = new Stamping1(new DateTime(2024, 3, 5), 1);
			// Here the layout is yyyyMMdd then a seven-digit counter. StampNo 0 does not reset the
			// count, but a nonzero StampNo is taken as the whole last number, so 7 gives a plain
			// 8.
			Assert.Equal(202403050000001d, stamping.GetCounter());
			stamping.StampNo = 0;
			Assert.Equal(202403050000002d, stamping.GetCounter());
			stamping.StampNo = 7;
			Assert.Equal(8d, stamping.GetCounter());
		}

		[Fact]
		public void Stamping2NumbersCarrySettlementDaysSystemAndCounter()
		{
			DateTime date = new DateTime(2026, 12, 14, 10, 0, 0);
			Stamping2 stamping = new Stamping2(date, 3, 7);
			// Read as settlement 3, day part 09845, system 07 and a seven-digit counter; a new
			// SettlementNo restarts that counter at 1.
			Assert.Equal(309845070000001d, stamping.GetCounter());
			Assert.Equal(309845070000002d, stamping.GetCounter());
			stamping.SettlementNo = 2;
			Assert.Equal(209845070000001d, stamping.GetCounter());
			// The two-argument form takes the system (0, shown as 00) and uses settlement 1.
			Assert.Equal(109845000000001d, new Stamping2(date, 0).GetCounter());
			Assert.Equal(509845070000000d, Stamping2.GetOrderEvaluator(date, 5, 7));
			// Settlement must be one digit above 0, and the system must fit two digits and not be
			// negative.
			Assert.Throws<OMSException>(() => stamping.SettlementNo = 0);
			Assert.Throws<OMSException>(() => new Stamping2(date, 10, 7));
			Assert.Throws<OMSException>(() => new Stamping2(date, 100));
			Assert.Throws<OMSException>(() => Stamping2.GetOrderEvaluator(date, 5, 100));
			Assert.Throws<OMSException>(() => Stamping2.GetOrderEvaluator(date, 5, -1));
		}

		[Fact]
		public void UniqueIdsAndBase36CodesAdvance()
		{
			UniqueNess uniqueness = UniqueNess.instance;
			int first = uniqueness.GetUniqueID();
			Assert.Equal(first + 1, uniqueness.GetUniqueID());
			// eight threads at once never get the same id
			int[] ids = new int[80000];
			Parallel.For(0, ids.Length, i => ids[i] = uniqueness.GetUniqueID());
			Assert.Equal(ids.Length, ids.Distinct().Count());
			// After 99999 the id is -1 rather than wrapping to a new value.
			uniqueness.UniqueNumber = 99998;
			Assert.Equal(99999, uniqueness.GetUniqueID());
			Assert.Equal(-1, uniqueness.GetUniqueID());

			// Codes count in base 36 over 0-9 and A-Z: Y steps to Z, Z carries to 10, and ZZZZZ
			// stays put at the top.
			uniqueness.UniqueString = "0000Y";
			Assert.Equal("0000Z", uniqueness.GetUniqueCode());
			Assert.Equal("00010", uniqueness.GetUniqueCode());
			uniqueness.UniqueString = "ZZZZZ";
			Assert.Equal("ZZZZZ", uniqueness.GetUniqueCode());
			// Assert.Throws wants exactly Exception, so a wrong length or characters such as lower
			// case and '-' must raise that type itself.
			Assert.Throws<Exception>(() => uniqueness.UniqueString = "ABC");
			Assert.Throws<Exception>(() => uniqueness.UniqueString = "ab-01");
		}
	}

	public class EncryptionTests
	{
		[Fact]
		public void CrypticAndBase64RoundTrip()
		{
			string plain = "SERVER=db1|USER=oms|PASS=s3cret ünïcode";
			string crypt = Cryption.Cryptic(plain, true);
			Assert.NotEqual(plain, crypt);
			Assert.Equal(plain, Cryption.Cryptic(crypt, false));
			// Malformed input gives an empty string rather than an exception, and Base64Cryption
			// below does the same.
			Assert.Equal("", Cryption.Cryptic("not base64 !", false));

			string encoded = Base64Cryption.Encrypt(plain);
			// Base64Cryption must equal plain UTF-8 Base64, which the accented letters put to the
			// test.
			Assert.Equal(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(plain)), encoded);
			Assert.Equal(plain, Base64Cryption.Decrypt(encoded));
			Assert.Equal("", Base64Cryption.Decrypt("%%%"));
		}

		[Fact]
		public void EmptyInputIsReturnedAsItIs()
		{
			// Blank and empty strings pass through both ways unencoded.
			Assert.Equal("  ", Cryption.Cryptic("  ", true));
			Assert.Equal("", Cryption.Cryptic("", false));
			Assert.Equal(" ", Base64Cryption.Encrypt(" "));
			Assert.Equal("", Base64Cryption.Decrypt(""));
		}
	}

	public class PlainRecordFileTests
	{
		[Fact]
		public void PlainRecordsComeBackInOrder()
		{
			string file = Path.Combine(TestFiles.NewFolder(), "trades.bin");
			IFileWriter writer = new BinaryFileWriter(file);
			writer.Write(new TradeRecord { Id = 1, Price = 12.5, Quantity = 100 });
			writer.Write(new TradeRecord { Id = 2, Price = -3.25, Quantity = 7 });
			writer.Close();
			// A second writer on the same file appends, so record 3 follows 1 and 2.
			writer = new BinaryFileWriter(file);
			writer.Write(new TradeRecord { Id = 3, Price = 0, Quantity = 1 });
			writer.Close();

			IFileReader reader = new BinaryFileReader(file, typeof(TradeRecord));
			object[] records = reader.Read();
			reader.Close();
			Assert.Equal(new[] { "1/12.5/100", "2/-3.25/7", "3/0/1" }, records.Select(r => r.ToString()));
		}
	}

	public class ByteConversionTests
	{
		[Fact]
		public void GenericMethodsConvertBytesAndFormat()
		{
			byte[] bytes = new byte[8];
			GenericMethods.SetLong(bytes, 1234567890123L);
			Assert.Equal(1234567890123L, GenericMethods.GetLong(bytes));
			byte[] text = { (byte)'x', (byte)'x', (byte)'x', (byte)'x' };
			// SetString writes into the buffer as it is: short text leaves the trailing xx, and
			// long text is cut to four bytes.
			GenericMethods.SetString(text, "ab");
			Assert.Equal("abxx", GenericMethods.GetString(text));
			GenericMethods.SetString(text, "abcdef");
			Assert.Equal("abcd", GenericMethods.GetString(text));

			TradeRecord record = new TradeRecord { Id = 9, Price = 1.5, Quantity = 3 };
			byte[] raw = GenericMethods.ObjectToBytes(record);
			Assert.Equal("9/1.5/3", GenericMethods.BytesToObject(raw, typeof(TradeRecord)).ToString());
			Assert.Equal("9/1.5/3", GenericMethods.RawDataToObject(ref raw, typeof(TradeRecord)).ToString());

			// Five items in parts of two give lengths 2, 2 and 1; the non-generic overload returns
			// object[] parts.
			Array[] parts = GenericMethods.GetListInParts<int>(new[] { 1, 2, 3, 4, 5 }, 2);
			Assert.Equal(new[] { 2, 2, 1 }, parts.Select(p => p.Length));
			Assert.Equal(new[] { 5 }, (int[])parts[2]);
			Assert.Equal(new object[] { 3, 4 }, (object[])GenericMethods.GetListInParts(new[] { 1, 2, 3, 4, 5 }, 2)[1]);
			Assert.Equal("5.00", GenericMethods.GetUIString(5));
			Assert.Equal("1234.57", GenericMethods.GetUIString(1234.567));

			GenericMethods methods = new GenericMethods();
			// With 2 as the second argument, two special characters ('#', '$') are expected to
			// give true and one to give false; the byte form flags '?' and gives false for null.
			Assert.True(methods.HasSpecialChars("a#b$c", 2));
			Assert.False(methods.HasSpecialChars("a#bc", 2));
			Assert.True(methods.HasSpecialChars(new[] { (byte)'a', (byte)'?' }));
			Assert.False(methods.HasSpecialChars((byte[])null));
			Assert.True(methods.IsSpecialChar('|'));
			Assert.False(methods.IsSpecialChar('a'));
		}

		[Fact]
		public void RoundKeepsTheSignOfNegatives()
		{
			// Nearest multiple of 5 by magnitude: -17 is 2 from -15 and 3 from -20, so it becomes
			// -15, and -18 becomes -20.
			long value = -17;
			Methods.Round(ref value, 5);
			Assert.Equal(-15, value);
			value = -18;
			Methods.Round(ref value, 5);
			Assert.Equal(-20, value);
		}

		[Fact]
		public void DoublesSwappedOnManyThreadsAtOnceStayTheirOwn()
		{
			bool[] same = new bool[200000];
			// Each of 200000 parallel double swaps, done twice, must return its own value, so
			// concurrent calls must not disturb each other.
			System.Threading.Tasks.Parallel.For(0, same.Length, i =>
				same[i] = Methods.GetTwiddleValue(Methods.GetTwiddleValue((double)i)) == i);

			Assert.All(same, Assert.True);
		}

		[Fact]
		public void MethodsConvertNetworkOrderStructsAndFormats()
		{
			long value = 17;
			Methods.Round(ref value, 5);
			Assert.Equal(15, value);
			value = 18;
			Methods.Round(ref value, 5);
			Assert.Equal(20, value);
			Assert.True(Methods.IsStringEmpty(null));
			Assert.True(Methods.IsStringEmpty(""));
			Assert.False(Methods.IsStringEmpty(0));

			byte[] field = Methods.GetByteArray("AB", 5);
			// Text, then space padding, then a zero final byte; GetString drops the padding.
			Assert.Equal(new byte[] { 65, 66, 32, 32, 0 }, field);
			Assert.Equal("AB", Methods.GetString(field));
			Methods.FillByteArray(ref field, "XYZ");
			Assert.Equal("XYZ", Methods.GetString(field));
			// Big-endian 16-bit read at offset 1: bytes 1 and 2 give 0x0102.
			Assert.Equal(0x0102, Methods.GetMessageCode(new byte[] { 9, 1, 2 }, 1));
			Assert.Equal(0x04030201, Methods.GetTwiddleValue(0x01020304));
			// 538976288 is 0x20202020, whose byte reversal is itself, yet 0 is expected.
			Assert.Equal(0, Methods.GetTwiddleValue(538976288));
			Assert.Equal((short)0x0201, Methods.GetTwiddleValue((short)0x0102));
			Assert.Equal(0x0807060504030201L, Methods.GetTwiddleValue(0x0102030405060708L));
			Assert.Equal(12.5, Methods.GetTwiddleValue(BitConverter.ToDouble(BitConverter.GetBytes(12.5).Reverse().ToArray(), 0)));

			byte[] structBytes;
			Methods.StructToBytes(new TradeRecord { Id = 4, Price = 2, Quantity = 8 }, out structBytes);
			Assert.Equal("4/2/8", Methods.BytesToStruct(structBytes, typeof(TradeRecord)).ToString());
			Assert.Equal("4/2/8", Methods.BytesToStruct(new byte[] { 0, 0 }.Concat(structBytes).ToArray(), typeof(TradeRecord), 2).ToString());
			// A size of 4 keeps only the first four bytes, here Id 4 as 4, 0, 0, 0.
			Methods.StructToBytes(new TradeRecord { Id = 4 }, out structBytes, 4);
			Assert.Equal(new byte[] { 4, 0, 0, 0 }, structBytes);

			DateTime when = new DateTime(2026, 12, 14, 10, 30, 0);
			Assert.Equal(when, Methods.GetDateTime(Methods.GetTimeInSeconds(when)));
			Assert.Equal("14-DEC-2026", Methods.FormatDate("dd-MMM-yyyy", when, true));
			Assert.Equal("12.50", Methods.FormatPrice((object)12.5, 2));
			Assert.Equal("3.000", Methods.FormatPrice((object)3m, 3));
			Assert.Equal("7.0", Methods.FormatPrice((object)7, 1));
			// Only numeric values are formatted; a string, even "7", gives an empty string.
			Assert.Equal("", Methods.FormatPrice((object)"7", 1));
			Assert.Equal(1.5, Methods.InThousands(1500));
			Assert.Equal(0.0, Methods.InThousands(DBNull.Value));
			Assert.Equal("00042", Methods.PadLeft(42));
			Assert.StartsWith("M", Methods.GetUniqueID());

			string file = Path.Combine(TestFiles.NewFolder(), "list.xml");
			Methods.SerializeArrayList(new System.Collections.ArrayList { "a", 1 }, file);
			Assert.Equal(new object[] { "a", 1 }, Methods.DeSerializeArrayList(file).ToArray());
		}

		[Fact]
		public void BitsAreSetAndRead()
		{
			byte flags = 0;
			ByteManipulation.SetBitValue(ref flags, ByteManipulation.BitPosition.F2, true);
			ByteManipulation.SetBitValue(ref flags, ByteManipulation.BitPosition.F8, true);
			Assert.True(ByteManipulation.GetBitValue(flags, ByteManipulation.BitPosition.F2));
			Assert.False(ByteManipulation.GetBitValue(flags, ByteManipulation.BitPosition.F3));
			ByteManipulation.SetBitValue(ref flags, ByteManipulation.BitPosition.F2, false);
			Assert.False(ByteManipulation.GetBitValue(flags, ByteManipulation.BitPosition.F2));
			Assert.True(ByteManipulation.GetBitValue(flags, ByteManipulation.BitPosition.F8));
			// Only F8 remains set, and 128 shows it is the top bit.
			Assert.Equal(128, flags);
		}
	}
}
