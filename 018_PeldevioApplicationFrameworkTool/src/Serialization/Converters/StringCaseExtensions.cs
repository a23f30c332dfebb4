namespace System
{
    /// <summary>
    /// The case-insensitive test the controller file converters call (020's StringExtensions holds the replace).
    /// </summary>
    internal static class StringCaseExtensions
    {
        /// <summary>
        /// Whether <paramref name="value"/> occurs in <paramref name="source"/>, compared ordinally ignoring case.
        /// </summary>
        public static bool ContainsOrdinalIgnoreCase(this string source, string value)
        {
            return source.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
