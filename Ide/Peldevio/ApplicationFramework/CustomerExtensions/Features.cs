namespace Peldevio.ApplicationFramework.CustomerExtensions
{
    /// <summary>
    /// The external (licence) ids of the customer extension features that read them from here.
    /// </summary>
    internal enum Features
    {
        /// <summary>
        /// No licence id for the side-by-side installation info feature is given anywhere: 0, which no
        /// licence grants.
        /// </summary>
        ExtensionSideBySideInstallationFeature = 0
    }
}
