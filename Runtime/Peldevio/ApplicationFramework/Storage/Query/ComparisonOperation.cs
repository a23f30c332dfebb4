namespace Peldevio.ApplicationFramework.Storage.Query
{
	/// <summary>
	/// Specifies the comparison used in a query condition.
	/// </summary>
	public enum ComparisonOperation
	{
		EqualTo,
		NotEqualTo,
		GreaterThanOrEqualTo,
		GreaterThan,
		LessThan,
		LessThanOrEqualTo,
		Like,
		NotLike
	}
}
