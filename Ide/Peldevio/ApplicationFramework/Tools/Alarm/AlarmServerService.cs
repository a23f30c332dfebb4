namespace Peldevio.ApplicationFramework.Tools.Alarm
{
	/// <summary>
	/// The alarm server's web files, which the build leaves out when no alarm viewer reaches the
	/// server by IP address and the server does not run in Server mode. No code shows their names,
	/// so they stand as the members are named.
	/// </summary>
	internal static class AlarmServerService
	{
		public const string WwwZip = nameof(WwwZip);

		public const string WwwPath = nameof(WwwPath);
	}
}
