namespace Peldevio.ApplicationFramework.Common.Constants
{
    /// <summary>
    /// Names of files and folders in a project's build output.
    /// </summary>
    public static class ProjectFolders
    {
        public static class Fonts
        {
            /// <summary>
            /// The build file the IDE's symbol service writes the symbol archive's encrypted hash to;
            /// the runtime verifies Symbols.zip against the file it reads under this name.
            /// </summary>
            public const string FontsFolderName = "Symbols.vr";
        }
    }
}
