namespace Peldevio.ApplicationFramework.RuntimeControl
{
	/// <summary>
	/// Names of the runtime tools as the IDE shows them.
	/// </summary>
	public static class RuntimeToolsTexts
	{
		/// <summary>
		/// The name of the debugger tool.
		/// </summary>
		public const string DebugName = "DebugName";
	}
}
