namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// The name of the data log file folder the project manager creates in a new project's folder;
    /// no other code in the repository shows it, so it stands as the member is named.
    /// </summary>
    internal static class DataLogFileConst
    {
        public const string DataLogFileDirectoryName = "DataLogFileDirectoryName";
    }
}
