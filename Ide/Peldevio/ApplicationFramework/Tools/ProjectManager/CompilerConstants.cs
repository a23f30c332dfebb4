namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Folder names of the compiler (named in CompressedProjectGenerator's remarks).
    /// </summary>
    internal static class CompilerConstants
    {
        /// <summary>The compiler's temporary folder inside the project folder.</summary>
        public const string CompilerTempDir = ".neobin";
    }
}
