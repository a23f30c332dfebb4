namespace Peldevio.ApplicationFramework.CustomerExtensions
{
    /// <summary>
    /// The internal ids (Guid texts) of the customer extension features that read them from here.
    /// </summary>
    internal static class Guids
    {
        /// <summary>
        /// The side-by-side installation info feature; no code shows its id, so it has one of its own.
        /// </summary>
        public const string ExtensionSideBySideInstallationFeatureGuid = "A5AE902E-B688-4FD7-AF2F-93E20A535886";
    }
}
