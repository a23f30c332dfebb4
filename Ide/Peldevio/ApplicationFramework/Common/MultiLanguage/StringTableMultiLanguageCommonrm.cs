namespace Peldevio.ApplicationFramework.Common.MultiLanguage
{
    /// <summary>
    /// Texts of the common multi language functions.
    /// </summary>
    internal static class StringTableMultiLanguageCommonrm
    {
        /// <summary>
        /// Property name of a multi text element, e.g. "Texts[2]" ({0} = property, {1} = index).
        /// </summary>
        public const string MultiTextDownLevelIndexPropertyNameFormat = "{0}[{1}]";
    }
}
