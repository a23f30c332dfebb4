namespace Resources
{
	/// <summary>
	/// The engine's log and assertion messages.
	/// </summary>
	internal static class LogMessagesResources
	{
		internal const string Assert_Arguments = "An argument is null.";

		internal const string ModuleConfigurationToXmlWriter_FailedThreadShouldTerminate = "Writing the module configuration failed; the thread is ended.";
	}
}
