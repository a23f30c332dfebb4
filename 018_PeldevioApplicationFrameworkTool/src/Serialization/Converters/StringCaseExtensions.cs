namespace System
{
    /// <summary>
    /// Case-insensitive string helpers the controller file converters call.
    /// </summary>
    internal static class StringCaseExtensions
    {
        /// <summary>
        /// Replaces every occurrence of <paramref name="oldValue"/>, compared ordinally ignoring case.
        /// </summary>
        public static string ReplaceCaseInsensitive(this string source, string oldValue, string newValue)
        {
            var result = new Text.StringBuilder();
            int start = 0;
            int index;
            while ((index = source.IndexOf(oldValue, start, StringComparison.OrdinalIgnoreCase)) >= 0)
            {
                result.Append(source, start, index - start).Append(newValue);
                start = index + oldValue.Length;
            }

            return result.Append(source, start, source.Length - start).ToString();
        }

        /// <summary>
        /// Whether <paramref name="value"/> occurs in <paramref name="source"/>, compared ordinally ignoring case.
        /// </summary>
        public static bool ContainsOrdinalIgnoreCase(this string source, string value)
        {
            return source.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
