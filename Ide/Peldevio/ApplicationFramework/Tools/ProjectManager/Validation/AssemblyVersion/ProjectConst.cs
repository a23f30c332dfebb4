namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Validation.AssemblyVersion
{
    /// <summary>
    /// File and folder names the assembly version check looks for in a build or runtime folder.
    /// </summary>
    internal static class ProjectConst
    {
        internal static class File
        {
            /// <summary>
            /// The file ending of an assembly (AssemblyUtility's mask is "*.dll").
            /// </summary>
            public const string AssemblyExtension = ".dll";
        }

        internal static class Common
        {
            /// <summary>
            /// The folder that holds the target framework (TFM) and RID sub folders; no code shows its value.
            /// </summary>
            public const string TargetFrameworkFolder = "TargetFrameworkFolder";
        }
    }
}
