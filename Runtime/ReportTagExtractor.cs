/*
 * Scans the workbook's shared string table for text with [[tag]] markers and maps each tagged
 * string's table position to a value. All tags go to one ReportTagValueResolver; then each string
 * whose text is only resolved tags gets their values combined into one typed value, and any other
 * string gets the resolved values substituted into its text. NumericTypeChecker decides which
 * values count as numbers.
 */
using Peldevio.ApplicationFramework.Tools.Reporting.Generating;
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Text.RegularExpressions;

internal class ReportTagExtractor
{
    //Documentation
    //https://github.com/dotnet/Open-XML-SDK - GitHub

    private static readonly Regex TagRegex = new Regex(@"\[\[\s*(.*?)\s*\]\]", RegexOptions.Compiled | RegexOptions.IgnoreCase);

    public static Dictionary<string, object> BuildReportValues(WorkbookPart workbookPart)
    {
        var tagMapping = ExtractSharedStringTags(workbookPart);
        // The resolver is built from the flattened tags of every string, duplicates included,
        // before any value is looked up.
        var resolver = new ReportTagValueResolver(tagMapping.SelectMany(kvp => kvp.Value.TagParts));

        return ResolveTagValues(tagMapping, resolver);
    }

    private static Dictionary<string, (List<string> TagParts, string OriginalFormula)>
        ExtractSharedStringTags(WorkbookPart workbookPart)
    {
        var sst = workbookPart.SharedStringTablePart?.SharedStringTable;

        if (sst == null)
        {
            return new Dictionary<string, (List<string>, string)>();
        }

        // The key is the zero-based position among SharedStringItem elements, e.g. "3"; untagged
        // strings are filtered after numbering, so keys stay aligned with the table.
        return sst.Elements<SharedStringItem>()
            .Select((item, index) => new
            {
                Index = index,
                TagParts = GetTagParts(item.InnerText, TagRegex).ToList(),
                item.InnerText
            })
            .Where(x => x.TagParts.Any())
            .ToDictionary(
                x => x.Index.ToString(),
                x => (x.TagParts, x.InnerText));
    }

    private static Dictionary<string, object> ResolveTagValues(
        Dictionary<string, (List<string> TagParts, string OriginalFormula)> tagMapping,
        ReportTagValueResolver resolver)
    {
        var resolvedValues = new Dictionary<string, object>();

        foreach (var item in tagMapping)
        {
            string formulaResult = item.Value.OriginalFormula;

            // Tags the resolver returns null for are dropped, so they remain in the text and count
            // as unresolved below.
            List<(string Tag, object Value)> tagValues = GetTagValues(item.Value.TagParts, resolver);

            // Literal text or an unresolved tag leaves the string non-empty after removal, so it
            // is substituted instead, e.g. "Total: [[sum]]" becomes "Total: 42".
            if (!CheckAllFormulaTagsAreIdentified(formulaResult, tagValues))
            {
                resolvedValues[item.Key] = GetFormulaTagValue(formulaResult, tagValues);
                continue;
            }

            resolvedValues[item.Key] = GetResolvedValue(tagValues);
        }
        return resolvedValues;
    }

    /// <summary>
    /// The list is never empty here, since with no resolved tags the original text stays non-empty
    /// and takes the substitution path.
    /// </summary>
    private static object GetResolvedValue(List<(string Tag, object Value)> tagValues)
    {
        var resolvedValues = tagValues.Select(x => x.Value).ToList();

        if (resolvedValues.All(NumericTypeChecker.IsNumeric))
        {
            // All values are numeric
            if (resolvedValues.Count == 1)
            {
                // Return the single numeric value
                return resolvedValues.First();
            }

            // Integers and decimals are joined as text and reparsed as int, e.g. 12 and 34 give
            // 1234; out-of-range or decimal-point text stays a string.
            if (!resolvedValues.Any(val => val is float || val is double))
            {
                var concatenatedDigits = string.Concat(resolvedValues);
                return int.TryParse(concatenatedDigits, out var concatenatedNumber) ? concatenatedNumber : (object)concatenatedDigits;
            }
            // Floats and doubles keep at most two decimals before joining, e.g. 1.5 and 2 give
            // "1.52", parsed back as a float.
            var concatenatedText = string.Concat(resolvedValues.Select(ConvertValueToString));

            if (float.TryParse(concatenatedText, out var concatenatedValue))
            {
                return concatenatedValue;
            }
            return concatenatedText;
        }

        if (resolvedValues.All(v => v is string))
        {
            return string.Concat(resolvedValues.Cast<string>());
        }

        // Numeric and non-numeric values mixed together come back as the list itself.
        return resolvedValues;
    }

    private static string ConvertValueToString(object val)
    {
        return val switch
        {
            float single => single.ToString("0.##"),
            double d => d.ToString("0.##"),
            _ => val.ToString()
        };
    }

    private static bool CheckAllFormulaTagsAreIdentified(string formulaResult, List<(string Tag, object Value)> tagValues)
    {
        var unresolvedFormula = formulaResult;


        foreach (var (tag, value) in tagValues)
        {
            unresolvedFormula = RemoveTagCompletely(unresolvedFormula, tag);
        }

        return string.IsNullOrEmpty(unresolvedFormula);
    }

    private static string RemoveTagCompletely(string formula, string tag)
    {

        // Whitespace around the tag goes with it, so tags separated only by spaces count as fully
        // identified.
        string pattern = $@"\s*\[\[\s*{Regex.Escape(tag)}\s*\]\]\s*";
        return Regex.Replace(formula, pattern, "", RegexOptions.IgnoreCase).Trim();
    }

    private static List<(string Tag, object Value)> GetTagValues(List<string> tags, ReportTagValueResolver resolver)
    {
        return tags.Select(tag => (tag, resolver.ResolveValue(tag)))
            .Where(x => x.Item2 != null)
            .ToList();
    }

    private static string GetFormulaTagValue(string formulaResult, List<(string Tag, object Value)> tagValues)
    {
        var resultValue = formulaResult;

        foreach (var (tag, value) in tagValues)
        {
            string tagPattern = $@"\[\[\s*{Regex.Escape(tag)}\s*\]\]";
            // Matching ignores case and inner spacing, so "[[ Name ]]" is replaced for tag "Name".
            resultValue = Regex.Replace(resultValue, tagPattern, value.ToString().Trim(), RegexOptions.IgnoreCase);

        }
        return resultValue;
    }

    private static IEnumerable<string> GetTagParts(string text, Regex regex)
    {
        return regex.Matches(text)
            .Cast<System.Text.RegularExpressions.Match>()
            .Select(m => m.Groups[1].Value);
    }
}

internal static class NumericTypeChecker
{
    /// <summary>
    /// Accepts only the eight integral types, float, double and decimal; a numeric string returns
    /// false.
    /// </summary>
    internal static bool IsNumeric(object value)
    {
        return value is int
            || value is uint
            || value is sbyte
            || value is ushort
            || value is decimal
            || value is float
            || value is short
            || value is byte
            || value is ulong
            || value is double
            || value is long;
    }
}
