namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// The folder and file-extension names the project manager core reads; no other code in the
    /// repository shows them, so they stand as the members are named.
    /// </summary>
    internal static class Constants
    {
        public const string TerminalAssemblyFolderName = "TerminalAssemblyFolderName";
        // The artifacts folder CompressedProjectGenerator's remarks name.
        public const string ArtifactFolderName = ".artifacts";
        public const string AxmlFileExtension = "AxmlFileExtension";
        public const string AxdlFileExtension = "AxdlFileExtension";
        public const string ApdbFileExtension = "ApdbFileExtension";
        public const string XboProjectFileExtension = "XboProjectFileExtension";
        public const string XbtProjectFileExtension = "XbtProjectFileExtension";
        public const string XbdProjectFileExtension = "XbdProjectFileExtension";
        // No code shows how long the minimum tag file may take; chosen here.
        public static readonly System.TimeSpan MinimumTagFileGenerationTimeout = System.TimeSpan.FromSeconds(30);
    }
}
