namespace Peldevio.ApplicationFramework.Tools.WelcomeScreen
{
    /// <summary>
    /// The message numbers the welcome screen logs its failures under. No table of their texts
    /// stands in the repository, so each number is logged as itself.
    /// </summary>
    internal static class CoreMesgNumIde
    {
        /// <summary>Showing the welcome screen as a dialog failed.</summary>
        public const string C20005 = "C20005";

        /// <summary>Uploading a project from a target failed.</summary>
        public const string C20111 = "C20111";
    }
}
