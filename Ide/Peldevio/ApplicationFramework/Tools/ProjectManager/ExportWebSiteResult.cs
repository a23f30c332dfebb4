namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Results an export names in its log; no code shows their text, each stands as its own name.
    /// </summary>
    internal static class ExportWebSiteResult
    {
        public const string ExportWebSiteAndNotCopyResult = "ExportWebSiteAndNotCopyResult";
    }
}
