/*
 * Implements the encryption service as a pass-through: every method returns its input unchanged
 * and ignores the iv. Validation is ordinal equality, so hashedString must not be null.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Encryption
{
	public class NoEncryptionService
		:IEncryptionService
	{
		public string Obfuscate(string stringToObfuscate, byte[] iv)
		{
			return stringToObfuscate;
		}

		public string Deobfuscate(string stringToDeobfuscate, byte[] iv)
		{
			return stringToDeobfuscate;
		}

		public string SaltedHash(string stringToHash)
		{
			return stringToHash;
		}

		public bool ValidateSaltedHash(string hashedString, string stringToValidate)
		{
			return hashedString.Equals(stringToValidate);
		}
	}
}
