namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Where the transfer program runs: it is started from its own folder inside the exported
    /// folder, and the application package lies in the folder above (as the vNext copy of the
    /// transfer copier writes the package path), so the working area's root is its parent folder.
    /// </summary>
    internal static class HostingEnvironment
    {
        public const string RootOfWorkingArea = "..";
    }
}
