namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.MultiLanguages
{
    internal partial class MultiLanguageItemMergeCommand
    {
        // The groups of the multi-language file that are merged. No other code reads them, so
        // each stands as its own name.
        private const string GROUP_ELEMENT_SUPPORTED_LANGUAGES = nameof(GROUP_ELEMENT_SUPPORTED_LANGUAGES);
        private const string GROUP_ELEMENT_COMMON_RESOURCES = nameof(GROUP_ELEMENT_COMMON_RESOURCES);
        private const string GROUP_ELEMENT_EXTERNAL_MESSAGES = nameof(GROUP_ELEMENT_EXTERNAL_MESSAGES);
    }
}
