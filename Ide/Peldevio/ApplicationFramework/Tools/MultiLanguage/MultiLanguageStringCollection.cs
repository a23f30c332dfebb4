namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    /// <summary>
    /// Names used when a project's duplicate multi language keys are removed (no value shows in the code: each is its own name).
    /// </summary>
    internal static class MultiLanguageStringCollection
    {
        public const string LanguageFilePrefix = "LanguageFilePrefix";
        public const string ObjectKeyField = "ObjectKeyField";
        public const string FormatObjectKeyField = "FormatObjectKeyField";
        public const string RemoveLogMessage = "RemoveLogMessage";
    }
}
