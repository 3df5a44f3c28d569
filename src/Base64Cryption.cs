/*
 * Converts text to and from the Base64 form of its UTF-8 bytes, with no key involved. Empty or
 * whitespace-only input is returned unchanged, and any conversion error yields an empty string
 * instead of an exception.
 */
using System;
using System.Text;

namespace RENBEMEX.OMS.Common
{
    public class Base64Cryption
    {
        public static string Encrypt(string script)
        {
            if (script.Trim().Length == 0)
            {
                return script;
            }

            try
            {
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(script));
            }
            catch
            {
                return "";
            }
        }

        public static string Decrypt(string cryptScript)
        {
            if (cryptScript.Trim().Length == 0)
            {
                return cryptScript;
            }

            try
            {
                // Input that is not valid Base64 throws here; the catch below turns that into "".
                byte[] cipherText = Convert.FromBase64String(cryptScript);
                return Encoding.UTF8.GetString(cipherText);
            }
            catch 
            {
                return "";
            }
        }
    }
}
