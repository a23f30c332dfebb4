namespace Peldevio.ApplicationFramework.Tools.Build
{
    /// <summary>
    /// Names of what the .NET build of a project leaves beside its module. No other file of the
    /// repository reads them, so each is the member's own name.
    /// </summary>
    internal static class ApplicationFrameworkBuildConstants
    {
        /// <summary>
        /// The file, beside the module, in which the build records its state for code completion.
        /// </summary>
        public const string BuildStatusFile = "BuildStatus";

        /// <summary>
        /// What follows the project's short name in the path of the built module.
        /// </summary>
        public const string ExpectedSubPath = "ExpectedSubPath";
    }
}
