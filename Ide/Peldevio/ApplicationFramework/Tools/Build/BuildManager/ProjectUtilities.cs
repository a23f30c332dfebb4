namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager
{
    /// <summary>
    /// Names of files the build keeps in the project folder.
    /// </summary>
    internal static class ProjectUtilities
    {
        /// <summary>
        /// The marker file that holds the version of the IDE that last built the project.
        /// </summary>
        public const string DontRemoveDeletedSignFileName = "DontRemoveDeletedSign";
    }
}
