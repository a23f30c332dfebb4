namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Where a project's resources are kept (see <see cref="PeldevioApplication.ResourcesPath"/>).
    /// </summary>
    public static class ResourcesHandling
    {
        /// <summary>
        /// The folder of the resources, beside the executable.
        /// </summary>
        public const string ResourcesDirectory = "Resources";
    }
}
