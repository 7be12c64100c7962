/*
 * Derives a 32-byte PBKDF2 key from a password and a Base64 salt using 10,000 Rfc2898DeriveBytes
 * iterations and returns it as Base64. It also generates random 32-byte Base64 salts, so
 * GenerateSalt's output feeds DeriveKey directly.
 */
using System;
using System.Security.Cryptography;

namespace Smartphone.Core.Framework
{
	public class CryptoProvider : ICryptoProvider
	{
		private const int KeyLength = 32;
		private const int Iterations = 10000;

		public string DeriveKey(string password, string salt)
		{
			// Throws FormatException if the salt is not valid Base64.
			var saltBytes = Convert.FromBase64String(salt);
			var derivedKey = new Rfc2898DeriveBytes(password, saltBytes,
				Iterations);
			var rawKey = derivedKey.GetBytes(KeyLength);
			var encodedKey = Convert.ToBase64String(rawKey, 0, rawKey.Length);

			return encodedKey;
		}

		public string GenerateSalt()
		{
			var bytes = new byte[KeyLength];
			using (var randomGenerator = new RNGCryptoServiceProvider())
			{
				randomGenerator.GetBytes(bytes);
			}

			var encodedSalt = Convert.ToBase64String(bytes, 0, bytes.Length);

			return encodedSalt;
		}

	}
}
