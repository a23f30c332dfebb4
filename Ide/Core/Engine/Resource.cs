namespace Core.Engine
{
	/// <summary>
	/// The assertion texts of the engine's application and core service classes.
	/// </summary>
	internal static class Resource
	{
		internal const string ERROR_COREAPP_NOTNULL = "The core application must not be null.";

		internal const string ERROR_TYPE_NOTNULL = "The interface type must not be null.";
	}
}
