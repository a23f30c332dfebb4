using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    /// <summary>
    /// The names and separators the alarm items' import and export read and write.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// The names the alarm's default text is looked up under as a text entry; no other code
        /// shows them, so they stand as the members are named.
        /// </summary>
        public const string DefaultText = nameof(DefaultText);

        public const string LocaleNeutralText = nameof(LocaleNeutralText);

        /// <summary>
        /// Joins a dynamic text part's data connection and text group.
        /// </summary>
        public const char DelimiterDot = '.';

        /// <summary>
        /// A data connection to a tag starts with the tags' root.
        /// </summary>
        public const string SymbolPrefix = StringConstants.TagsRoot;

        /// <summary>
        /// Joins an alarm's group and display name, as the alarm item names itself.
        /// </summary>
        public const string PathSeparator = "_";
    }
}
