namespace Core.Utility.ToolsCommon
{
	/// <summary>
	/// The messages of the IDE's tool manager and tools (log lines and assertion texts).
	/// </summary>
	internal static class Resource
	{
		internal const string ErrMefCatalogNotInitialized = "The MEF catalog service and the application are required.";

		internal const string ServiceNotAvailableError = "A service a tool needs is not available.";

		internal const string ToolManagerStopError = "Stopping the tool {0} failed.";

		internal const string ToolManagerStopWatch = "Tool manager start - {0}ms";

		internal const string ToolRunStopWatch = "Run tools - {0}ms";

		internal const string ToolRunStopWatch1 = "Run - {0}ms - ";

		internal const string ToolInitializeStopWatch = "Initialize tools - {0}ms";

		internal const string ToolInitializeStopWatch1 = "Initialize - {0}ms - ";

		internal const string ToolRegisterServicesStopWatch = "Register services of tools - {0}ms";

		internal const string ToolRegiserServicesStopWatch1 = "Register services - {0}ms - ";

		internal const string ToolRegisterFeatureAccessStopWatch = "Register feature access of tools - {0}ms";

		internal const string ToolRegisterFeatureAccessStopWatch1 = "Register feature access - {0}ms - ";

		internal const string ProjectValidatorIdeErrProjectValidatorIdeServiceNotFound = "The project validator service was not found.";
	}
}
