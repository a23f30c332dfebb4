namespace Peldevio.ApplicationFramework.Tools.Recipe
{
	/// <summary>
	/// Values are explicit, so persisted numbers stay stable; add new types at the end with new
	/// numbers.
	/// </summary>
	public enum DataType
	{
		/// <summary>
		/// Represents a bool primitive
		/// </summary>
		Bool = 0,

		/// <summary>
		/// Represents an Int16 primitive
		/// </summary>
		Int16 = 1,

		/// <summary>
		/// Represents an Int32 primitive
		/// </summary>
		Int32 = 2,

		/// <summary>
		/// Represents a Single primitive
		/// </summary>
		Single = 3,

		/// <summary>
		/// Represents a Double primitive
		/// </summary>
		Double = 4,

		/// <summary>
		/// Represents a string primitive
		/// </summary>
		String = 5,

		/// <summary>
		/// Represents a UInt16 primitive
		/// </summary>
		UInt16 = 6,

		/// <summary>
		/// Represents a UInt32 primitive
		/// </summary>
		UInt32 = 7,

		/// <summary>
		/// Represents a DateTime primitive
		/// </summary>
		DateTime = 8,
	}
}
