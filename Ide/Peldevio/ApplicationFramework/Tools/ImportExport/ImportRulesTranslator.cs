/*
 * Checks a text against a rule string where ';' separates groups and ',' separates alternatives
 * within a group. IsValidAccordingToRule splits the string into those parts. The two-argument
 * matcher then either compares the text exactly or, for rules containing '=', extracts a value and
 * passes it with the rule's '*' shape to the three-argument matcher.
 */
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Common.Xaml.Serializer;
using System;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    public static class ImportRulesTranslator
    {
        /// <summary>
        /// Null or empty rules accept every text. Otherwise each ';' group needs at least one
        /// matching alternative: for "A,B;C" the text "A" fails, because nothing in the second
        /// group matches it.
        /// </summary>
        public static bool IsValidAccordingToRule(string importRules, string text)
        {
            if (string.IsNullOrEmpty(importRules))
                return true;

            var orRules = importRules.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var orRule in orRules)
            {
                var andRules = orRule.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (!andRules.Any(rule => AreTextsSimilarAccordingToRule(rule, text)))
                    return false;
            }

            return true;
        }

        private static bool AreTextsSimilarAccordingToRule(string rule, string text)
        {
            rule = rule.Trim();
            if (!rule.Contains("="))
                return text.Equals(rule);

            // Strips the 9-character "FindWhat=" prefix, so "FindWhat=Abc*" requires the text to
            // start with "Abc".
            string queryText = rule.StartsWith("FindWhat=") ? rule.Substring(9) : rule;
            // Only the first "|||"-separated segment, without its '*' markers, is used as the value
            // to match.
            string queryValue = queryText.Split(new[] { "|||" }, StringSplitOptions.RemoveEmptyEntries).First().Trim('*');

            return AreTextsSimilarAccordingToRule(queryText, text, queryValue);
        }

        private static bool AreTextsSimilarAccordingToRule(string rule, string text, string queryValue)
        {
            // The '*' shape is read from the ends of the whole rule, not from the extracted value.
            // With neither end starred, nothing matches.
            if (rule.StartsWith("*"))
            {
                if (rule.EndsWith("*"))
                {
                    return text.Contains(queryValue);
                }
                else
                {
                    return text.EndsWith(queryValue);
                }
            }
            else
            {
                if (rule.EndsWith("*"))
                {
                    return text.StartsWith(queryValue);
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
