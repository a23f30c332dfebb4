using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    /// <summary>
    /// The texts of the translation files' columns.
    /// </summary>
    internal static class ResourceStrings
    {
        /// <summary>
        /// The header of the reference text column.
        /// </summary>
        public static string ReferenceText => TextsCF.ReferenceText;
    }
}
