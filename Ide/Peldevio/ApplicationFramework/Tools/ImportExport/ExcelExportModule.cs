/*
 * Writes export rows to a new Excel workbook. ExportModuleBase builds the string rows, and
 * ExportToFile puts a header row of the formatted property names above them. It then writes all
 * values in one call and saves.
 */
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Office;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    public class ExcelExportModule : ExportModuleBase
    {
        public ExcelExportModule()
        {
            FileExtension = ".xlsx";
            // The separator is still set because the base class takes its first character when
            // formatting property names, although no separator choice is offered.
            Separator = ",";
            FileDialogFilter = "Excel (*.xlsx)|*.xlsx";
            SupportSeparator = false;
        }

        protected override string Description
        {
            get { return TextsIde.ExcelFile; }
        }

        protected override string FileDialogTitle
        {
            get { return TextsIde.SaveFile; }
        }

        protected override void ExportToFile(IList<string[]> rows, string fileName, ImportExportHeaderTypes fileHeaderType)
        {
            // The using block disposes the Excel manager even if creating, writing or saving
            // throws.
            using (IExcelManager excelManager = ExcelManagerFactory.CreateExcelManager())
            {
                excelManager.Create(fileName);

                List<List<string>> sheetValues = new List<List<string>>();
                sheetValues.Add(GetColumnHeaders(fileHeaderType));

                foreach (string[] row in rows)
                {
                    sheetValues.Add(new List<string>(row));
                }

                excelManager.WriteValues(sheetValues);
                excelManager.Save();
            }
        }

        private List<string> GetColumnHeaders(ImportExportHeaderTypes fileHeaderType)
        {
            List<string> columnHeaders = new List<string>();
            columnHeaders.AddRange(PropertiesFormattedForFileType);

            // FirstRowOnly wraps the header row in angle brackets, so ["Name", "Address"] becomes
            // ["<Name", "Address>"]. A single header "Name" becomes "<Name>" because both edits
            // hit the same cell. At least one property must be set, or indexing cell 0 fails.
            if (fileHeaderType == ImportExportHeaderTypes.FirstRowOnly)
            {
                columnHeaders[0] = "<" + columnHeaders[0];
                columnHeaders[columnHeaders.Count - 1] = columnHeaders.Last() + ">";
            }

            return columnHeaders;
        }

        /// <summary>
        /// The delimiter argument is ignored for Excel cells.
        /// </summary>
        protected override string FormatTextForFileType(string text, char delimiter)
        {
            return ImportExportHelper.FormatTextForExcel(text);
        }
    }
}
