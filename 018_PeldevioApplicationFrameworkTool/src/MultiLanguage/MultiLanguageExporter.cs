using System;
using System.Collections.Generic;
using System.Linq;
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
            exportModule.Export(rows, ImportExportHeaderTypes.FirstRow);
        }
    }
}
