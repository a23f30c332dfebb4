/*
 * Provides two hash functions: a shift-and-xor mix over a string's characters, and a 17/23
 * multiplicative combiner over arbitrary fields.
 */
namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public static class HashCodeHelper
    {
        public static int GetHashCode(string buffer)
        {
			uint hash = 0;
            // An empty string hashes to 0, and reading Length on a null string throws.
            for (int i = 0; i < buffer.Length; i++)
            {
                hash += buffer[i];
                hash += (hash << 10);
                hash ^= (hash >> 6);
            }

            hash += (hash << 3);
            hash ^= (hash >> 11);
            hash += (hash << 15);
            return (int)hash;
        }

        public static int GetHashCode(params object[] fields)
        {
            unchecked // Overflow is fine, just wrap
            {
                int hash = 17;
                foreach (var field in fields)
                    hash = hash * 23 + (field != null ? field.GetHashCode() : 0);
                return hash;
            }
        }
    }
}
