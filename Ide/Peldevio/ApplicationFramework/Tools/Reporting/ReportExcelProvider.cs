/*
 * Fills an Excel template with data from two database connections using FlexCel reporting, then
 * writes the filled workbook to a file. Save loads the template and scans every sheet for
 * PeldevioFormat tags, so the function that resolves tag values is seeded with their names before
 * the report runs. It then registers that function and both connections, runs the report and
 * saves. Any failure is rethrown as ReportGenerationFailedException, and both adapters are
 * disposed afterwards in every case.
 */
namespace Peldevio.ApplicationFramework.Tools.Reporting
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using FlexCel.Core;
    using FlexCel.Report;
    using FlexCel.XlsAdapter;
    using Peldevio.ApplicationFramework.Common.Runtime;
    using Peldevio.ApplicationFramework.Interfaces.Reporting;
    using Peldevio.ApplicationFramework.Tools.Reporting.Generating;

    public class ReportExcelProvider : ReportExcelProviderCF, IReportExcelProvider
    {
        private readonly ReportingDatabaseSupport databaseSupport = new ReportingDatabaseSupport();

        protected virtual void Save(string templateFilePath, string outputFilePath)
        {
            IEnumerable<string> tagNames;

            using (var report = new FlexCelReport(true))
            {
                report.ErrorsInResultFile = true;
                // Created before the try block so that the finally block can dispose them; the
                // FlexCelReport itself is disposed by the using block.
                var primaryDbAdapter = this.databaseSupport.CreateDataAdapter(GlobalsBase.PrimaryConnectionName);
                var secondaryDbAdapter = this.databaseSupport.CreateDataAdapter(GlobalsBase.SecondaryConnectionName);

                try
                {
                    var excelFile = new XlsFile(templateFilePath);
                    ExcelFile file = excelFile;
                    // ToList runs the lazy scan to completion here, before the report runs. The
                    // scan changes the workbook's ActiveSheet as it goes.
                    tagNames = this.GetTagNames(excelFile).ToList();

                    // This function name matches the regex in GetTagNames, so the tags found by
                    // the scan are the ones this function is later asked for.
                    report.SetUserFunction(
                        "PeldevioFormat",
                        new TagsUserFunctionAdapter(tagNames));

                    report.AddConnection(GlobalsBase.SecondaryConnectionName, secondaryDbAdapter, CultureInfo.CurrentCulture);
                    report.AddConnection(GlobalsBase.PrimaryConnectionName, primaryDbAdapter, CultureInfo.CurrentCulture);
                    report.Run(file);
                    file.Save(outputFilePath);
                }
                catch (Exception ex)
                {
                    // Wraps failures from loading the template, scanning it, running the report
                    // and saving the output alike.
                    throw new ReportGenerationFailedException("Report generation failed.", ex);
                }
                finally
                {
                    primaryDbAdapter.DisposeDisposable();
                    secondaryDbAdapter.DisposeDisposable();
                }
            }
        }

        /// <summary>
        /// Collects the first quoted argument of every PeldevioFormat tag across all sheets. For a cell
        /// holding &lt;&lt;=PeldevioFormat("Tag1", 2)&gt;&gt; this yields Tag1. Cells may yield several
        /// names, and duplicates are kept.
        /// </summary>
        private IEnumerable<string> GetTagNames(XlsFile file)
        {
            // The match is case-insensitive. The lazy groups end each match at the first closing
            // )>>, so two tags in one cell give two separate matches.
            var regex = new Regex(@"<<=PeldevioFormat\(""(.*?)""(.*?)\)>>", RegexOptions.IgnoreCase);

            for (int sheetIndex = 1; sheetIndex <= file.SheetCount; sheetIndex++)
            {
                // Sheet indexes start at 1. Enumerating the file reads the cells of the active
                // sheet, which is why it is switched here first.
                file.ActiveSheet = sheetIndex;

                foreach (CellValue value in file)
                {
                    // Empty cells are skipped; non-text values are searched through their ToString
                    // form.
                    if (value.Value == null)
                    {
                        continue;
                    }

                    foreach (Match match in regex.Matches(value.Value.ToString()))
                    {
                        yield return match.Groups[1].Value;
                    }
                }
            }
        }

        /// <summary>
        /// The explicit interface method only forwards to the overridable Save.
        /// </summary>
        void IReportExcelProvider.GenerateAndSave(string templateFilePath, string outputFilePath)
        {
            this.Save(templateFilePath, outputFilePath);
        }

        object IReportExcelProvider.Generate(string templateFilePath)
        {
            return this.Generate(templateFilePath);
        }
    }
}
