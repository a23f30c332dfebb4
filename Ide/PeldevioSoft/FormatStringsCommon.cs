// Stands in for the lookup of the code's hidden format strings: their text is not in the sources, so each lookup hands back what it is given (the index, as text).
using System.Globalization;

namespace PeldevioSoft
{
    /// <summary>
    /// Tables of hidden format strings. No table is held: each entry is its index as text.
    /// </summary>
    public static class FormatStringsCommon
    {
        /// <summary>
        /// The format strings of the XAML namespace manager.
        /// </summary>
        public static readonly HiddenStrings xamlNamespaceManagerStrs = new HiddenStrings();

        /// <summary>
        /// A table of hidden strings, read by index.
        /// </summary>
        public sealed class HiddenStrings
        {
            /// <summary>
            /// Returns the given index as text.
            /// </summary>
            public string this[int index]
            {
                get { return index.ToString(CultureInfo.InvariantCulture); }
            }
        }
    }
}
