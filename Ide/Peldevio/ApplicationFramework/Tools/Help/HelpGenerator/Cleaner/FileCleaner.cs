/*
 * Reduces a help file's lines to its body and html tag lines, a block of lines found by empty-tag
 * tests, and any keep blocks, then rewrites named anchors. CleanUpFile scans the lines once with
 * IsEmptyString to find that block's bounds, walks them again to pick what to copy, and passes the
 * kept lines to FormatNamedAnchers, which works on them joined as one string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Common;

namespace Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Cleaner
{
    internal sealed class FileCleaner
    {
        /// <summary>
        /// Regex fragments for tags with no content; the [\s*] class matches one whitespace
        /// character or an asterisk.
        /// </summary>
        private static readonly string[] UselessHtmlTags = new[]
                                                               {
                                                                   @"<p[\s*]/>",
                                                                   "<p></p>",
                                                                   "<H1/>",
                                                                   "<H1></H1>",
                                                                   @"<a[\s*]/>",
                                                                   @"<H2[\s*]/>",
                                                                   "<H2></H2>",
                                                                   @"<H3[\s*]/>",
                                                                   "<H3></H3>"
                                                               };
        /// <summary>
        /// The lookarounds are not consumed, so a match is only the anchor name in group 1, while
        /// group 2, captured inside the lookahead, is the link text; since . does not cross line
        /// breaks, a match stays on one line.
        /// </summary>
        private static readonly Regex NamedAnchorRegex = new Regex(@"(?<=\<a name="")(.*)(?=""\>(.*)\</a\>)",RegexOptions.IgnoreCase);

        public List<string> CleanUpFile(string[] content)
        {
            // Both stay -1 when no line qualifies, and then the range test below is false for
            // every index.
            int previousEmptyEntries = -1;
            int lastEmptyEntry = -1;

            for (int i = 0; i < content.Length; i += 1)
            {
                string fileLine = content[i];
                // The first line accepted with no tag opens the range and resets its end; each
                // later line accepted with the empty paragraph tag moves the end to that line.
                if (previousEmptyEntries == -1 && IsEmptyString(fileLine, String.Empty))
                {
                    previousEmptyEntries = i;
                    lastEmptyEntry = i;
                }

                if (IsEmptyString(fileLine, XmlTagBook.EMPTY_PARAGRAPH_TAG))
                {
                    lastEmptyEntry = i;
                }
            }
            List<string> output = new List<string>();

            // True from a keep start line through its end line; those lines and all between are
            // copied unchanged, bypassing every other test.
            bool keepXmlTags = false;
            for (int i = 0; i < content.Length; i += 1)
            {
                string lineLowerCase = content[i].TrimStart().ToLowerInvariant();

                if (!keepXmlTags && lineLowerCase.StartsWith(XmlTagBook.CLEANER_TAG_KEEP_START_FORMAT))
                {
                    output.Add(content[i]);
                    keepXmlTags = true;
                    continue;
                }
                if (keepXmlTags)
                {
                    output.Add(content[i]);
                    if (lineLowerCase.StartsWith(XmlTagBook.CLEANER_TAG_KEEP_END_FORMAT))
                    {
                        keepXmlTags = false;
                    }
                    continue;
                }

                if (i >= previousEmptyEntries && i <= lastEmptyEntry)
                {
                    output.Add(content[i]);
                    continue;
                }

                // Outside keep blocks and the range, only lines starting with the body or html tag
                // are kept.
                if (lineLowerCase.StartsWith(XmlTagBook.CLEANER_TAG_BODY))
                {
                    output.Add(content[i]);
                }
                if (lineLowerCase.StartsWith(XmlTagBook.CLEANER_TAG_HTML))
                {
                    output.Add(content[i]);
                }
            }

            output = new List<string>(FormatNamedAnchers(output));
            return output;
        }

        /// <summary>
        /// Example: in &lt;a name="abc"&gt;Text&lt;/a&gt; only abc is replaced, by the format
        /// applied to abc without the keyword prefix, uppercased, and to Text; the rest of the line
        /// stays.
        /// </summary>
        private static IEnumerable<string> FormatNamedAnchers(IEnumerable<string> content)
        {
            string all = String.Join(Environment.NewLine, content);
            // Each match is replaced only at its own position, not every copy of its text.
            all = NamedAnchorRegex.Replace(all, item => string.Format(XmlTagBook.NAMED_ANCHOR_REPLACE_FORMAT,
                        item.Groups[1].Value.Replace(XmlTagBook.KEYWORD_KEY_PREFIX, String.Empty).ToUpper(),
                        item.Groups[2].Value));

            return all.Split(new[] { Environment.NewLine},StringSplitOptions.None).ToList();
        }

        /// <summary>
        /// True when the lowercased line matches, ignoring case, a pattern built from the tag,
        /// inserted as regex text, and an entry of UselessHtmlTags.
        /// </summary>
        private static bool IsEmptyString(string line, string tag)
        {
            line = line.ToLowerInvariant();

            foreach (string s in UselessHtmlTags)
            {
                // The tag patterns are built as strings and tested as regular expressions.
                string xmlTag = String.Format(@"^([\s\t]*?)({0})[\s\t]*?$", tag, s);
                string ignoreCaseXmlTag = String.Format(@"^[ \t\n]*?{0}[ \t\n]*?{1}[ \t\n]*?$", tag, s);
                if (Regex.IsMatch(line, xmlTag, RegexOptions.IgnoreCase) || Regex.IsMatch(line, ignoreCaseXmlTag, RegexOptions.IgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
