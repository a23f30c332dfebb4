namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// The platform values the project manager starts from before a terminal is chosen.
    /// </summary>
    internal static class PlatformFactory
    {
        /// <summary>
        /// The terminal memory size until a terminal gives its own (InternalMemorySize): none is
        /// known yet.
        /// </summary>
        public const double MemSizeInMBytes = 0;
    }
}
