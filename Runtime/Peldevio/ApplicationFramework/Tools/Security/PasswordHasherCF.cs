using System.Security.Cryptography;
using System.Text;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// This class handles password hashing.
    /// </summary>
    public class PasswordHasherCF
    {
        /// <summary>
        /// This method returns the hash of the password/key combo.
        /// </summary>
        /// <param name="password">plaintext password.</param>
        /// <param name="key">token.</param>
        /// <returns>hash of the token/key combo.</returns>
        public virtual byte[] GetPasswordHash(string password, string key)
        {
            HashAlgorithm hasher = GetHasher();
            ASCIIEncoding encoder = new ASCIIEncoding();

            if (hasher == null)
                throw new System.NullReferenceException("PasswordHasher::GetPasswordHash: hasher cannot be null");

            // Compute the hash.
            byte[] passwordHash;
            {
                byte[] keyBytes = encoder.GetBytes(key + password);

                passwordHash = hasher.ComputeHash(keyBytes);
            }

            return passwordHash;
        }

        /// <summary>
        /// perform a byte-by-byte comparison.
        /// </summary>
        /// <param name="array1">1st array of byte.</param>
        /// <param name="array2">2nd array of byte.</param>
        /// <returns>true if the 2 values are the same.</returns>
        public bool CompareByteArrays(byte[] array1, byte[] array2)
        {
            // if both array are null, it's a match.
            if (array1 == null)
            {
                if (array2 == null)
                    return true;
            }

            // if one array is null but not the other, it's not a match.
            if ((array1 == null) || (array2 == null))
                return false;

            // if the length doesn't match, it's not a match.
            if (array1.Length != array2.Length)
                return false;

            // perform comparison.
            for (int i = 0; i < array1.Length; i++)
            {
                if (array1[i] != array2[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// returns the kind of hash algorithm we're going to use.
        /// </summary>
        /// <returns></returns>
        private HashAlgorithm GetHasher()
        {
            return SHA1.Create();
        }
    }
}
