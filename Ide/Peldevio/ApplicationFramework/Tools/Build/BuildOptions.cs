namespace Peldevio.ApplicationFramework.Tools.Build
{
    /// <summary>
    /// The options of the build, kept by the IDE options service.
    /// </summary>
    public class BuildOptions
    {
        /// <summary>
        /// Whether a build looks for tags nothing uses (and offers to remove them).
        /// </summary>
        public bool CheckForUnusedTags { get; set; } = true;
    }
}
