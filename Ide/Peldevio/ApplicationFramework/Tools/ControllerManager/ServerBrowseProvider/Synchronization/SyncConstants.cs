namespace Peldevio.ApplicationFramework.Tools.ControllerManager.ServerBrowseProvider.Synchronization
{
    /// <summary>
    /// Names the structured tag synchronization compares paths with.
    /// </summary>
    internal static class SyncConstants
    {
        /// <summary>
        /// The first segment of the paths under the structured tags root (no code shows its text:
        /// it stands as its own name).
        /// </summary>
        public const string StructuredTagsRoot = "StructuredTagsRoot";
    }
}
