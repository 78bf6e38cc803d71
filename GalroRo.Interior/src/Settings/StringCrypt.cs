using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GalroRo.Interior.Settings
{
	/// <summary>
	/// Encrypts setting values with a key string: AES with the key and IV derived from the key
	/// (PBKDF2 over a random salt), stored as Base64 of salt and cipher text.
	/// </summary>
	public static class StringCrypt
	{
		private const int SALT_SIZE = 16;
		private const int ITERATIONS = 1000;

		/// <summary>
		/// Encrypts the text with the key; an empty text stays empty.
		/// </summary>
		public static string Encrypt(this string strPlain, string strKey)
		{
			if (strPlain.Length == 0)
				return string.Empty;

			byte[] abSalt = new byte[SALT_SIZE];

			using (RandomNumberGenerator rngSalt = RandomNumberGenerator.Create())
				rngSalt.GetBytes(abSalt);

			using (MemoryStream msOut = new MemoryStream())
			{
				msOut.Write(abSalt, 0, abSalt.Length);
				using (SymmetricAlgorithm saCrypt = CreateAlgorithm(strKey, abSalt))
				using (ICryptoTransform ictEncrypt = saCrypt.CreateEncryptor())
				using (CryptoStream csOut = new CryptoStream(msOut, ictEncrypt, CryptoStreamMode.Write))
				{
					byte[] abPlain = Encoding.UTF8.GetBytes(strPlain);

					csOut.Write(abPlain, 0, abPlain.Length);
					csOut.FlushFinalBlock();
					return Convert.ToBase64String(msOut.ToArray());
				}
			}
		}

		/// <summary>
		/// Decrypts text made by Encrypt with the same key; an empty text stays empty.
		/// </summary>
		public static string Decrypt(this string strCipher, string strKey)
		{
			if (strCipher.Length == 0)
				return string.Empty;

			byte[] abData = Convert.FromBase64String(strCipher);
			byte[] abSalt = new byte[SALT_SIZE];

			Array.Copy(abData, abSalt, SALT_SIZE);
			using (SymmetricAlgorithm saCrypt = CreateAlgorithm(strKey, abSalt))
			using (ICryptoTransform ictDecrypt = saCrypt.CreateDecryptor())
			{
				byte[] abPlain = ictDecrypt.TransformFinalBlock(abData, SALT_SIZE, abData.Length - SALT_SIZE);

				return Encoding.UTF8.GetString(abPlain);
			}
		}

		private static SymmetricAlgorithm CreateAlgorithm(string strKey, byte[] abSalt)
		{
			SymmetricAlgorithm saCrypt = Aes.Create();

			using (Rfc2898DeriveBytes rdbKey = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(strKey), abSalt, ITERATIONS))
			{
				saCrypt.Key = rdbKey.GetBytes(32);
				saCrypt.IV = rdbKey.GetBytes(16);
			}
			return saCrypt;
		}
	}
}
