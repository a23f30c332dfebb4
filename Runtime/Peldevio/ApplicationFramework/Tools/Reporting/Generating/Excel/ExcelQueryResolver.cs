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
        private static readonly Regex FieldPattern = new Regex("(?i)\\{(\\w+)\\}", RegexOptions.IgnoreCase | RegexOptions.Compiled);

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

            HashSet<string> hashSet = new HashSet<string>();
            foreach (KeyValuePair<string, (List<string>, string)> item in dictionary)
            {
                foreach (string item2 in item.Value.Item1)
                {
                    string item3 = item2.Split('.')[0];
                    hashSet.Add(item3);
                }
            }

            List<ReportQuery> config = globalReferenceService.GetObjects<Reports>(false).FirstOrDefault()?.ReportQueryItems.Where((ReportQuery r) => hashSet.Contains(r.Name)).ToList();
            var queryResult = this.queryResult.GetQueryResult(config);
            return ResolveValues(dictionary, queryResult);
        }

        private Dictionary<string, List<object>> ResolveValues(Dictionary<string, (List<string>, string)> usedFieldsByKey, Dictionary<string, List<object>> queryResults)
        {
            Dictionary<string, List<object>> dictionary = new Dictionary<string, List<object>>();
            List<object> list = new List<object>();
            foreach (KeyValuePair<string, (List<string>, string)> item in usedFieldsByKey)
            {
                List<string> item2 = item.Value.Item1;
                int num = item2.Max((string x) => queryResults.ContainsKey(x) ? queryResults[x].Count : 0);
                var list2 = (from r in item2
                             select new
                             {
                                 key = r,
                                 pattern = "\\{\\s*" + Regex.Escape(r) + "\\s*\\}",
                                 exactPattern = "\\{\\s*" + r + "\\s*\\}"
                             }).ToList();
                List<object> list3 = new List<object>(num);
                for (int i = 0; i < num; i++)
                {
                    string text = item.Value.Item2;
                    bool flag = false;
                    foreach (var item3 in list2)
                    {
                        if (!queryResults.TryGetValue(item3.key, out var value2))
                        {
                            value2 = list;
                        }

                        object value = ((i < value2.Count) ? value2[i] : string.Empty);
                        if (text.Equals(item3.exactPattern, StringComparison.OrdinalIgnoreCase))
                        {
                            list3.Add(value);
                            flag = true;
                            break;
                        }

                        text = Regex.Replace(text, item3.pattern, value.ToString(), RegexOptions.IgnoreCase);
                    }

                    if (!flag)
                    {
                        list3.Add(text);
                    }
                }

                dictionary[item.Key] = list3;
            }

            return dictionary;
        }

        private Dictionary<string, (List<string>, string)> GetUsedFields(WorkbookPart workbookPart)
        {
            SharedStringTable obj = workbookPart.SharedStringTablePart?.SharedStringTable;
            if (obj == null)
            {
                return new Dictionary<string, (List<string>, string)>();
            }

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
            return from Match match in FieldPattern.Matches(text)
                   select match.Groups[1].Value;
        }
    }
}
