namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    /// <summary>
    /// The multi language designer's project item.
    /// </summary>
    internal static class MultiLanguageProjectItemTemplate
    {
        /// <summary>
        /// Name of the multi language project item (the name the multi language tool carries in the runtime).
        /// </summary>
        public const string DefaultFileName = "MultiLanguage";
    }
}
