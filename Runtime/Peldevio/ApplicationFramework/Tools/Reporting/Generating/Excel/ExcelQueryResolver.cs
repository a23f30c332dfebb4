/*
 * Finds placeholders of the form {Query.Column} in an Excel workbook's shared string table, runs
 * the report queries those placeholders name, and expands each affected shared string into one
 * value per result row. GetResolvedQueries drives the flow: GetUsedFields scans every shared
 * string with FieldPattern through GetFieldNames, the query names before each dot are collected,
 * the matching ReportQuery entries are run through IExcelQueryResult, and ResolveValues
 * substitutes the returned column values back into the strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.GlobalReference;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Core.Api.Service;
using Core.Api.GlobalReference;

namespace Peldevio.ApplicationFramework.Tools.Reporting.Generating.Excel
{
    public class ExcelQueryResolver : IExcelQueryResolver
    {
        private readonly IExcelQueryResult queryResult;
        private readonly IGlobalReferenceService globalReferenceService;
        /// <summary>
        /// Captures the "Query.Column" text inside braces, with word characters on both sides of
        /// one dot, so "Total {Sales.Amount}" yields "Sales.Amount"; a token with spaces inside the
        /// braces is not found here.
        /// </summary>
        private static readonly Regex FieldPattern = new Regex("(?i)\\{(\\w+\\.\\w+)\\}", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public ExcelQueryResolver(
            IExcelQueryResult excelQueryResult,
            IGlobalReferenceService globalReferenceService)
        {
            queryResult = excelQueryResult;
            this.globalReferenceService = globalReferenceService;
        }

        public Dictionary<string, List<object>> GetResolvedQueries(WorkbookPart workbookPart)
        {
            var dictionary = GetUsedFields(workbookPart);
            if (dictionary == null)
            {
                return null;
            }

            HashSet<string> usedQueryNames = new HashSet<string>();
            foreach (KeyValuePair<string, (List<string>, string)> item in dictionary)
            {
                foreach (string field in item.Value.Item1)
                {
                    // The query name is the text before the first dot, so "Sales.Amount" gives
                    // "Sales"; the hash set keeps each query name once, however many fields use
                    // it.
                    string queryName = field.Split('.')[0];
                    usedQueryNames.Add(queryName);
                }
            }

            // Only the first Reports object is read, and its query items are narrowed to those
            // named in the workbook.
            List<ReportQuery> config = globalReferenceService.GetObjects<Reports>(false).FirstOrDefault()?.ReportQueryItems.Where((ReportQuery r) => usedQueryNames.Contains(r.Name)).ToList();
            var queryResult = this.queryResult.GetQueryResult(config);
            return ResolveValues(dictionary, queryResult);
        }

        private Dictionary<string, List<object>> ResolveValues(Dictionary<string, (List<string>, string)> usedFieldsByKey, Dictionary<string, List<object>> queryResults)
        {
            Dictionary<string, List<object>> resolvedValuesByKey = new Dictionary<string, List<object>>();
            List<object> noResults = new List<object>();
            foreach (KeyValuePair<string, (List<string>, string)> item in usedFieldsByKey)
            {
                List<string> fields = item.Value.Item1;
                // The row count is the longest result list among this string's fields, with
                // unknown fields counting as zero; fields with 3 and 5 values give 5 rows, and the
                // shorter one is filled with empty strings by the check below.
                int rowCount = fields.Max((string x) => queryResults.ContainsKey(x) ? queryResults[x].Count : 0);
                var fieldPatterns = (from r in fields
                             select new
                             {
                                 key = r,
                                 pattern = "\\{\\s*" + Regex.Escape(r) + "\\s*\\}",
                                 exactPattern = "^\\{\\s*" + Regex.Escape(r) + "\\s*\\}$"
                             }).ToList();
                List<object> resolvedValues = new List<object>(rowCount);
                for (int i = 0; i < rowCount; i++)
                {
                    string text = item.Value.Item2;
                    bool matchedExactly = false;
                    foreach (var fieldPattern in fieldPatterns)
                    {
                        if (!queryResults.TryGetValue(fieldPattern.key, out var fieldResults))
                        {
                            fieldResults = noResults;
                        }

                        object value = ((i < fieldResults.Count) ? fieldResults[i] : string.Empty);
                        // When the whole string is a single placeholder, the raw value is kept
                        // with its own type, such as a number or DateTime, and any other fields
                        // are skipped.
                        if (Regex.IsMatch(text, fieldPattern.exactPattern, RegexOptions.IgnoreCase))
                        {
                            resolvedValues.Add(value);
                            matchedExactly = true;
                            break;
                        }

                        // Otherwise the value is inserted as text, ignoring case and spaces inside
                        // the braces, and the next field is replaced in the already changed text.
                        text = Regex.Replace(text, fieldPattern.pattern, value.ToString(), RegexOptions.IgnoreCase);
                    }

                    if (!matchedExactly)
                    {
                        resolvedValues.Add(text);
                    }
                }

                // The key is the shared string index as text, so values stay tied to the table
                // entry they came from.
                resolvedValuesByKey[item.Key] = resolvedValues;
            }

            return resolvedValuesByKey;
        }

        /// <summary>
        /// Returns an empty dictionary when the workbook has no shared string table, and leaves out
        /// strings that contain no placeholder.
        /// </summary>
        private Dictionary<string, (List<string>, string)> GetUsedFields(WorkbookPart workbookPart)
        {
            SharedStringTable obj = workbookPart.SharedStringTablePart?.SharedStringTable;
            if (obj == null)
            {
                return new Dictionary<string, (List<string>, string)>();
            }

            // The index is taken before filtering, so it stays each item's position in the whole
            // shared string table.
            return obj.Elements<SharedStringItem>().Select((text, index) => new
            {
                sharedIndex = index,
                usedFields = GetFieldNames(text.InnerText).ToList(),
                innerText = text.InnerText
            }).Where(c => c.usedFields.Any())
                .ToDictionary(
                    c => c.sharedIndex.ToString(),
                    c => (c.usedFields, c.innerText));
        }

        private static IEnumerable<string> GetFieldNames(string text)
        {
            // Yields one name per match in text order, so a field used twice appears twice.
            return from Match match in FieldPattern.Matches(text)
                   select match.Groups[1].Value;
        }
    }
}
