/*
 * Encrypts and decrypts strings with Rijndael in CBC mode, producing and reading Base64 text, and
 * exposes both directions only through Cryptic. Each direction derives the same 256-bit key from
 * the password and salt constants through PasswordDeriveBytes with SHA1 and two iterations, and
 * uses the vector constant's ASCII bytes as the IV. Text encrypted here therefore decrypts only
 * while all of these constants stay the same. Empty or whitespace-only input is returned as is,
 * and any failure yields an empty string.
 */
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System;

namespace RENBEMEX.OMS.Common
{
	public class Cryption
	{
		private const string PseudoPassword = "PSEUDO_PASSWORD_PLACEHOLDER";
		private const string AlgoPassword = "SALT_PLACEHOLDER";
		private const string HashAlgorithm = "SHA1";
		private const int PasswordIterations = 2;
		/// <summary>
		/// CreateEncryptor and CreateDecryptor need this string's ASCII bytes to be exactly one
		/// 16-byte block, the default Rijndael block size.
		/// </summary>
		private const string Vector = "IV_PLACEHOLDER16";
		/// <summary>
		/// KeySize/8 asks the derivation for 256/8 = 32 key bytes.
		/// </summary>
		private const int KeySize = 256;

		private static String Encrypt(string script) 
		{ 
			if(script.Trim().Length == 0) 
			{ 
				return script; 
			} 
						
			try 
			{ 
				byte[] vectorBytes = Encoding.ASCII.GetBytes(Vector); 
				byte[] saltValueBytes = Encoding.ASCII.GetBytes(AlgoPassword); 
				byte[] clearBytes = Encoding.UTF8.GetBytes(script); 

				// Decrypt repeats these arguments exactly, so both sides derive identical key
				// bytes; changing any constant makes earlier ciphertext decrypt to "".
				PasswordDeriveBytes password = new PasswordDeriveBytes(PseudoPassword, saltValueBytes, HashAlgorithm, PasswordIterations); 
				byte[] KeyBytes = password.GetBytes(KeySize/8); 
				RijndaelManaged SymmetricKey = new RijndaelManaged(); 
				// With the default PKCS7 padding, the output is a whole number of 16-byte blocks:
				// a 5-byte input gives 16 cipher bytes, which become 24 Base64 characters.
				SymmetricKey.Mode = CipherMode.CBC;

				ICryptoTransform encryptor = SymmetricKey.CreateEncryptor(KeyBytes, vectorBytes); 
				MemoryStream memStream = new MemoryStream(); 
				CryptoStream crypStream = new CryptoStream(memStream, encryptor, CryptoStreamMode.Write); 

				crypStream.Write(clearBytes, 0, clearBytes.Length);
				// FlushFinalBlock writes the padded last block; without it that block would be
				// missing from memStream.
				crypStream.FlushFinalBlock(); 
					
				// The bytes are taken out of memStream before the streams are closed.
				byte[] cipherBytes = memStream.ToArray();
				memStream.Close(); 
				crypStream.Close(); 

				return Convert.ToBase64String(cipherBytes);

			} 
			catch 
			{
				return "";
			}
		}

		private static String Decrypt(string cryptScript) 
		{ 
			if(cryptScript.Trim().Length == 0) 
			{ 
				return cryptScript; 
			} 
						
			try 
			{ 
				byte[] vectorBytes = Encoding.ASCII.GetBytes(Vector); 
				byte[] saltValueBytes = Encoding.ASCII.GetBytes(AlgoPassword); 
				byte[] cipherText = Convert.FromBase64String(cryptScript); 
		 
				PasswordDeriveBytes password = new PasswordDeriveBytes(PseudoPassword, saltValueBytes, HashAlgorithm, PasswordIterations); 
				byte[] KeyBytes = password.GetBytes(KeySize/8); 
				RijndaelManaged SymmetricKey = new RijndaelManaged(); 
				SymmetricKey.Mode = CipherMode.CBC;

				ICryptoTransform decryptor = SymmetricKey.CreateDecryptor(KeyBytes, vectorBytes); 
				MemoryStream memStream = new MemoryStream(cipherText); 
				CryptoStream crypStream = new CryptoStream(memStream, decryptor, CryptoStreamMode.Read); 

				// The plaintext is never longer than the padded ciphertext, so a buffer of
				// cipherText.Length bytes is enough, and only the DecryptedCount bytes actually
				// read are decoded.
				byte[] plainBytes = new byte[cipherText.Length];
				int DecryptedCount = crypStream.Read(plainBytes, 0, plainBytes.Length); 

				memStream.Close(); 
				crypStream.Close();

				return Encoding.UTF8.GetString(plainBytes, 0, DecryptedCount);

			} 
			catch 
			{
				return "";
			}
		}


		/// <summary>
		/// The flag chooses the direction: true encrypts and false decrypts, and both follow the
		/// empty-input and failure rules above.
		/// </summary>
		public static string Cryptic(string anyString, bool encrypt)
		{
			if(encrypt) 
			{
				return Encrypt(anyString);
			}
			else 
			{
				return Decrypt(anyString);
			}
		}
	}
}
