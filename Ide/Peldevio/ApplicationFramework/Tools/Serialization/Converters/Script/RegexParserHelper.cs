/*
 * Provides regex tests and string builders for single lines of C# source text: using directives,
 * namespace-and-type pairs joined by a space, and comment detection. ContainsNamespace and
 * ContainsNamespaceBefore escape the dots of their namespace argument before matching.
 * ContainsBeforeOrAfter, ContainsWord and ContainsExplicitNamespace insert their argument
 * unescaped, so any regex metacharacters in it act as pattern syntax. The builders produce the
 * text that ScriptRegexParser writes into a script: "using X;" lines, dotted names joined from
 * segments, and text appended after a line's own line break.
 */
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.Script
{
    internal static class RegexParserHelper
    {
        private const string Using = "using ";
        private const string Namespace = "namespace";
        private const char NameSeparator = '.';
        private const char UsingSeparator = ';';

        /// <summary>
        /// Matches the escaped namespace, a space and the type name, for example "Old\.Ns Foo". The
        /// match must be followed by a non-word character, so a match at the very end of the line
        /// fails. A match is also rejected when "using" appears anywhere earlier on the line.
        /// </summary>
        public static bool ContainsNamespace(string line, string nameSpace, string typeName)
        {
            return Regex.IsMatch(line, $@"(?<!using\s*.*){ConcatSpaceBetween(nameSpace, typeName).EscapeSeparator()}(?=[^\w])");
        }

        public static bool ContainsNamespaceExactly(string line)
        {
            // Case-insensitive test for "using " followed by a possibly empty dotted name and a
            // semicolon, anywhere on the line.
            return Regex.IsMatch(line, $@"{Using}\s*[\w\.]*\s*;", RegexOptions.IgnoreCase);
        }

        public static bool ContainsNamespaceBefore(string line, string nameSpace)
        {
            // The escaped namespace must be followed by a non-word character, so "A.B" matches in
            // "A.B;" or "A.B.C" but not in "A.Bc". The lookbehind rejects only text that comes
            // directly after "using", with no space between.
            return Regex.IsMatch(line, $@"(?<!using){nameSpace.EscapeSeparator()}(?=[^\w])");
        }

        public static bool ContainsBeforeOrAfter(string line, string nameSpace)
        {
            // Zero-width lookahead: true when the argument starts right after "using " or
            // "namespace ".
            string pattern = $@"(?={nameSpace})";
            return Regex.IsMatch(
                    line,
                    @"(?<=using )" + pattern)
                || Regex.IsMatch(
                    line,
                    @"(?<=namespace )" + pattern);
        }

        public static bool ContainsWord(string line, string nameSpace)
        {
            // Word boundaries keep "Foo" from matching inside "FooBar".
            string word = $@"\b{nameSpace}\b";
            return Regex.IsMatch(line, word);
        }

        public static bool ContainsExplicitNamespace(string line, string nameSpace)
        {
            return Regex.IsMatch(line, nameSpace);
        }

        public static string GetUsingName(string line)
        {
            // The lazy capture yields the text between "using" plus whitespace and the next
            // semicolon, such as "Old.Ns" from "using Old.Ns;". The result is empty when nothing
            // matches.
            const string usingPattern = @"using\s+(.+?);";
            var match = Regex.Match(line, usingPattern, RegexOptions.IgnoreCase);

            return match.Success && match.Groups.Count > 0 ? match.Groups[1].Value : string.Empty;
        }

        public static string ConcatSpaceBetween(string left, string right)
        {
            return $"{left} {right}";
        }

        public static string GetNamespaceName(IEnumerable<string> namespaceName)
        {
            return string.Join(NameSeparator.ToString(), namespaceName);
        }

        public static string[] GetNamespacePath(string nameSpace)
        {
            return nameSpace.Split(NameSeparator);
        }

        public static string UsingAppend(string nameSpace)
        {
            return $"{Using}{nameSpace}{UsingSeparator}";
        }

        public static string AppendLine(string line, string append)
        {
            return line.GetNewLine() + append;
        }

        /// <summary>
        /// True for any line that is not blank and does not start with // or a block-comment
        /// marker; it does not check for the using keyword itself.
        /// </summary>
        public static bool IsUsing(string line)
        {
            if (!string.IsNullOrEmpty(line?.Trim()) 
                    && !line.IsBlockComment())
            {
                return line.IsComment() == false;
            }

            return false;
        }

        private static bool IsComment(this string line)
        {
            var trimmedLine = line.Trim();
            if (trimmedLine.StartsWith("//"))
            {
                return true;
            }

            return false;
        }

        private static bool IsBlockComment(this string line)
        {
            var trimmedLine = line.TrimStart(new char[] { });
            if (trimmedLine.StartsWith(@"/*") || trimmedLine.StartsWith(@"/**") || trimmedLine.StartsWith(@" *") 
                || trimmedLine.StartsWith(@" */") )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the first \r\n, \n or \r found in the line, or empty when there is none, in
        /// which case AppendLine joins the texts with no separator.
        /// </summary>
        private static string GetNewLine(this string line)
        {
            return Regex.Match(line, @"(\r\n|\n|\r)").Groups[1].Value;
        }

        private static string EscapeSeparator(this string nameSpace)
        {
            return nameSpace.Replace(NameSeparator.ToString(), @"\.");
        }
    }
}
