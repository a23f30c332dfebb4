namespace Peldevio.ApplicationFramework.Tools.WelcomeScreen
{
    /// <summary>
    /// The strings the welcome screen tool names; no resource of this build holds them, so each
    /// stands as its own name.
    /// </summary>
    internal static class CommonStringResources
    {
        /// <summary>
        /// The welcome screen tool's name.
        /// </summary>
        public const string WelcomeScreen = "WelcomeScreen";
    }
}
