/*
 * Static and instance helpers for a desktop client: special-character checks, a named-mutex check
 * for a running copy, splitting arrays into parts, reading and writing a long or an ASCII string
 * at the start of a byte buffer, marshaling between objects and bytes, number formatting and
 * message boxes. The character checks are instance methods that share one enumerator over
 * CharArray, built in the constructor. Instance offers a ready-made object for them, and the
 * message box overload without a caption uses the static CaptionText.
 */
using System.Collections;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System;
using System.Text;

namespace RENBEMEX.OMS.Common
{
    public class GenericMethods
    {
        #region -- STATIC VARIABLES -- 
        public static GenericMethods Instance = new GenericMethods();
        public static string CaptionText = "";
        #endregion

        public char[] CharArray = new char[32];
        /// <summary>
        /// Each check calls Reset before walking this one shared enumerator, so calls on the same
        /// instance must not run at the same time.
        /// </summary>
        IEnumerator CharEnumerator;

        /*
        `~!@#$%^&*()_+- = \|[]{}/:";'<>?,.
        */
        public GenericMethods()
        {
            // The set has 32 entries, and a space is not among them.
            CharArray[0] = '/';
            CharArray[1] = '`';
            CharArray[2] = '~';
            CharArray[3] = '!';
            CharArray[4] = '@';
            CharArray[5] = '#';
            CharArray[6] = '$';
            CharArray[7] = '%';
            CharArray[8] = '^';
            CharArray[9] = '&';
            CharArray[10] = '*';
            CharArray[11] = '(';
            CharArray[12] = ')';
            CharArray[13] = ',';
            CharArray[14] = '_';
            CharArray[15] = '+';
            CharArray[16] = '-';
            CharArray[17] = '=';
            CharArray[18] = '{';
            CharArray[19] = '}';
            CharArray[20] = '|';
            CharArray[21] = '[';
            CharArray[22] = ']';
            CharArray[23] = '\\';
            CharArray[24] = ':';
            CharArray[25] = '"';
            CharArray[26] = ';';
            CharArray[27] = '\'';
            CharArray[28] = '<';
            CharArray[29] = '>';
            CharArray[30] = '?';
            CharArray[31] = '.';

            CharEnumerator = CharArray.GetEnumerator();
        }

        /// <summary>
        /// Counts characters that are in CharArray and returns true as soon as the count equals
        /// numberOfSpecialCharRequired. For example, "a#b$" with 2 required reaches 1 at '#' and 2
        /// at '$', giving true. An empty string gives false. With 0 required, the result is true
        /// only when the first character is not special.
        /// </summary>
        public bool HasSpecialChars(string keyString, int numberOfSpecialCharRequired)
        {
            bool hasSpecChars = false;
            int count = 0;

            foreach (char virtualKeyChar in keyString)
            {
                CharEnumerator.Reset();
                while (CharEnumerator.MoveNext())
                {
                    char specialChar = (char)CharEnumerator.Current;
                    if (virtualKeyChar == specialChar)
                    {
                        count++;
                        break;
                    }
                }
                if (count == numberOfSpecialCharRequired)
                {
                    hasSpecChars = true;
                    break;
                }
            }
            return hasSpecChars;
        }

        /// <summary>
        /// Returns true at the first byte equal to the ASCII code of any entry in CharArray; a null
        /// array gives false.
        /// </summary>
        public bool HasSpecialChars(byte[] byteArray)
        {
            bool hasSpecChars = false;

            if (byteArray == null)
                return hasSpecChars;

            foreach (byte virtualKeyChar in byteArray)
            {
                CharEnumerator.Reset();
                while (CharEnumerator.MoveNext())
                {
                    Byte specialChar = Convert.ToByte((char)CharEnumerator.Current);
                    if (virtualKeyChar == specialChar)
                    {
                        hasSpecChars = true;
                        return hasSpecChars;
                    }
                }
            }
            return hasSpecChars;
        }

        public bool IsSpecialChar(char keyChar)
        {
            bool isSpecChar = false;
            CharEnumerator.Reset();
            while (CharEnumerator.MoveNext())
            {
                char specialChar = (char)CharEnumerator.Current;
                if (keyChar == specialChar)
                {
                    isSpecChar = true;
                    break;
                }
            }
            return isSpecChar;
        }

        #region Processing and Encoding

        /// <summary>
        /// Return if the application instance has already started
        /// </summary>
        private static Mutex process;
        /// <summary>
        /// The out value is true when this call created the mutex, so the method returns true when
        /// a mutex of that name already existed. Keeping it in the static field holds it while the
        /// process runs. A second call in the same process also returns true.
        /// </summary>
        public static bool AppPrevInstanceExists()
        {
            bool bAlreadyExist;
            // The name is the current working directory with backslashes and colons turned into
            // spaces, so copies started from different folders do not see each other.
            string appMutexID = Environment.CurrentDirectory.Replace("\\", " ");
            appMutexID = appMutexID.Replace(":", " ");
            process = new Mutex(true, appMutexID, out bAlreadyExist);

            return !bAlreadyExist;
        }

        /// <param name="noOfElement">Element count predefined for single array</param>
        public static Array[] GetListInParts(Array bufferList, int noOfElement)
        {
            ArrayList entriesList = new ArrayList();

            double totalElementCount = bufferList.Length;
            double noOfSetsREquiered = 0;

            if (noOfElement < totalElementCount)
            {
                noOfSetsREquiered = Convert.ToInt32(Math.Ceiling((totalElementCount / noOfElement)));
            }

            // Walks the source in steps of noOfElement, and the last part takes what is left: 10
            // elements with 4 per part give parts of 4, 4 and 2. noOfElement must be above zero
            // for the loop to advance, and an empty source gives an empty result.
            for (int i = 0; i < totalElementCount; i += noOfElement)
            {
                int bytesCopied = Math.Min(noOfElement, bufferList.Length - i);

                // Parts are object[], so Array.Copy boxes value-type elements.
                object[] bufferSet = (object[])Array.CreateInstance(typeof(object), bytesCopied);
                Array.Copy(bufferList, i, bufferSet, 0, bytesCopied);

                entriesList.Add(bufferSet);
            }

            return (Array[])entriesList.ToArray(typeof(Array));
        }


        /// <param name="noOfElement">Element count predefined for single array</param>
        public static Array[] GetListInParts<T>(Array bufferList, int noOfElement)
        {
            ArrayList entriesList = new ArrayList();

            double totalElementCount = bufferList.Length;
            double noOfSetsREquiered = 0;

            if (noOfElement < totalElementCount)
            {
                noOfSetsREquiered = Convert.ToInt32(Math.Ceiling((totalElementCount / noOfElement)));
            }

            for (int i = 0; i < totalElementCount; i += noOfElement)
            {
                int bytesCopied = Math.Min(noOfElement, bufferList.Length - i);

                // Parts are T[] here, and Array.Copy fails if a source element cannot be stored as
                // T.
                T[] bufferSet = (T[])Array.CreateInstance(typeof(T), bytesCopied);
                Array.Copy(bufferList, i, bufferSet, 0, bytesCopied);

                entriesList.Add(bufferSet);
            }

            return (Array[])entriesList.ToArray(typeof(Array));
        }


        /// <summary>
        /// Reads the first 8 bytes in the machine's byte order; bytes must hold at least 8.
        /// </summary>
        public static long GetLong(byte[] bytes)
        {
            return BitConverter.ToInt64(bytes, 0);
        }

        public static string GetString(byte[] bytes)
        {
            // encoding upto 128 possible chars
            return System.Text.Encoding.ASCII.GetString(bytes);
        }

        /// <summary>
        /// Mirror of GetLong: overwrites the first 8 bytes in machine byte order.
        /// </summary>
        public static void SetLong(byte[] bytes, long value)
        {
            byte[] eVal = BitConverter.GetBytes(value);
            Buffer.BlockCopy(eVal, 0, bytes, 0, eVal.Length);
        }

        /// <summary>
        /// Characters outside ASCII become '?'. The copy stops at the shorter length, so a long
        /// string is cut and a short one leaves the rest of the buffer as it was. A null buffer is
        /// ignored.
        /// </summary>
        public static void SetString(byte[] bytes, string s)
        {
            // encoding upto 128 possible chars
            byte[] eVal = System.Text.Encoding.ASCII.GetBytes(s);
            if (bytes != null)
                Buffer.BlockCopy(eVal, 0, bytes, 0, Math.Min(eVal.Length, bytes.Length));
        }
        #endregion


        #region Object-Bytes Conversion

        /// <summary>
        /// Marshals a blittable or sequential-layout object into a fresh byte array of
        /// Marshal.SizeOf bytes. The block is new, so StructureToPtr has nothing old to release.
        /// If StructureToPtr throws, the unmanaged block is not freed.
        /// </summary>
        public static byte[] ObjectToBytes(object o)
        {
            int size = Marshal.SizeOf(o);
            byte[] byteArray = new byte[size];
            IntPtr ptr = Marshal.AllocCoTaskMem(size);
            Marshal.StructureToPtr(o, ptr, false);
            Marshal.Copy(ptr, byteArray, 0, size);
            Marshal.FreeCoTaskMem(ptr);
            return byteArray;
        }
        /// <summary>
        /// The Activator instance serves only to measure the marshaled size. byteArray is expected
        /// to hold exactly that many bytes, as ObjectToBytes produces.
        /// </summary>
        public static object BytesToObject(byte[] byteArray, Type type)
        {
            object obj = Activator.CreateInstance(type, true);
            int size = Marshal.SizeOf(obj);
            IntPtr ptr = Marshal.AllocCoTaskMem(size);
            Marshal.Copy(byteArray, 0, ptr, byteArray.Length);
            obj = Marshal.PtrToStructure(ptr, type);
            Marshal.FreeCoTaskMem(ptr);
            return obj;
        }


        /// <summary>
        /// Reads the structure straight from the array: pinning stops the garbage collector from
        /// moving it during PtrToStructure. A failure is written to the console and gives null, and
        /// finally releases the pin on both paths.
        /// </summary>
        public static object RawDataToObject(ref byte[] rawdata, Type type)
        {
            object obj = null;
            System.Runtime.InteropServices.GCHandle gch = System.Runtime.InteropServices.GCHandle.Alloc
            (rawdata, System.Runtime.InteropServices.GCHandleType.Pinned);
            try
            {
                IntPtr pbuffer = gch.AddrOfPinnedObject();
                obj = Marshal.PtrToStructure(pbuffer, type);
            }
            catch (Exception ex)
            {
                Console.WriteLine(OMSException.Format(ex));
            }
            finally
            {
                gch.Free();
            }
            return obj;
        }

        #endregion


        #region UIstringConversion

        /// <summary>
        /// At least one integer digit and two decimals, rounded: 5 gives 5.00 and 1234.567 gives
        /// 1234.57. The separator follows the current culture.
        /// </summary>
        public static string GetUIString(double data)
        {
            return data.ToString("#####0.00");
        }
        #endregion


        #region Message Box

        /// <summary>
        /// Uses the static CaptionText, which is empty unless it is set elsewhere.
        /// </summary>
        public static DialogResult GetMessageBox(string displayText)
        {
            return MessageBox.Show(displayText, CaptionText);
        }
        public static DialogResult GetMessageBox(string displayText,string captionText)
        {
            return MessageBox.Show(displayText, captionText);
        }
        public static DialogResult GetMessageBox(string displayText, string captionText, MessageBoxButtons buttons)
        {
            return MessageBox.Show(displayText,captionText,buttons);
        }
        public static DialogResult GetMessageBox(string displayText, string captionText, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(displayText, captionText, buttons,icon);
        }
        public static DialogResult GetMessageBox(string displayText, string captionText, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(displayText, captionText, buttons,icon,defaultButton);
        }
        #endregion
    }
}
