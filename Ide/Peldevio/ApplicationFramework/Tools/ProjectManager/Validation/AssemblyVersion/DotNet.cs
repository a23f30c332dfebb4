namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Validation.AssemblyVersion
{
    /// <summary>
    /// Folder names of an installed .NET SDK.
    /// </summary>
    internal static class DotNet
    {
        /// <summary>
        /// The folder below the SDK root that holds one folder per shared runtime (Microsoft.NETCore.App, ...).
        /// </summary>
        public const string RuntimeFolder = "shared";
    }
}
