namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Determines if a string should be part of the translation or not
    /// </summary>
    public enum MultiLanguageImportStrategyEnum
    {
        /// <summary>
        /// The key does not exist in the specified default language file (e.g. DE-de)
        /// </summary>
        Key,

        /// <summary>
        /// The current language (text) is different from the default language (e.g. DE-de)
        /// </summary>
        ReferenceText
    }
}
