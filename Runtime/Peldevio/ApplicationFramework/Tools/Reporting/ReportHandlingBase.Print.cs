using System;
using FlexCelStub.XlsAdapter;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Reporting;
using Peldevio.ApplicationFramework.Tools.Reporting.Generating;

namespace Peldevio.ApplicationFramework.Tools.Reporting
{
    public abstract partial class ReportHandlingBase
    {
        /// <summary>
        /// Prints the report on the low priority scheduler, as <see cref="Save"/> saves it.
        /// </summary>
        public virtual ITask Print(IReport report)
        {
            var task = new Common.Utilities.Threading.Task(() => PrintInternal(report));
            task.Start(LowPriorityTaskScheduler);
            return task;
        }

        /// <summary>
        /// Generates the report, sends it to the printer service as a flow document and reports the outcome.
        /// </summary>
        protected void PrintInternal(IReport report)
        {
            NofitfyAboutPrinting(report);
            try
            {
                var workbook = (XlsFile)CreateReportGenerator().Generate(report);
                PrinterService.SendToPrinterAsync(new ExcelToFlowDocumentConverter().Convert(workbook)).Wait();
                FireReportPrinted(report.Name);
            }
            catch (Exception ex)
            {
                HandleReportGenerationFailure(GenerateReportAction.Print, report.Name, string.Empty, ex);
            }
            finally
            {
                StopNotifying();
            }
        }
    }
}
