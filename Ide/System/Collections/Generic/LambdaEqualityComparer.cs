namespace System.Collections.Generic
{
	/// <summary>
	/// An equality comparer made of two functions: one that tells whether two items are equal, one
	/// that gives an item's hash code (equal items must get equal hash codes).
	/// </summary>
	/// <typeparam name="T">The type of the compared items.</typeparam>
	public sealed class LambdaEqualityComparer<T> : IEqualityComparer<T>
	{
		private readonly Func<T, T, bool> equals;
		private readonly Func<T, int> hash;

		public LambdaEqualityComparer(Func<T, T, bool> equals, Func<T, int> hash)
		{
			this.equals = equals;
			this.hash = hash;
		}

		public bool Equals(T x, T y)
		{
			return equals(x, y);
		}

		public int GetHashCode(T obj)
		{
			return hash(obj);
		}
	}
}
