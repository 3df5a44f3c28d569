using System;

namespace RENBEMEX.OMS.Common {
    /// <summary>
    /// UniqueNess class helps generating the UniqueIDs of size 5 digits.
    /// </summary>
    public class UniqueNess {
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public UniqueNess() {
        }

        /// <summary>
        /// Locking structure.
        /// </summary>
        private static object locker = new object();
        /// <summary>
        /// Holder of number.
        /// </summary>
        private static int number = 0;
        /// <summary>
        /// Instance of this class.
        /// </summary>
        public static UniqueNess instance = new UniqueNess();
        /// <summary>
        /// Allowed character values.
        /// </summary>
        private char[] AllowedCharValues 
            = new char[] {'0','1','2','3','4','5','6','7','8','9','A','B','C',
                      'D','E','F','G','H','I','J','K','L','M','N','O','P',
                      'Q','R','S','T','U','V','W','X','Y','Z'};//use 36 characters
        /// <summary>
        /// Initial UniqueCode.
        /// </summary>
        private static char[] CharArray = new char[] { '0', '0', '0', '0', '0' };

        #region Public Properties
        /// <summary>
        /// Unique Number
        /// </summary>
        public int UniqueNumber {
            get {
                return number;
            }
            // Only moves the counter forward; a smaller value is ignored.
            set {
                if (number <= value) {
                    number = value;
                }
            }
        }

        /// <summary>
        /// Method for incrementing the shared counter.
        /// </summary>
        /// <returns>The incremented counter value.</returns>
        private int IncrementTheCounter() {
            return System.Threading.Interlocked.Increment(ref number);
        }

        /// <summary>
        /// Method for getting unique Message ID.
        /// </summary>
        /// <returns>Unique Messsage ID.</returns>
        public int GetUniqueID() {
            int ret = IncrementTheCounter();

            // Valid IDs are 1 to 99999; outside that range, including after overflow, the result
            // is -1 and the counter is never reset.
            if (ret > 99999 || ret < 1)
                ret = -1;

            return ret;
        }

        /// <summary>
        /// Property.
        /// </summary>
        public string UniqueString {
            get {
                return new string(CharArray);
            }
            // The value must be exactly five allowed characters, otherwise the test throws; a null
            // value throws as well.
            set {
                try {
                    if (UniqueStringTest(value)) {
                        int i = 0;
                        foreach (Char ch in value) {
                            CharArray[i] = ch;
                            i++;
                        }
                    }
                }
                catch (Exception ex) {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Method for testing the initial UniqueString.
        /// </summary>
        /// <param name="uniqueStr">Unique String.</param>
        /// <returns></returns>
        private bool UniqueStringTest(string uniqueStr) {
            if (uniqueStr.Length != CharArray.Length) {
                throw new Exception("The unique string must be of 5 Digit.");
            }

            System.Collections.IEnumerator senum = uniqueStr.GetEnumerator();
            while (senum.MoveNext()) {
                char ch = (char)senum.Current;
                // Each character is looked up by its position in the allowed set; -1 means it is
                // not allowed.
                int holder = this[ch];
                if (holder == -1) {
                    throw new Exception("The unique string must be defined in range from 0 to 9 or A-Z.");
                }
            }

            return true;
        }

        /// <summary>
        /// Method for getting the position of the given character
        /// in the allowed char array.
        /// </summary>
        /// <param name="cVal">Character</param>
        /// <returns>Position of the character, or -1 if not allowed.</returns>
        private int GetChar(Char cVal) {
            int ret = 0;
            foreach (Char s in AllowedCharValues) {
                if (s == cVal) {
                    return ret;
                }
                ret++;
            }

            return -1;
        }

        /// <summary>
        /// Property for giving the position of a character in the allowed Char Array.
        /// </summary>
        /// <param name="cVal">Character</param>
        /// <returns>Position of the character, or -1 if not allowed.</returns>
        private int this[char cVal] {
            get {
                return GetChar(cVal);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Increments the shared five-character code as a base-36 number using 0-9 then A-Z.
        /// Example: 0000Z becomes 00010, and ZZZZZ stays ZZZZZ because no position can advance.
        /// </summary>
        public string GetUniqueCode() {
            lock (locker) {
                //i will decrement
                for (int i = CharArray.Length; i > 0; i--) {
                    char currValue = CharArray[i - 1];

                    //If Z, continue
                    //If any value other than Z,
                    if (currValue != AllowedCharValues[35]) {
                        int posInArray = this[currValue];
                        if (posInArray == -1) {
                            throw new Exception("The unique string must have digits defined in range from 0 to 9 or A-Z.");
                        }

                        if (posInArray < 35) {
                            //Just put the next character in that position.
                            CharArray[i - 1] = AllowedCharValues[posInArray + 1];

                            // Always true for a five-character code; the positions to the right,
                            // which held Z, are reset to 0.
                            if ((i - 1) < CharArray.Length) {
                                //zero all the positions after that.
                                for (int j = i; j < CharArray.Length; j++) {
                                    CharArray[j] = AllowedCharValues[0];
                                }
                            }

                            break;
                        }
                    }
                }

                // The code lives in a static array shared by all instances, and so does the lock.
                return this.UniqueString;
            }
        }
        #endregion
    }
}
