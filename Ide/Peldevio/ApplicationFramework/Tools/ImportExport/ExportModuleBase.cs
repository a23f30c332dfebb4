/*
 * Turns objects or name-to-value dictionaries into rows of strings ordered by the module's
 * Properties list, then passes them to ExportToFile, which derived modules override to write a
 * file. SetupPropertyToColumnIndexMap runs before any row is built, because object rows are placed
 * through PropertyIndexMap. Every cell, and each header from PropertiesFormattedForFileType, is
 * escaped by FormatTextForFileType using the first character of Separator.
 */
using Peldevio.ApplicationFramework.Common.Ide;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    public abstract class ExportModuleBase : ImportExportModuleBase, IExportModule
    {
        protected List<string> PropertiesFormattedForFileType
        {
            get
            {
                // Returns null rather than an empty list when no properties are set.
                if (Properties == null)
                {
                    return null;
                }
                List<string> propertiesFormattedForFileType = new List<string>();
                foreach (var property in Properties)
                {
                    // Separator must be non-empty, since its first character is taken as the
                    // delimiter.
                    var propertyFormattedForFileType = FormatTextForFileType(property, Separator.ToCharArray()[0]);
                    propertiesFormattedForFileType.Add(propertyFormattedForFileType);
                }

                return propertiesFormattedForFileType;
            }
        }

        protected virtual string FormatTextForFileType(string text, char delimiter)
        {
            return ImportExportHelper.FormatTextForCSV(text, delimiter);
        }

        /// <summary>
        /// Does nothing here; a module that writes files overrides this and receives the rows
        /// already built.
        /// </summary>
        protected virtual void ExportToFile(IList<string[]> rows, string fileName, ImportExportHeaderTypes fileHeaderType)
        {
        }

        private bool ExportToFile(IEnumerable items, ImportExportHeaderTypes fileHeaderType)
        {
            List<string[]> rows = new List<string[]>();

            // Must run before the loop so that PropertyIndexMap is ready for
            // GetSortedPropertiesToExport(object).
            SetupPropertyToColumnIndexMap();

            // Enumerates by hand and disposes the enumerator in finally, as foreach would for a
            // non-generic IEnumerable.
            var enumerator = items.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    var item = enumerator.Current;
                    string[] values;
                    // Each item is dispatched on its own, so one collection may mix dictionaries
                    // and plain objects.
                    Dictionary<string, string> propertyDictionary = item as Dictionary<string, string>;
                    if (propertyDictionary != null)
                    {
                        values = GetSortedPropertiesToExport(propertyDictionary);
                    }
                    else
                    {
                        values = GetSortedPropertiesToExport(item);
                    }

                    rows.Add(values);
                }
            }
            finally
            {
                var disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

            ExportToFile(rows, FileName, fileHeaderType);
            // Returns true whenever no exception is thrown, so a failure shows up only as an
            // exception.
            return true;
        }

        protected virtual bool Export(ICollection exportObjects)
        {
            // Object exports always use the FirstRowOnly header type.
            return ExportToFile(exportObjects, ImportExportHeaderTypes.FirstRowOnly);
        }

        protected virtual bool Export(IList<Dictionary<string, string>> propertyDictionaries, ImportExportHeaderTypes fileHeaderType)
        {
            return ExportToFile(propertyDictionaries, fileHeaderType);
        }

        protected string[] GetSortedPropertiesToExport(Dictionary<string, string> propertyDictionary)
        {
            List<string> values = new List<string>();

            foreach (var property in Properties)
            {
                // Values follow the order of Properties; a property missing from the dictionary
                // makes the indexer throw KeyNotFoundException.
                string value = FormatTextForFileType(propertyDictionary[property], Separator.ToCharArray()[0]);
                values.Add(value);
            }

            return values.ToArray();
        }

        protected string[] GetSortedPropertiesToExport(object exportItem)
        {
            var itemProperties = TypeDescriptor.GetProperties(exportItem);

            // Slots are filled by index, so the row keeps the order of Properties whatever order
            // TypeDescriptor returns; slots with no matching property stay null.
            var sortedValues = new string[Properties.Count];
            foreach (PropertyDescriptor itemProperty in itemProperties)
            {
                if (!Properties.Contains(itemProperty.Name))
                {
                    continue;
                }

                int index;
                if (!PropertyIndexMap.TryGetValue(itemProperty.Name, out index))
                {
                    continue;
                }

                object itemValue = itemProperty.GetValue(exportItem);
                if (itemValue == null)
                {
                    // A null value becomes an empty cell, while a value whose type cannot be
                    // converted to string leaves its slot null. For Properties ["Name", "Type"]
                    // and an item whose Type is null, the row is [formatted name, ""].
                    sortedValues[index] = string.Empty;
                    continue;
                }

                if (!TypeConverterHelper.CanConvertToString(itemProperty.PropertyType))
                {
                    continue;
                }

                string convertedValue = FormatTextForFileType(
                    TypeConverterHelper.ConvertToString(itemProperty.Converter, itemValue),
                    Separator.ToCharArray()[0]);

                sortedValues[index] = convertedValue;
            }

            return sortedValues;
        }

        bool IExportModule.Export(ICollection exportObjects)
        {
            // The explicit interface members forward to the protected virtual overloads, so
            // derived modules can override how export is done.
            return this.Export(exportObjects);
        }

        bool IExportModule.Export(IList<Dictionary<string, string>> propertyDictionaries, ImportExportHeaderTypes fileHeaderType)
        {
            return this.Export(propertyDictionaries, fileHeaderType);
        }
    }
}
