using System.Linq;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Storage.Common;

namespace System
{
    public static partial class StringExtensions
    {
        /// <summary>
        /// The name with the prefix and a dot before it (a tag path), or the name alone when the
        /// prefix is empty.
        /// </summary>
        public static string AddPrefix(this string name, string prefix)
        {
            return name.AddPrefix(prefix, ".");
        }

        public static string AddPrefix(this string name, string prefix, string separator)
        {
            var nameNotNull = name;
            Assert.IsNotNullOrEmpty(nameNotNull, "name");

            Assert.IsNotNull(separator, "separator");

            if (!string.IsNullOrEmpty(prefix))
            {
                return prefix + separator + name;
            }
            return name;
        }

        public static string RemoveFieldPrefix(this string name)
        {
            var nameNotNull = name;
            Assert.IsNotNull(nameNotNull, "name");

            if (name.StartsWith(Field.FieldPrefix, StringComparison.Ordinal))
            {
                return name.Substring(Field.FieldPrefix.Length);
            }
            return name;
        }

        private const string ClassFieldPrefix = "m_";

        private const string NotNewLineRegex = @"(?<!\r)" + "\n";

        private const string NewLine = "\r\n";

        /// <summary>Adds a carriage return before each newline that lacks one.</summary>
        /// <param name="text">String of text to process.</param>
        /// <returns>Processed text.</returns>
        public static string AddCarriageReturnBeforeNewLine(this string text)
        {
            if (!text.Contains('\n'))
            {
                return text;
            }

            return System.Text.RegularExpressions.Regex.Replace(text, NotNewLineRegex, NewLine);
        }
    }
}
