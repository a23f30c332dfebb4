/*
 * Formats the public key token as lowercase hex with no separators; for example, the bytes 0xAB,
 * 0x01 give "ab01".
 */
using System.Security.Cryptography;


namespace System.Reflection
{
	public static class AssemblyNameExtensions
	{
		public static string GetPublicKeyTokenString(this AssemblyName assemblyName)
		{
			var token = assemblyName.GetPublicKeyToken();
			return BitConverter.ToString(token).Replace("-", "").ToLowerInvariant();
		}

	}
}
