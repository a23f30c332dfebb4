using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace System
{
    /// <summary>
    /// Common string extension methods.
    /// </summary>
    public static partial class StringExtensions
    {
        /// <summary>
        /// True when the string equals one of the given strings (ordinal comparison).
        /// </summary>
        public static bool EqualsAny(this string source, IEnumerable<string> values)
        {
            return values.Contains(source);
        }

        /// <summary>
        /// string.Equals ignoring case (ordinal).
        /// </summary>
        public static bool EqualsIgnoreCase(this string source, string other)
        {
            return string.Equals(source, other, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// string.Contains ignoring case (ordinal).
        /// </summary>
        public static bool ContainsIgnoreCase(this string source, string value)
        {
            return source.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Standardized way to display a formatted message in the
        /// CurrentCulture.
        /// </summary>
        /// <param name="format">String with the format specified.</param>
        /// <param name="args">Arguments to bind into the format string.</param>
        /// <returns>Formatted string with the arguments passed in to the 
        /// parameter.</returns>
        public static string CurrentCultureFormat(this string format, params object[] args)
        {
            return string.Format(CultureInfo.CurrentCulture, format, args);
        }

        /// <summary>
        /// Standardized way to display a formatted message in the
        /// InvariantCulture.
        /// </summary>
        /// <param name="format">String with the format specified.</param>
        /// <param name="args">Arguments to bind in to the format string.</param>
        /// <returns>Formatted string with the arguments passed in to the 
        /// parameter.</returns>
        public static string InvariantFormat(this string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        /// <summary>
        /// Quotes a piece of text in quotes.
        /// </summary>
        /// <param name="text">Initial text block</param>
        /// <returns>Standardized quoted text.</returns>
        public static string ToQuoted(this string text)
        {
            return "\"" + text + "\"";
        }

        /// <summary>
        /// Removes all whitespaces in the given string.
        /// </summary>
        /// <param name="source">The string where whitespaces should be removed.</param>
        public static string RemoveWhiteSpaces(this string source)
        {
            return new string(source.Where(c => !char.IsWhiteSpace(c)).ToArray());
        }

        /// <summary>
        /// Parses a version; an unparsable or null text gives 0.0 (the IDE sources' StringExtensions.ToVersion, which
        /// stays out as it repeats this class).
        /// </summary>
        public static Version ToVersion(this string version)
        {
            Version v;
            Version.TryParse(version, out v);
            return v ?? new Version();
        }
    }
}
