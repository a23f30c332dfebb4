namespace Peldevio.ApplicationFramework.Tools.ProjectManager.TargetSupport
{
    /// <summary>
    /// Reads a project file and reports how its target is supported: enabled, temporarily enabled
    /// or not at all.
    /// </summary>
    internal interface ITargetSupportChecker
    {
        /// <summary>
        /// Checks if the given target is enabled or temporary enabled in the given project file
        /// </summary>
        /// <param name="peldevioProjectFile"></param>
        /// <returns></returns>
        TargetTypeSupport GetTargetTypeSupport(string peldevioProjectFile);
    }
}
