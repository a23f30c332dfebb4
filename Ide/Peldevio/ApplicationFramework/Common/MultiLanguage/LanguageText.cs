namespace Peldevio.ApplicationFramework.Common.MultiLanguage
{
    /// <summary>
    /// Formats of the indexed property names under which multi language resource items of list elements are stored.
    /// </summary>
    internal static class LanguageText
    {
        /// <summary>
        /// Path of a list element on the first level, e.g. "Items[2]" ({0} = list property, {1} = index).
        /// </summary>
        public const string WidgetIndexDesignerName = "{0}[{1}]";

        /// <summary>
        /// Path of a list element below an outer object, e.g. "Items[0].Texts[2]" ({0} = outer path, {1} = list property, {2} = index).
        /// </summary>
        public const string IndexOfCollectionOfOuterObject = "{0}.{1}[{2}]";

        /// <summary>
        /// Indexer appended to a property name, e.g. "[2]".
        /// </summary>
        public const string IndexerFormatString = "[{0}]";
    }
}
