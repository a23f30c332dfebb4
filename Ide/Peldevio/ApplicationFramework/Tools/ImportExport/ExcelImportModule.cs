/*
 * Reads an import source from an Excel workbook. GetPropertiesFromFile takes the first row as the
 * property names, and GetAllLines returns every value the Excel manager reads, trimmed. Each call
 * opens the file through its own Excel manager and disposes it before returning.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Office;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    public class ExcelImportModule : ImportModuleBase
    {
        public ExcelImportModule()
        {
            Description = TextsIde.ExcelFile;
            TemplateFileExtension = ".xltx";
            SupportSeparator = false;
            FileDialogFilter = "Excel (*.xlsx)|*.xlsx";
            FileExtension = ".xlsx";
            Separator = ",";
        }

        public override string[] GetAllLines(string fileName)
        {
            using (IExcelManager excelManager = ExcelManagerFactory.CreateExcelManager())
            {
                excelManager.Open(fileName);
                var values = excelManager.ReadValues();

                // Trim() removes all surrounding whitespace from each value, unlike the header
                // handling below, which strips spaces only.
                return values.Select(x => x.Trim()).ToArray();
            }
        }

        protected override string[] GetPropertiesFromFile(string fileName)
        {
            using (IExcelManager excelManager = ExcelManagerFactory.CreateExcelManager())
            {
                excelManager.Open(fileName);
                return GetFormattedPropertyArray(excelManager.GetFirstRowColumnValues());
            }
        }

        private static string[] GetFormattedPropertyArray(string[] columnValues)
        {
            var formattedPropertyArray = new System.Collections.Generic.List<string>();
            // Blank headers are dropped rather than kept as placeholders, so once a blank column
            // sits between named ones, the returned names no longer line up with column positions.
            for (int i = 0; i < columnValues.Length; i++)
            {
                string value = columnValues[i];
                //In die Property Collection sollten nur leere Spaltenköpfe ausgeschlossen werden
                if (!string.IsNullOrWhiteSpace(value))
                {
                    // Only space characters are trimmed, so a tab at either end stays part of the
                    // property name.
                    formattedPropertyArray.Add(value.Trim(' '));
                }
            }

            return formattedPropertyArray.ToArray();
        }


        protected override bool SupportTemplates
        {
            get { return true; }
        }

        /// <summary>
        /// The file name is ignored; Excel import always uses a comma.
        /// </summary>
        protected override string GetFileSeparator(string filename)
        {
            return ",";
        }
    }
}
