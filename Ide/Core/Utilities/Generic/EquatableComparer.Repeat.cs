using System.Collections.Generic;

namespace Core.Utilities.Generic
{
	/// <summary>
	/// The default comparer for IEquatables.
	/// </summary>
	/// <typeparam name="T">The type contained by the comparable.</typeparam>
	internal class EquatableComparer<T> : IEqualityComparer<T> where T : System.IEquatable<T>
	{
		/// <summary>
		/// x must not be null, since its Equals is called directly.
		/// </summary>
		bool IEqualityComparer<T>.Equals(T x, T y)
		{
			return x.Equals(y);
		}

        int IEqualityComparer<T>.GetHashCode(T x)
        {
            // A null x throws here rather than hashing to a fixed value.
            return x.GetHashCode();
        }
	}
}
