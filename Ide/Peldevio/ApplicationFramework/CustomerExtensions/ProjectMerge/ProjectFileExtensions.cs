namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge
{
    /// <summary>
    /// Names of project files the project file merge reads besides the project file.
    /// </summary>
    internal static class ProjectFileExtensions
    {
        // The terminal settings file the project factory writes in each project folder.
        public const string TerminalExtension = Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectFactory.TerminalSettingsFile;
    }
}
