namespace Peldevio.ApplicationFramework.CustomerExtensions.SideBySideInstallation
{
    /// <summary>
    /// Message box captions of the side-by-side installation check.
    /// </summary>
    internal static class MessageBoxTextsCF
    {
        /// <summary>
        /// No text file holds it; it stands as its own name.
        /// </summary>
        public const string ATTENTION = "ATTENTION";
    }
}
