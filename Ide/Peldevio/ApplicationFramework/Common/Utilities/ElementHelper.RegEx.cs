namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public static partial class ElementHelper
    {
        /// <summary>
        /// Matches the property name at the start of an indexed property name, e.g. "Texts" of "Texts[2]".
        /// </summary>
        public const string RegExFirstChar = @"^\w+";

        /// <summary>
        /// Matches the indexer of an indexed property name; group 1 holds the index, e.g. "2" of "Texts[2]".
        /// </summary>
        public const string RegExIndex = @"\[(\d+)\]";
    }
}
