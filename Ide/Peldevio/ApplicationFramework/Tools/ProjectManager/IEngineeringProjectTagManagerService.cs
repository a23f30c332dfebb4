using System;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// The project's tags as the project manager reaches them once a project has loaded.
    /// </summary>
    public interface IEngineeringProjectTagManagerService
    {
        /// <summary>
        /// Reports the tag types the loaded project holds.
        /// </summary>
        void NotifyLoadedTagTypes();

        /// <summary>
        /// Once the current load is done, writes the minimum tag file under fileName in the project
        /// folder when it is absent, waiting at most timeout for the tags.
        /// </summary>
        void AfterThisLoadGenerateMinimumTagFileIfFileIsAbsent(string fileName, TimeSpan timeout);
    }

    /// <summary>
    /// The minimum tag file of a project.
    /// </summary>
    internal static class MinimumTagFile
    {
        // No code shows the file's name; it stands as the member is named.
        public const string FileName = "MinimumTagFile";
    }
}
