/*
 * Collects one imported-item count per ImportProductItem value and turns the counts into a report
 * with one line per category. Each slot is indexed by the enum's integer value, so the members
 * must run from 0 without gaps. Slots start at -1, which lets the generator tell when every
 * category has reported.
 */
using System;
using System.Text;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Settings
{
    internal class ImportProductSettingsReportGenerator
    {
        const int UndefinedValue = -1;
        readonly int[] report;

        public ImportProductSettingsReportGenerator()
        {
            // One slot for each enum name, all set to -1 until that item reports.
            report = new int[typeof(ImportProductItem).GetEnumNames().Length];
            for (int index = 0; index < report.Length; ++index)
                report[index] = UndefinedValue;
        }

        bool allValuesDefined => report.All(value => value != UndefinedValue);

        bool allValuesZero => report.All(value => value == 0);

        /// <summary>
        /// A repeated item simply overwrites its count; the result is true only once no slot holds
        /// -1.
        /// </summary>
        public bool ExecuteGenerateImportReportDataSection(ImportProductItem importProductItem, int numberOfImportedItems)
        {
            var itemIndex = Convert.ToInt32(importProductItem);
            report[itemIndex] = numberOfImportedItems;
            return allValuesDefined;
        }

        /// <summary>
        /// Returns an empty string when every count is zero, which the caller maps to the "nothing
        /// found" title. Zero slots and indices without a case are skipped. Example: Plugins 3 and
        /// all others 0 give a single "+ Features : 3" line, using the localized Features text.
        /// </summary>
        public string GenerateMessages()
        {
            if (allValuesZero)
                return string.Empty;
            var report = new StringBuilder();
            for (int itemIndex = 0; itemIndex < this.report.Length; ++itemIndex)
            {
                var numberOfImportedItems = this.report[itemIndex];
                if (numberOfImportedItems == 0)
                    continue;
                switch (itemIndex)
                {
                case (int)ImportProductItem.Plugins:
                    report.AppendFormat("+ {0} : {1}\n", TextsIde.Features, numberOfImportedItems);
                    break;
                case (int)ImportProductItem.RecentProject:
                    report.AppendFormat("+ {0} : {1}\n", TextsIde.RecentProjects, numberOfImportedItems);
                    break;
                case (int)ImportProductItem.ComponentLibraries:
                    report.AppendFormat("+ {0} : {1}\n", TextsIde.ComponentLibraries, numberOfImportedItems);
                    break;
                case (int)ImportProductItem.UserPalettes:
                    report.AppendFormat("+ {0} : {1}\n", TextsIde.SchematicDiagramPalette, numberOfImportedItems);
                    break;
                }
            }
            // Only the trailing newline of the last line is removed, so lines keep their \n
            // separators.
            return report.ToString().TrimEnd('\n');
        }
    }
}
