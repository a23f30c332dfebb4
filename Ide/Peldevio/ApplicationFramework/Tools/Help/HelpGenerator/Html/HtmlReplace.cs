/*
 * Substitutes settings values into HTML text. ReplaceWithContent swaps brace-wrapped names such as
 * {Key} for the matching setting's value. ReplaceWithSettings swaps every raw occurrence of each
 * key for its value.
 */
using System;
using System.Text.RegularExpressions;
using Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Common;

namespace Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Html
{
    internal sealed class HtmlReplace
    {
        private const string PlaceholderPattern = "({(\\S+?)})";
        private static readonly Regex ReplacePlaceholders = new Regex(PlaceholderPattern, RegexOptions.IgnoreCase);
        private const string Brand = "Brand";

        public string ReplaceWithContent(string input, SettingsDictionary settings)
        {
            // Placeholders are only processed when the text contains "Brand" somewhere, compared
            // case-sensitively; otherwise the input comes back unchanged.
            if (!input.Contains(Brand))
                return input;
            foreach (Match match in ReplacePlaceholders.Matches(input))
            {
                if (settings.ContainsKey(match.Groups[2].Value) == false)
                    continue;
                
                var replace = settings[match.Groups[2].Value];
                // Replace swaps every copy of the braced token at once, so later matches of the
                // same placeholder find nothing left to change.
                input = input.Replace(match.Groups[1].Value, replace);
            }
            return input;
        }

        public string ReplaceWithSettings(string input, SettingsDictionary settings)
        {
            foreach (var key in settings.Keys)
            {
                // Keys are applied in dictionary order, so a value containing another key may be
                // replaced again by a later pass.
                input = input.Replace(key, settings[key]);
            }
            return input;
        }
    }
}
