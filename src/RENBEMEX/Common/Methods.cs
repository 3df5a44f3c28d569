/*
 * Static helpers that convert between managed values and fixed-layout byte records and that format
 * values for display. The byte helpers treat text as ASCII and mark the end of a field with a zero
 * byte. The numeric helpers swap between network (big-endian) and host byte order. The struct
 * helpers marshal through unmanaged memory from Marshal.AllocCoTaskMem, which is freed after each
 * copy. The time helpers count whole seconds from FromTime, so GetTimeInSeconds and GetDateTime
 * invert each other.
 */
using System;
using System.Text;
using System.Net;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace RENBEMEX.Common
{
    public class Methods
    {
        /// <summary>
        /// The string gives 1 January 1980 whether it is read day first or month first.
        /// </summary>
        private static DateTime FromTime = DateTime.Parse("01-01-1980");
        /// <summary>
        /// pad0 to pad4 hold five zeros down to one; PadLeft picks the one that brings a number up
        /// to five characters.
        /// </summary>
        private static string pad0 = "00000";
        private static string pad1 = "0000";
        private static string pad2 = "000";
        private static string pad3 = "00";
        private static string pad4 = "0";

        public static bool IsStringEmpty(object s)
        {
            if (s == null)
            {
                return true;
            }

            // Only null, or an object whose ToString is empty, counts as empty; whitespace does
            // not.
            string text = s.ToString();

            if (text.Length == 0)
            {
                return true;
            }
            return false;
        }

        public static void Round(ref long nValue, short nMultiplier)
        {
            short nTotalToUse;
            // Examples with a multiplier of 100: 1278 has remainder 78, which is above 50, so it
            // becomes 1300. 1250 has remainder 50, which is not above half, so it becomes 1200.
            // -1278 has a remainder of size 78 and sign -1, so it becomes -1300. The cast to short
            // can't overflow, because the remainder's size is below nMultiplier.
            if (nMultiplier > 0)
            {
                //performance with short : 1.2 sec
                nTotalToUse = Math.Abs((short)(nValue % nMultiplier));
                // A negative value is rounded by its size and keeps its sign.
                int nSign = nValue < 0 ? -1 : 1;

                //if the remainder is more than half of the multiplier,
                //round up to the next multiple, otherwise round down

                if (nTotalToUse > nMultiplier / 2)
                {
                    nValue      = nValue + nSign * (nMultiplier - nTotalToUse);
                    return;
                }
                nValue      = nValue - nSign * nTotalToUse;
            }
        }

        public static string GetString(byte[] bytData)
        {
            // Decodes up to the first zero byte, or the whole array if there is none, then trims
            // whitespace: the bytes 'A', 'B', ' ', 0, 'X' give "AB".
            int i = bytData.Length;
            for (int j = 0; j < bytData.Length; j++)
            {
                if (bytData[j] == 0x00)
                {
                    i = j;
                    break;
                }
            }
            return(System.Text.Encoding.ASCII.GetString(bytData, 0, i).Trim());
        }

        public static void FillByteArray(ref byte[] bytData,string data)
        {         
            byte[] org=System.Text.Encoding.ASCII.GetBytes(data);
            // Copies data.Length bytes into the start of bytData and leaves the rest unchanged.
            // ASCII encodes one byte per character, so the counts match, and bytData must be at
            // least that long.
            System.Buffer.BlockCopy (org,0, bytData, 0 , data.Length);
        }

        
        public static byte[] GetByteArray(string data, int dataLen)
        { 
            // Produces exactly dataLen bytes: the text, then spaces, then one zero byte. For
            // example, "AB" with dataLen 5 gives 'A', 'B', ' ', ' ', 0. A string of dataLen or
            // more characters makes the count negative, and new string throws.
            string padding=new string((char)0x20,dataLen-(data.Length +1));

            data=data + padding+(char)0x00;//to highlight the last field

            return System.Text.Encoding.ASCII.GetBytes(data);
        }


        public static short GetMessageCode(byte[] bytMessage, int offset)
        {
            // BitConverter reads in machine order, and the conversion then interprets the two
            // bytes as big-endian, so the bytes 0x01, 0x02 give 258.
            short msgCode=BitConverter.ToInt16 (bytMessage,offset);
            msgCode=System.Net.IPAddress.NetworkToHostOrder(msgCode);
            return msgCode;
        }

        public static double GetTwiddleValue(double val)
        {
            // Reverses all eight bytes to swap a double between network and host order, into a
            // buffer of this call's own.
            byte[] org=BitConverter.GetBytes(val);
            byte[] byteDoubleOut=new byte[org.Length];
            for(int i=0;i<org.Length;i++)
            {
                byteDoubleOut[i]=org[org.Length -i-1];
            }

            return BitConverter.ToDouble (byteDoubleOut, 0);
        }
        /// <summary>
        /// The short, int and long overloads swap only on a little-endian host, unlike the double
        /// overload, which always reverses its bytes.
        /// </summary>
        public static short GetTwiddleValue(short val)
        {
            return System.Net.IPAddress.NetworkToHostOrder(val);
        }
        public static long GetTwiddleValue(long val)
        {
            return System.Net.IPAddress.NetworkToHostOrder(val);
        }
        public static int GetTwiddleValue(int val)
        {
            //a value made of four spaces is treated as zero
            if (val== 538976288)
            {
                return 0;
            }
            return System.Net.IPAddress.NetworkToHostOrder(val);
        }

        public static byte[] StructToBytes(object structure, out byte[] StructByte)
        {
            // The returned array and the out parameter are the same array, sized to the unmanaged
            // layout reported by Marshal.SizeOf.
            int Recordsize = Marshal.SizeOf(structure);
            StructByte = new byte[Recordsize];

            IntPtr buf = Marshal.AllocCoTaskMem(Recordsize);
            // buf is new, so there is no old content for StructureToPtr to free.
            Marshal.StructureToPtr(structure, buf, false);

            //This copies the unsafe memory block to your byte array
            Marshal.Copy(buf, StructByte, 0, Recordsize);
            Marshal.FreeCoTaskMem(buf);
            buf = IntPtr.Zero;
            return StructByte;
        }

        /// <summary>
        /// converts the structure to a byte array of of the indicated length
        /// </summary>
        /// <param name="structure"></param>
        /// <param name="StructByte">out byte array</param>
        /// <param name="Length">length of the byte array</param>
        public static void StructToBytes(object structure, out byte[] StructByte,int Length)
        {
            byte[] temp=new byte[Length];
            int Recordsize = Marshal.SizeOf(structure);
            StructByte = new byte[Recordsize];

            IntPtr buf = Marshal.AllocCoTaskMem(Recordsize);
            Marshal.StructureToPtr(structure, buf, false);

            //This copies the unsafe memory block to your byte array
            Marshal.Copy(buf, StructByte, 0, Recordsize);
            // Keeps the first Length bytes of the marshaled record; a Length larger than the
            // record makes BlockCopy throw.
            System.Buffer.BlockCopy(StructByte,0,temp,0,Length );
            Marshal.FreeCoTaskMem(buf);
            buf = IntPtr.Zero;
            StructByte=temp;
          }

        public static object BytesToStruct(byte[] byteArray, Type structType)
        {
            try
            {

                int Recordsize = Marshal.SizeOf(structType);

                IntPtr buf = Marshal.AllocCoTaskMem(Recordsize);

                // Short input leaves the rest of the record zero, and any failure returns null.
                Marshal.Copy(new byte[Recordsize], 0, buf, Recordsize);
                Marshal.Copy(byteArray, 0, buf, Math.Min(byteArray.Length, Recordsize));

                // The PtrToStructure result on the next line replaces this instance.
                object obj = Activator.CreateInstance(structType, true);
                obj = Marshal.PtrToStructure(buf, structType);
                Marshal.FreeCoTaskMem(buf);
                buf = IntPtr.Zero;
                return obj;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static object BytesToStruct(byte[] byteArray, Type structType, int offset)
        {

            int Recordsize = Marshal.SizeOf(structType);

            IntPtr buf = Marshal.AllocCoTaskMem(Recordsize);

            // Unlike the other overload, there is no zero fill and no catch: byteArray needs at
            // least Recordsize bytes after offset, or Marshal.Copy throws to the caller.
            Marshal.Copy(byteArray, offset, buf, Recordsize);

            object obj = Activator.CreateInstance(structType);
            obj = Marshal.PtrToStructure(buf, structType);
            Marshal.FreeCoTaskMem(buf);
            buf = IntPtr.Zero;
            return obj;
        }


        public static int GetTimeInSeconds(DateTime dateTime)
        {
            // Fractional seconds are dropped: 00:01:30.9 on 1 January 1980 gives 90.
            return (int)(dateTime - FromTime).TotalSeconds;
        }       
        
        public static DateTime GetDateTime(int Seconds)
        {
            return FromTime.AddSeconds(Seconds);
        }

        public static string FormatDate(string formatStyle, DateTime dateToFormat, bool upper)
        {
            string res = dateToFormat.ToString(formatStyle);

            if (upper == true)
            {
                return res.ToUpper();
            }
            return res;
        }

        /// <summary>
        /// ticks here means seconds from FromTime, as read by GetDateTime, not DateTime ticks.
        /// </summary>
        public static string FormatDate(string formatStyle, int ticks, bool upper)
        {
            DateTime t = Methods.GetDateTime(ticks);            
            string res = t.ToString(formatStyle);
            if (upper == true)
            {
                return res.ToUpper();
            }
            return res;
        }
        
        public static string FormatPrice(object o, int places)
        {
            // Only boxed decimal, int and double values are formatted; any other type, or null,
            // gives an empty string.
            if (o is decimal)
            {
                return FormatPrice((decimal)o, places);
            }
            else if (o is int)
            {
                return FormatPrice((int)o, places);
            }
            else if (o is double)
            {
                return FormatPrice((double)o, places);
            }
            return "";
        }
        public static string FormatPrice(int i, int places)
        {
            return i.ToString(Methods.GetDigitsAfterDecimalFormatString(places));
        }
        public static string FormatPrice(decimal i, int places)
        {
            return i.ToString(Methods.GetDigitsAfterDecimalFormatString(places));
        }
        public static string FormatPrice(double i, int places)
        {
            return i.ToString(Methods.GetDigitsAfterDecimalFormatString(places));
        }

        public static string GetDigitsAfterDecimalFormatString(int places)
        {
            // Example: places 2 gives "0.00", so FormatPrice(5, 2) gives "5.00" and 3.14159 gives
            // "3.14". The decimal separator follows the current culture.
            string data = new string('0', places);
            return "0." + data;
        }

        public static double InThousands(object val)
        {
            if (val == DBNull.Value)
            {
                return 0.0;
            }
            // Any value other than DBNull must be a boxed int, or the cast throws; 2500 gives 2.5.
            double ret = (int)val;
            return ret/1000.0;
        }

        public static string FormatDateTime(object i)
        {
            return i.ToString();
        }

        public static void SerializeArrayList(System.Collections.ArrayList list, string filepath)
        {
            // The file is overwritten rather than appended and is written as ASCII;
            // DeSerializeArrayList reads it back with the same encoding.
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(filepath, false, System.Text.Encoding.ASCII))
            {
                XmlSerializer ser = new XmlSerializer(typeof(System.Collections.ArrayList));
                ser.Serialize(sw, list);
            }
        }

        public static System.Collections.ArrayList DeSerializeArrayList(string filepath)
        {
            using (System.IO.StreamReader sr = new System.IO.StreamReader(filepath, System.Text.Encoding.ASCII))
            {
                Type t = typeof(System.Collections.ArrayList);
                XmlSerializer ser = new XmlSerializer(t);
                return (System.Collections.ArrayList)ser.Deserialize(sr);
            }
        }

        public static string GetUniqueID()
        {
            // Adding the char to the string gives "M" followed by the seconds since 1980, so calls
            // within the same second return the same ID.
            return 'M' + GetTimeInSeconds(DateTime.Now).ToString();
        }



        public static string PadLeft(int i)
        {
            string res = i.ToString().Trim();
            
            int len = res.Length; // if pad == 5, length ==1 , then pad 4 zeroes at front

            // A number shorter than five characters gets leading zeros up to five, so 42 gives
            // "00042"; five or more characters are returned unchanged.
            switch (len)
            {
                case 0:
                    return pad0;
                case 1:
                    return pad1 + res;
                case 2:
                    return pad2 + res;
                case 3:
                    return pad3 + res;
                case 4:
                    return pad4 + res;
                default:
                    return res;
            }
        }
    }
}
