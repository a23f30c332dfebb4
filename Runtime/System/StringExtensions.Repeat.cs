namespace System
{
    using Globalization;
    using IO;
    using Linq;
    using Text;

    /// <summary>
    /// Contains string extension methods.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Format using <see cref="CultureInfo.CurrentCulture">Current Culture</see>.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The args.</param>
        /// <returns>Formatted string.</returns>
        public static string CurrentCultureFormat(this string format, params object[] args)
        {
            return string.Format(CultureInfo.CurrentCulture, format, args);
        }

        /// <summary>
        /// Format using <see cref="CultureInfo.InvariantCulture">Invariant Culture</see>.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The args.</param>
        /// <returns>Formatted string.</returns>
        public static string InvariantFormat(this string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        /// <summary>
        /// Removes all whitespaces in the given string.
        /// </summary>
        /// <param name="source">The string where whitespaces should be removed.</param>
        public static string RemoveWhiteSpaces(this string source)
        {
            return new string(source.Where(c => !char.IsWhiteSpace(c)).ToArray());
        }
    }
}
