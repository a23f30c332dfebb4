namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Folder names of a project's build output (named in CompressedProjectGenerator's remarks).
    /// </summary>
    internal static class ApplicationDevelopmentConstants
    {
        /// <summary>The output folder (OutDir) inside the project folder.</summary>
        public const string OutputDirectory = ".neoapp";
    }
}
