/*
 * Adapts any IEquatable<T> type into an IEqualityComparer<T> by forwarding to its own Equals and
 * GetHashCode.
 */
namespace Core.Utilities.Generic
{
	using System;
	using System.Collections.Generic; 

	public class EquatableComparer<T> : IEqualityComparer<T>
		where T : IEquatable<T>
	{
		bool IEqualityComparer<T>.Equals(T x, T y)
		{
			return x.Equals(y); 
		}

		int IEqualityComparer<T>.GetHashCode(T obj)
		{
			return obj.GetHashCode();
		}
	}
}
