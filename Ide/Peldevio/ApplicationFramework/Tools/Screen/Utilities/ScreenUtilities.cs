namespace Peldevio.ApplicationFramework.Tools.Screen.Utilities
{
	/// <summary>
	///      Reads the screen instance (or alias) named in a screen action's object path. The screen
	///      action editor stores the chosen instance name as the object path; a path that names
	///      its screen first ("Screen.Instance") ends with the instance.
	/// </summary>
	public static class ScreenUtilities
	{
		private const char PathSeparator = '.';

		/// <summary>
		///      Gets the instance or alias name from the object path (empty for an empty path).
		/// </summary>
		public static string GetInstanceOrAliasNameFromObjectPath(string objectPath)
		{
			if (string.IsNullOrEmpty(objectPath))
			{
				return string.Empty;
			}

			return objectPath.Substring(objectPath.LastIndexOf(PathSeparator) + 1);
		}

		/// <summary>
		///      Gets the screen instance name from the object path (empty for an empty path).
		/// </summary>
		public static string GetScreenInstanceName(string objectPath)
		{
			return GetInstanceOrAliasNameFromObjectPath(objectPath);
		}
	}
}
