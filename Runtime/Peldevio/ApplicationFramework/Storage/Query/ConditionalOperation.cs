namespace Peldevio.ApplicationFramework.Storage.Query
{
	/// <summary>
	/// Specifies how query conditions are combined.
	/// </summary>
	public enum ConditionalOperation
	{
		And,
		Or
	}
}
