namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.CrossReference
{
    /// <summary>
    /// Names of the multi-language project item metadata entries (no text is shown for them
    /// elsewhere, so each stands as its own name).
    /// </summary>
    internal static class Strings
    {
        public const string ProjectItemMetadataName = "ProjectItemMetadataName";

        public const string ProjectItemMetadataTotalLanguagesName = "ProjectItemMetadataTotalLanguagesName";

        public const string KeyboardLayoutMetaData = "KeyboardLayoutMetaData";

        // The multi-language metadata provider's category (its XML storage namespace); no code shows another.
        public const string MultiLanguageMetadataProviderXmlNameSpace = "MultiLanguageMetadataProviderXmlNameSpace";
    }
}
