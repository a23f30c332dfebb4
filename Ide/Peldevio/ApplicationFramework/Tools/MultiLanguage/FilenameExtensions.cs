namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    /// <summary>
    /// File name extensions of the multi language files.
    /// </summary>
    internal static class FilenameExtensions
    {
        /// <summary>
        /// Extension of a core language binary file ("LCF").
        /// </summary>
        public const string CoreLanguageBinaryLCF = ".lcf";
    }
}
