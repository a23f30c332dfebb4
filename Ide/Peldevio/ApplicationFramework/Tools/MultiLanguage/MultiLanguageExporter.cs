using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    /// <summary>
    /// Writes resource items to a delimited export file: one row per item with the key, the reference
    /// text and one column per language, under the headers <see cref="MultiLanguageImporter{T}"/> reads back.
    /// </summary>
    public class MultiLanguageExporter<T> : IMultiLanguageExporter
        where T : ResourceItem, new()
    {
        public void Export(IExportModule exportModule, IEnumerable<IResourceItem> resourceItemList, IList<string> languageNames, char delimiter)
        {
            var columns = new List<string> { ResourceItemCsvStorage<T>.KeyHeaderText, ResourceItemCsvStorage<T>.ReferenceHeaderText };
            columns.AddRange(languageNames);
            var rows = new List<Dictionary<string, string>>();
            foreach (var resourceItem in resourceItemList)
            {
                var row = new Dictionary<string, string>
                {
                    { ResourceItemCsvStorage<T>.KeyHeaderText, resourceItem.Key },
                    { ResourceItemCsvStorage<T>.ReferenceHeaderText, Convert.ToString(resourceItem.ReferenceValue) }
                };
                foreach (var languageName in languageNames)
                {
                    row[languageName] = resourceItem.LanguageValues.TryGetValue(languageName, out var value) ? Convert.ToString(value) : string.Empty;
                }
                rows.Add(row);
            }

            exportModule.Separator = delimiter.ToString();
            exportModule.Properties = columns.ToArray();
            exportModule.Export(rows, ImportExportHeaderTypes.HeaderWithStandardNames);
        }
    }
}
