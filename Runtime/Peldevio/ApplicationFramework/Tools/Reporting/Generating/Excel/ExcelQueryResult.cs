/*
 * Runs report queries against storage and gathers their rows column by column into a dictionary
 * keyed "QueryName.ColumnName", each entry holding one value per row in read order. GetQueryResult
 * gets a storage for each query's database from the lazily resolved cache service and passes
 * ResolveCsvData as the reader callback, so every query writes into the same dictionary.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Reporting.Generating.Excel
{
    public class ExcelQueryResult : IExcelQueryResult
    {
        private readonly ILazy<IStorageCacheService> storageCacheService;

        /// <summary>
        /// Takes the cache service from the service container, still resolved lazily.
        /// </summary>
        public ExcelQueryResult()
            : this(ServiceContainerCF.GetServiceLazy<IStorageCacheService>())
        {
        }

        public ExcelQueryResult(ILazy<IStorageCacheService> storageCacheService)
        {
            this.storageCacheService = storageCacheService;
        }

        public Dictionary<string, List<object>> GetQueryResult(List<ReportQuery> queryConfigs)
        {
            Dictionary<string, List<object>> result = new Dictionary<string, List<object>>();

            // Queries that produce the same query and column key add their rows to the same list.
            foreach (var queryConfig in queryConfigs)
            {
                storageCacheService.Value.GetStorage(queryConfig.QueryDatabase).Query.SelectQuery(
                    dr => ResolveCsvData(dr, queryConfig.Name, result),
                    queryConfig.QueryText);
            }

            return result;
        }

        private int ResolveCsvData(IDataReader reader, string queryNname, Dictionary<string, List<object>> dicQueryResult)
        {
            // Keys are built once per reader; query "Sales" with column "Amount" gives
            // "Sales.Amount".
            string[] colKeys = new string[reader.FieldCount];
            for (int col = 0; col < reader.FieldCount; col++)
            {
                colKeys[col] = $"{queryNname}.{reader.GetName(col)}";
            }

            while (reader.Read())
            {
                for (int col = 0; col < reader.FieldCount; col++)
                {
                    object value = reader.GetValue(col);

                    string fieldToCategory = colKeys[col];

                    // For one particular column key, string values that parse as dates are stored
                    // as DateTime; strings that fail to parse are kept as they are.
                    if (fieldToCategory == StringResolver.Resolve("", 63614) && TryConvertToDateTime(value, out var result))
                    {
                        value = result;
                    }

                    if (!dicQueryResult.TryGetValue(fieldToCategory, out var list))
                    {
                        list = new List<object>();
                        dicQueryResult[fieldToCategory] = list;
                    }

                    list.Add(value);
                }
            }

            return -1;
        }

        private static bool TryConvertToDateTime(object value, out DateTime result)
        {
            result = default;
            if (value is string s && s != null)
            {
                // Only strings are tried, and parsing follows the current culture's date formats.
                return DateTime.TryParse(s, out result);
            }
            return false;
        }
    }
}
