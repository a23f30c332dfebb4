/*
 * Builds Excel reports from a template workbook. It opens the template, collects every
 * double-bracket tag from all sheets, exposes their resolved values through a "tags" report
 * function, registers two named data connections and runs the report into the template workbook
 * itself. That filled workbook is either returned or saved to a path, and failures are wrapped in
 * ReportGenerationFailedException. The explicit interface members forward to the protected virtual
 * methods, so overriding those methods also changes what callers of the interface get.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Reporting;
using Peldevio.ApplicationFramework.Tools.Reporting;
using Peldevio.ApplicationFramework.Tools.Reporting.Generating;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Text.RegularExpressions;
using FlexCelStub.XlsAdapter;
using FlexCelStub.Core;
using FlexCelStub.Report;

namespace Peldevio.ApplicationFramework.Tools.Reporting.Generating
{
    public partial class ReportExcelProviderCF : IReportExcelProvider
    {
        private readonly ReportingDatabaseSupport reportingDatabaseSupport = new ReportingDatabaseSupport();

        protected virtual void GenerateAndSave(string templateFilePath, string outputFilePath)
        {
            var xlsFile = PrepareXlsToGenerate(templateFilePath);
            try
            {
                // Saving has its own catch so that a write failure gives a different message from
                // a failure while running the template.
                xlsFile.Save(outputFilePath);
            }
            catch (Exception ex)
            {
                throw new ReportGenerationFailedException("Failed to generate an excel report.", ex);
            }
        }

        protected virtual object Generate(string templateFilePath)
        {
            // The caller gets the filled workbook, typed as object and not saved anywhere.
            return PrepareXlsToGenerate(templateFilePath);
        }

        private XlsFile PrepareXlsToGenerate(string templateFilePath)
        {
            using (var report = new FlexCelReport(createDefaultValues: true))
            {
                var sqlDataAdapter = reportingDatabaseSupport.CreateDataAdapter("datasource");
                var csvDataAdapter = reportingDatabaseSupport.CreateDataAdapter("csvdatasource");

                XlsFile templateXlsFile;
                try
                {
                    templateXlsFile = new XlsFile(templateFilePath);

                    // ToList collects every tag before Run, while the workbook is still the
                    // unfilled template; GetSheetTags also changes ActiveSheet as it walks, so the
                    // walk must finish first.
                    var tagsUserFunctionAdapter = new TagsUserFunctionAdapterCF(new ReportTagValueResolver(GetSheetTags(templateXlsFile).ToList()));
                    report.SetUserFunction("tags", tagsUserFunctionAdapter);

                    report.ErrorsInResultFile = true;
                    // Each connection name matches the name given to CreateDataAdapter above for
                    // the adapter it is paired with.
                    report.AddConnection("csvdatasource", csvDataAdapter, System.Globalization.CultureInfo.CurrentCulture);
                    report.AddConnection("datasource", sqlDataAdapter, System.Globalization.CultureInfo.CurrentCulture);

                    report.Run(templateXlsFile);
                }
                catch (Exception ex)
                {
                    // Every exception in the try is reported with this syntax message, including a
                    // template file that cannot be opened.
                    throw new ReportGenerationFailedException("Report Syntax is incorrect.", ex);
                }
                finally
                {
                    // Disposal sits in finally, so both adapters are released on success and on
                    // failure, even if opening the template threw.
                    sqlDataAdapter.DisposeDisposable();
                    csvDataAdapter.DisposeDisposable();
                }

                return templateXlsFile;
            }
        }

        private static Regex GetTagRegex() => TagRegex;

        /// <summary>
        /// The lazy group stops at the first closing pair and the \s* parts trim spaces: "[[ Total
        /// ]] and [[Tax]]" yields "Total" and "Tax".
        /// </summary>
        private static readonly Regex TagRegex = new Regex(@"\[\[\s*(.*?)\s*\]\]", RegexOptions.IgnoreCase);

        private IEnumerable<string> GetSheetTags(XlsFile templateXlsFile)
        {
            // Sheets are numbered from 1, so the range covers 1 through SheetCount; afterwards the
            // last sheet is left active.
            foreach (var sheetIndex in Enumerable.Range(1, templateXlsFile.SheetCount))
            {
                templateXlsFile.ActiveSheet = sheetIndex;
                foreach (var cell in templateXlsFile)
                {
                    if (cell.Value == null)
                        continue;

                    var matches = GetTagRegex().Matches(cell.Value.ToString());
                    foreach (Match match in matches)
                    {
                        // A tag is yielded once for each time it appears, so duplicates are not
                        // removed here.
                        yield return match.Groups[1].Value;
                    };
                }
            }
        }

        void IReportExcelProvider.GenerateAndSave(string templateFilePath, string outputFilePath)
        {
            this.GenerateAndSave(templateFilePath, outputFilePath);
        }

        object IReportExcelProvider.Generate(string templateFilePath)
        {
            return this.Generate(templateFilePath);
        }
    }
}
