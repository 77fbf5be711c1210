/*
 * The portal protocol's encryption: AES under the app secret's UTF-8 bytes, PKCS7 padding,
 * UTF-8 text, Base64 on the wire.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace GardeVio.Common
{
	/// <summary>
	/// Turns UTF-8 text into Base64 AES ciphertext and back; both directions get their cipher from
	/// Create, so the same secret and mode must be used on each side.
	/// </summary>
	public static class AES
	{
		public static string Encrypt(string text, string key, CipherMode mode)
		{
			byte[] plain = Encoding.UTF8.GetBytes(text);
			using (Aes aes = Create(key, mode))
			using (ICryptoTransform encryptor = aes.CreateEncryptor())
			{
				return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
			}
		}

		public static string Decrypt(string base64, string key, CipherMode mode)
		{
			byte[] cipher = Convert.FromBase64String(base64);
			using (Aes aes = Create(key, mode))
			using (ICryptoTransform decryptor = aes.CreateDecryptor())
			{
				return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
			}
		}

		private static Aes Create(string key, CipherMode mode)
		{
			Aes aes = Aes.Create();
			// The secret's UTF-8 length must be 16, 24 or 32 bytes or this setter throws; a
			// 32-character ASCII secret gives AES-256.
			aes.Key = Encoding.UTF8.GetBytes(key);
			// Sixteen zero bytes; ECB mode ignores the IV.
			aes.IV = new byte[16];
			aes.Mode = mode;
			aes.Padding = PaddingMode.PKCS7;
			return aes;
		}
	}
}
