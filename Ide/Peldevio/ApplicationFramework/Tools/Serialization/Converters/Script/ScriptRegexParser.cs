/*
 * Parses tab-separated rule definitions and applies them to script text treated as a list of
 * lines. ConvertScriptAndKeepModifyInfo splits the script once and then runs each rule in order
 * against the same list. Every rule therefore sees the edits of the rules before it. Each rule's
 * ConversionType chooses a handler that edits the list in place and returns whether the rule
 * applied. At the end the lines are joined with Environment.NewLine, so the original line endings
 * are not kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.Script
{
    internal static class ScriptRegexParser
    {
        private static readonly string[] RuleSeperator = { "\t" };
        
        /// <summary>
        /// Splits on Environment.NewLine, drops empty lines, and splits each remaining line on
        /// tabs, trimming every field. The result is lazy, so parse errors surface only when it is
        /// enumerated.
        /// </summary>
        public static IEnumerable<IScriptConversionRule> DeserializeRules(string str)
        {
            return str.Split(new[] { System.Environment.NewLine }, StringSplitOptions.None)
                .Where(line => string.IsNullOrEmpty(line) == false)
                .Select(line => line.Split(RuleSeperator, StringSplitOptions.None).Select(field => field.Trim()).ToArray())
                .Select(ConvertStringToRule);
        }

        public static ScriptConversionChange ConvertScriptAndKeepModifyInfo(
            string script, IEnumerable<IScriptConversionRule> rules)
        {
            var changes = new List<IScriptConversionRule>();
            var rulesAsList = rules.ToList();
            var analyzedScript = script.SplitLines().ToList();

            foreach (var rule in rulesAsList)
            {
                bool isConverted;
                // The cast follows ConversionType, so a rule must be an instance of the class that
                // matches the type it reports, or the cast throws.
                switch (rule.ConversionType)
                {
                    case ScriptConversionType.ReplaceObsoleteUsing:
                        isConverted = ReplaceUsing(analyzedScript, (UsingConversionRule)rule);
                        break;
                    case ScriptConversionType.ReplaceType:
                        isConverted = ReplaceNamespace(analyzedScript, (NamespaceConversionRule)rule);
                        break;
                    case ScriptConversionType.HintType:
                        isConverted = ReplaceHint(analyzedScript, (HintTypeConversionRule)rule);
                        break;
                    case ScriptConversionType.ReplaceExpression:
                        isConverted = ReplaceExpression(analyzedScript, (ExpressionConversionRule)rule);
                        break;
                    default:
                        isConverted = false;
                        break;
                }

                if (isConverted)
                {
                    changes.Add(rule);
                }
            }

            // Distinct removes repeated rule instances, which arise when the same rule object
            // appears more than once in the input.
            return new ScriptConversionChange(ConvertChangesToScript(analyzedScript), changes.Distinct().ToList());
        }

        /// <summary>
        /// Field 0 must name a ScriptConversionType exactly; otherwise Enum.Parse throws. Lines
        /// with fewer fields than their type reads throw IndexOutOfRangeException.
        /// </summary>
        private static IScriptConversionRule ConvertStringToRule(string[] fields)
        {
            var conversionType =
                (ScriptConversionType)Enum.Parse(typeof(ScriptConversionType), fields[0]);

            switch (conversionType)
            {
                case ScriptConversionType.ReplaceObsoleteUsing:
                    return new UsingConversionRule(fields[1], fields[2]);
                case ScriptConversionType.ReplaceType:
                    return new NamespaceConversionRule(fields[1], fields[3], fields[2],
                        string.IsNullOrEmpty(fields[4]) ? fields[3] : fields[4]);
                case ScriptConversionType.HintType:
                    return new HintTypeConversionRule(fields[1], fields[2], fields[3], fields[4]);
                case ScriptConversionType.ReplaceExpression:
                    return new ExpressionConversionRule(fields[1], fields[2]);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Makes one pass over the lines and rewrites qualified references, both full ones like
        /// "Old.Ns Foo" and ones shortened by the last captured using name. It also records whether
        /// a using for the new namespace already exists. When a bare type name after "using " or
        /// "namespace " is found after a line that contains the old namespace, a "using
        /// NamespaceAfter;" line may be inserted after the loop.
        /// </summary>
        private static bool ReplaceNamespace(IList<string> analyzedScript, NamespaceConversionRule rule)
        {
            var isConverted = false;

            var targetConversionType = rule.ConversionName;

            int usingLineIndex = -1;
            int beforeNamespaceTokensIndex = 0;
            bool isDuplicatedUsing = false;
            bool isExistUsing = false;
            bool isAlreadyDone = false;
            string[] beforeNamespaceTokens = new string[0];
            // Despite its name, this holds the segments of the rule's old namespace, for example
            // ["Old", "Ns"].
            string[] afterNamespaceTokens = RegexParserHelper.GetNamespacePath(rule.NamespaceBefore);

            for (; beforeNamespaceTokensIndex < analyzedScript.Count; beforeNamespaceTokensIndex++)
            {
                var line = analyzedScript[beforeNamespaceTokensIndex];
                if (RegexParserHelper.IsUsing(line) == false)
                {
                    continue;
                }

                var usingLine = RegexParserHelper.GetUsingName(line);
                if (string.IsNullOrEmpty(usingLine) == false)
                {
                    // Each captured using name replaces the previous one, so later lines are
                    // matched against the most recent using.
                    beforeNamespaceTokens = RegexParserHelper.GetNamespacePath(usingLine);
                    continue;
                }

                if (RegexParserHelper.ContainsNamespaceExactly(line))
                {
                    // Keeps only the first such line as the insertion point for a new using.
                    if(usingLineIndex == -1)
                        usingLineIndex = beforeNamespaceTokensIndex;

                    if (RegexParserHelper.ContainsNamespaceBefore(line, rule.NamespaceAfter))
                    {
                        isExistUsing = true;
                    }
                    else if (RegexParserHelper.ContainsNamespaceBefore(line, rule.NamespaceBefore))
                    {
                        isDuplicatedUsing = true;
                    }

                    continue;
                }

                // A non-empty result means a qualified reference was rewritten, so the line needs
                // no further checks.
                var result = Replace(line, rule, beforeNamespaceTokens, afterNamespaceTokens);
                if (string.IsNullOrEmpty(result) == false)
                {
                    analyzedScript[beforeNamespaceTokensIndex] = result;
                    isConverted = true;
                    continue;
                }

                if (isDuplicatedUsing == false)
                {
                    continue;
                }

                if (RegexParserHelper.ContainsBeforeOrAfter(line, targetConversionType) == false)
                {
                    continue;
                }

                isAlreadyDone = true;

                // Once a bare name is found, isAlreadyDone stays set even if the type keeps its
                // name, and that still allows the using insertion below.
                if (rule.isOutOfScope == false)
                {
                    continue;
                }

                analyzedScript[beforeNamespaceTokensIndex] = line.Replace(targetConversionType, rule.ConversionTargetName);
                isConverted = true;
            }

            if (isAlreadyDone)
            {
                if (isExistUsing == false && usingLineIndex != -1)
                {
                    // AppendLine prefixes the new using with any line break left in that line.
                    // Insert then places the result before the first recorded line.
                    var newLine = RegexParserHelper.AppendLine(analyzedScript[usingLineIndex],
                        RegexParserHelper.UsingAppend(rule.NamespaceAfter));
                    analyzedScript.Insert(usingLineIndex, newLine);
                    isConverted = true;
                }
            }

            return isConverted;
        }

        /// <summary>
        /// Worked example: before "Old.Ns", name "Foo", after "New.Ns", target "Bar" turns "Old.Ns
        /// Foo x;" into "New.Ns Bar x;". If that text is absent, shortened forms are tried based on
        /// the last using name.
        /// </summary>
        private static string Replace(
            string line, NamespaceConversionRule rule, string[] beforeNamespaceTokens, string[] afterNamespaceTokens) 
        {
            if (RegexParserHelper.ContainsNamespace(line, rule.NamespaceBefore, rule.ConversionName))
            {
                return line.Replace(rule.NamespaceBeforeAsConversionUnit, rule.NamespaceAfterAsConversionUnit);
            }

            if (beforeNamespaceTokens.Length != 0)
            {
                return replaceUsingAsNamespaceRule(line, rule, beforeNamespaceTokens, afterNamespaceTokens);
            }

            return string.Empty;
        }

        /// <summary>
        /// Walks the leading segments shared by the last using name and the old namespace. At each
        /// step it looks for the remaining segments plus the type name. With using "Old" and old
        /// namespace "Old.Ns", index 0 matches and "Ns Foo" becomes "New.Ns Bar". When every
        /// segment is shared, the remainder is empty and the search is for a space followed by the
        /// type name.
        /// </summary>
        private static string replaceUsingAsNamespaceRule(
            string line, NamespaceConversionRule rule, string[] beforeNamespaceTokens, string[] afterNamespaceTokens)
        {
            for (var index = 0; index < afterNamespaceTokens.Length && index < beforeNamespaceTokens.Length; index++) 
            {
                if (beforeNamespaceTokens[index].Equals(afterNamespaceTokens[index]) == false)
                {
                    break;
                }

                var namespaceName = RegexParserHelper.GetNamespaceName(afterNamespaceTokens.Skip(index + 1));

                if (RegexParserHelper.ContainsNamespace(line, namespaceName, rule.ConversionName))
                {
                    return line.Replace(
                        RegexParserHelper.ConcatSpaceBetween(namespaceName, rule.ConversionName), 
                        rule.NamespaceAfterAsConversionUnit);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Works on the whole joined script, so the regex in NamespaceBefore can span lines. The
        /// list is then cleared and refilled from the re-split result.
        /// </summary>
        private static bool ReplaceExpression(IList<string> analyzedScript, ExpressionConversionRule rule)
        {
            var scriptString = ConvertChangesToScript(analyzedScript);
            if (RegexParserHelper.ContainsExplicitNamespace(scriptString, rule.NamespaceBefore))
            {
                var converted = System.Text.RegularExpressions.Regex.Replace(scriptString, rule.NamespaceBefore,
                    rule.NamespaceAfter);

                analyzedScript.Clear();
                analyzedScript.AddRange(converted.SplitLines());
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only detects whether the hint applies and never edits the script. A true result still
        /// adds the rule to the reported changes.
        /// </summary>
        private static bool ReplaceHint(IEnumerable<string> analyzedScript, HintTypeConversionRule rule)
        {
            // Reassigning the parameter to a filtered copy leaves the caller's list untouched and
            // skips blank and comment lines.
            analyzedScript = analyzedScript.Where(RegexParserHelper.IsUsing).ToArray();

            var convertHint = false;

            foreach (var line in analyzedScript)
            {
                if (RegexParserHelper.ContainsNamespaceBefore(line, rule.NamespaceBefore))
                {
                    if (string.IsNullOrEmpty(rule.ConversionName))
                    {
                        return true;
                    }

                    convertHint = true;
                    continue;
                }

                // After a line containing the old namespace, a later line naming the type either
                // after "using "/"namespace " or as a whole word counts as a hit.
                if (convertHint)
                {
                    if (RegexParserHelper.ContainsBeforeOrAfter(line, rule.ConversionName) || RegexParserHelper.ContainsWord(line, rule.ConversionName))
                    {
                        return true;
                    }
                }

                if (RegexParserHelper.ContainsNamespace(line, rule.NamespaceBefore, rule.ConversionName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A lone \r is not a separator, so it stays inside a line.
        /// </summary>
        private static IEnumerable<string> SplitLines(this string str)
        {
            return str.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
        }

        private static string ConvertChangesToScript(IEnumerable<string> lines)
        {
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// Finds using lines that contain the old namespace. If the new namespace is already
        /// imported anywhere, those lines are blanked. Otherwise each one gets "using
        /// NamespaceAfter;" appended, and the old directive is kept.
        /// </summary>
        private static bool ReplaceUsing(IList<string> analyzedScript, UsingConversionRule rule)
        {
            var update = false;
            var transcation = new List<int>();
            var isConvertantCommended = false;

            var usingIndex = 0;
            for (; usingIndex < analyzedScript.Count; usingIndex++)
            {
                var line = analyzedScript[usingIndex];
                if (RegexParserHelper.IsUsing(line) == false || RegexParserHelper.ContainsNamespaceExactly(line) == false)
                {
                    continue;
                }

                if (RegexParserHelper.ContainsNamespaceBefore(line, rule.NamespaceAfter))
                {
                    isConvertantCommended = true;
                }
                else if (RegexParserHelper.ContainsNamespaceBefore(line, rule.NamespaceBefore))
                {
                    transcation.Add(usingIndex);
                }
            }

            foreach (var index in transcation)
            {
                update = true;
                // With "using Old.Ns;" and no import of "New.Ns", the entry becomes "using
                // Old.Ns;" followed by "using New.Ns;". Because the entry has no line break of its
                // own, the two directives sit in one string until the script is joined.
                analyzedScript[index] = isConvertantCommended ? string.Empty : RegexParserHelper.AppendLine(analyzedScript[index], RegexParserHelper.UsingAppend(rule.NamespaceAfter));
            }

            return update;
        }
    }
}
