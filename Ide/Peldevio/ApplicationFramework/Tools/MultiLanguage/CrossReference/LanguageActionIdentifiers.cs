namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.CrossReference
{
    public static class LanguageActionIdentifiers
    {
        /// <summary>
        /// CategoryNames identify the type of the Cross-Reference.
        /// </summary>
        public static readonly string CategoryName = "Actions";
    }
}
