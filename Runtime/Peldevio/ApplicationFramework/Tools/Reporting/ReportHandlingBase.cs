using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using Core.Api.Service;
using Core.Api.DI.PlatformFactory;
using log4net;
using Peldevio.ApplicationFramework.Tools.CliProcess;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.IO;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.FilePath;
using Peldevio.ApplicationFramework.Common.Utilities.Threading;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces.Reporting;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Reporting
{
    /// <summary>
    /// Abstraction on top of things like printing or saving reports.
    /// </summary>
    public abstract partial class ReportHandlingBase : IReportHandling
    {
        /// <summary>
        /// Event for report printing
        /// </summary>
        public virtual event EventHandler<ReportPrintedEventArgs> ReportPrinted;

        /// <summary>
        /// Event for report saving
        /// </summary>
        public virtual event EventHandler<ReportSavedEventArgs> ReportSaved;

        /// <summary>
        /// Event for report generation, in case it fails.
        /// </summary>
        public virtual event EventHandler<ReportGenerationFailedEventArgs> ReportGenerationFailed;

        private IFilePathLogic filePathLogic;
        private IPrinterServiceCF printerService;
        private FileHelperCF fileHelper;
        private NotificationLogic notificationLogic;
        private IMessageBoxServiceCF messageBoxServiceCF;
        private ThreadPoolTaskScheduler lowPriorityTaskScheduler;
        private readonly CliProcessWrapper cliProcessWrapper;

        private readonly ILog log = LogManager.GetLogger(typeof(ReportHandlingBase));

        /// <summary>
        /// Gets the log4net logger for the report handling
        /// </summary>
        protected virtual ILog Log
        {
            get { return log; }
        }

        private ReportDiskSpaceChecker diskChecker;
        private ExtendedThreadPool extendedThreadPool;

        /// <summary>
        /// <see cref="ReportHandlingBase"/>
        /// </summary>
        protected ReportHandlingBase(ReportDiskSpaceChecker diskChecker, ExtendedThreadPool extendedThreadPool)
        {
            this.DiskChecker = diskChecker;
            this.ExtendedThreadPool = extendedThreadPool;
        }

        /// <summary>
        /// <see cref="ReportHandlingBase"/>
        /// </summary>
        protected ReportHandlingBase(ReportDiskSpaceChecker diskChecker, ExtendedThreadPool extendedThreadPool, CliProcessWrapper cliProcessWrapper, IMessageBoxServiceCF messageBoxServiceCF)
        {
            this.DiskChecker = diskChecker;
            this.ExtendedThreadPool = extendedThreadPool;
            this.messageBoxServiceCF = messageBoxServiceCF;
            this.cliProcessWrapper = cliProcessWrapper;
        }

        /// <summary>
        /// <see cref="ReportHandlingBase"/>
        /// </summary>
        protected ReportHandlingBase(ReportDiskSpaceChecker diskChecker, ExtendedThreadPool extendedThreadPool, NotificationLogic notificationLogic, IFilePathLogic filePathLogic, FileHelperCF fileHelper, IPrinterServiceCF printerService)
            : this(diskChecker, extendedThreadPool)
        {
            this.notificationLogic = notificationLogic;
            this.filePathLogic = filePathLogic;
            this.fileHelper = fileHelper;
            this.printerService = printerService;
        }

        /// <summary>
        /// Gets the report disk space checker.
        /// </summary>
        protected ReportDiskSpaceChecker DiskChecker
        {
            get { return diskChecker; }
            set { diskChecker = value; }
        }

        /// <summary>
        /// Gets the report handling thread pool (which stores <see cref="ExtendedThreadPool"/> instance).
        /// </summary>
        protected ExtendedThreadPool ExtendedThreadPool
        {
            get { return extendedThreadPool; }
            set { extendedThreadPool = value; }
        }

        /// <summary>
        /// Gets a reference to a <see cref="NotificationLogic"/> instance used to display notification messages.
        /// </summary>
        protected NotificationLogic NotificationLogic
        {
            get
            {
                return this.notificationLogic ?? (this.notificationLogic = new NotificationLogic(null));
            }
        }

        /// <summary>
        /// Gets a reference to a FileHelperCF instance used to process files.
        /// </summary>
        protected FileHelperCF FileHelper
        {
            get { return this.fileHelper ?? (this.fileHelper = new FileHelperCF()); }
        }

        /// <summary>
        /// Gets a reference to an instance of <see cref="IPrinterServiceCF"/> loaded from the service container. 
        /// </summary>
        protected virtual IPrinterServiceCF PrinterService
        {
            get
            {
                if (this.printerService == null)
                {
                    this.printerService = ServiceContainerCF.GetService<IPrinterServiceCF>();
                }

                return this.printerService;
            }
        }

        /// <summary>
        /// Gets the <see cref="IFilePathLogic"/> instance used.
        /// </summary>
        /// <remarks>
        /// Property is not private in order to allow derived classes to provide custom implementation of the interface and access it.
        /// </remarks>
        protected virtual IFilePathLogic FilePathLogic
        {
            get
            {
                if (this.filePathLogic == null)
                {
                    this.filePathLogic = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IFilePathLogic>();
                }

                return this.filePathLogic;
            }
        }


        /// <summary>
        /// Gets the low-priority task scheduler that runs tasks on background threads.
        /// </summary>
        protected virtual ITaskScheduler LowPriorityTaskScheduler
        {
            get
            {
                if (this.lowPriorityTaskScheduler == null)
                {
                    this.lowPriorityTaskScheduler = new ThreadPoolTaskScheduler(ThreadPriority.BelowNormal);
                }

                return this.lowPriorityTaskScheduler;
            }
        }

        private bool CheckForAvailableDiskSpace(IReport report, string destinationPath)
        {
            return !DiskChecker.ThereIsNotEnoughDiskSpaceForReport(report, destinationPath);
        }

        /// <summary>
        /// Saves the values to a given destination
        /// </summary>
        /// <param name="report"><see cref="IReport"/></param>
        /// <param name="destinationPath">The path to save report</param>
        public virtual ITask Save(IReport report, string destinationPath)
        {
            var task = new Common.Utilities.Threading.Task(() =>
            {
                GenerateAndSaveReport(report, destinationPath);
            });
            task.Start(LowPriorityTaskScheduler);
            return task;
        }

        /// <summary>
        /// Creates a report generator
        /// </summary>
        protected virtual IReportGenerator CreateReportGenerator()
        {
            return ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IReportGenerator>();
        }

        /// <summary>
        /// Notifies the user via notification window that the report will be printed
        /// </summary>
        /// <param name="report">The report generation parameters
        /// <see cref="IReport"/>
        /// </param>
        protected void NofitfyAboutPrinting(IReport report)
        {
            NotificationLogic.UpdateNotificationMessage(
                string.Format(Resources.Texts.TextsCF.ReportGenerationPrintingMessage.GetTranslation(), report.Name), 10, true);
        }

        /// <summary>
        /// Stops displaying notification window
        /// </summary>
        protected void StopNotifying()
        {
            NotificationLogic.HideNotification();
        }

        private void GenerateAndSaveReport(IReport report, string destinationPath)
        {
            NotificationLogic.UpdateNotificationMessage(
                string.Format(Resources.Texts.TextsCF.ReportGenerationSavingMessage.GetTranslation(), report.Name), 10, true);

            var result = new ReportGenerationOutcome(report.Name, string.Empty);

            try
            {
                if (!TryToCheckForAvailableDiskSpace(report, destinationPath))
                {
                    this.FireReportGenerationFailed(GenerateReportAction.Save, report.Name, string.Empty,
                    Resources.Texts.TextsCF.ReportGenerationFailedDiskSpace.GetTranslation(), null);

                    return;
                }

                result = CreateReportGenerator().GenerateAndSave(report, destinationPath);

                var createPdf = false;

                switch (report.ReportFormat)
                {
                    case ReportFormats.Pdf:
                    case ReportFormats.Word:
                        createPdf = true;
                        break;
                }

                if (createPdf)
                {
                    var stringBuilder = new StringBuilder();
                    const string xlsToPdfConverterPath = @"\Assets\Tools\PdfRasterizer" + "\\PdfRasterizerConsoleApp.exe";

                    NotificationLogic.UpdateNotificationMessage(Resources.Texts.TextsCF.GeneratingPdfFile, 10, true);

                    Log.Debug($"Pdf saved to {result.FullPath}");

                    var path = result.FullPath.Replace(".xlsx", ".pdf");
                    var arguments = $"\"{result.FullPath}\" \"{path}\"";

                    Log.Debug(arguments);

                    int rc = 0;

                    //run the external process & wait for it to finish
                    var options = new CliProcessOptions(receiveOutput: s => { stringBuilder.Append(s); });
                    rc = this.cliProcessWrapper.Run(xlsToPdfConverterPath, arguments, options);

                    if (rc != 0)
                    {
                        Log.Error($"{xlsToPdfConverterPath} exited with {rc}: {stringBuilder}");

                        var messageBoxService = messageBoxServiceCF;

                        messageBoxService?.Show(TextsCF.GeneratingPdfFileFailed.GetTranslation(), TextsCF.Error.GetTranslation(), PeldevioMessageBoxButtons.OK,
                            PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);
                        return;
                    }

                    Log.Debug("Generated Pdf");
                }

                if (report.ReportFormat == ReportFormats.Pdf)
                {
                    //we need to delete xls file there as it was converted to .pdf above
                    Log.Debug("Deleting XLS used for PDF.");
                    System.IO.File.Delete(result.FullPath);
                }

                FireReportSaved(result.FileName, result.Name);
            }
            catch (Exception ex)
            {
                Log.Debug($"Got ex while Generationg report {ex.Message}");

                HandleReportGenerationFailure(GenerateReportAction.Save, result.Name, result.FileName, ex);
            }
            finally
            {
                StopNotifying();
            }
        }

        private bool TryToCheckForAvailableDiskSpace(IReport report, string destinationPath)
        {
            try
            {
                return CheckForAvailableDiskSpace(report, destinationPath);
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// In case of a failure, deletes the report that has been temporarily stored into the Temp folder.
        /// </summary>
        protected void CleanUpTemporarySavedReportFile(IReportTemplatePathDetails generatedReport, ReportGenerationOutcome result)
        {
            if (generatedReport == null)
            {
                return;
            }

            var path = Path.Combine(Path.Combine(generatedReport.DestinationFolderPath, "Images"), result.FileName);

            if (FileHelper.Exists(path))
            {
                FileHelper.Delete(path);
            }
        }

        /// <summary>
        /// Handles report generation failure (logs exception message and fires <see cref="ReportGenerationFailed"/> event with an error message "See log file").
        /// </summary>
        /// <param name="action">Print or Save action corresponding to a failed report generation</param>
        /// <param name="reportName">Name of a failed report</param>
        /// <param name="fileName">Name of the generated, failed report file (if it has been already generated)</param>
        /// <param name="exception">Exception thrown</param>
        protected void HandleReportGenerationFailure(GenerateReportAction action, string reportName, string fileName, Exception exception)
        {
            Log.Error(string.Format("Generation of report {0} failed on action {1}", reportName, action), exception);

            FireReportGenerationFailed(action, reportName, fileName, Resources.Texts.TextsCF.ReportGenerationFailedSeeLogCaption.GetTranslation(), exception);
        }

        /// <summary>
        /// Safely fires the <see cref="ReportPrinted"/> event.
        /// </summary>
        /// <param name="reportName">Name of a printed report</param>
        protected virtual void FireReportPrinted(string reportName)
        {
            var eventHandler = this.ReportPrinted;

            if (eventHandler != null)
            {
                PeldevioApplication.InvokeSynchronized(() => this.ReportPrinted(this, new ReportPrintedEventArgs(reportName)));
            }
        }

        /// <summary>
        /// Safely fires the <see cref="ReportSaved"/> event.
        /// </summary>
        /// <param name="reportName">Name of a saved report</param>
        /// <param name="generatedReportFileName">Name of generated report file</param>
        protected virtual void FireReportSaved(string reportName, string generatedReportFileName)
        {
            var eventHandler = this.ReportSaved;

            if (eventHandler != null)
            {
                PeldevioApplication.InvokeSynchronized(
                    () => this.ReportSaved(this, new ReportSavedEventArgs(reportName, generatedReportFileName)));
            }
        }

        /// <summary>
        /// Safely fires the <see cref="ReportGenerationFailed"/> event.
        /// </summary>
        /// <param name="action">Print or Save action corresponding to a failed report generation</param>
        /// <param name="reportName">Name of a report that failed to generate</param>
        /// <param name="generatedFileName">Name of the generated (at least partially) file</param>
        /// <param name="message">Exception message</param>
        /// <param name="exception">Exception thrown</param>
        protected virtual void FireReportGenerationFailed(GenerateReportAction action, string reportName, string generatedFileName, string message, Exception exception)
        {
            var eventHandler = this.ReportGenerationFailed;

            if (eventHandler != null)
            {
                PeldevioApplication.InvokeSynchronized(() => this.ReportGenerationFailed(this,
                    new ReportGenerationFailedEventArgs(action, reportName, generatedFileName, message, exception)));
            }
        }

        #region IReportHandling explicit interface methods and events

        // those are the events defined on the interface. out default implementation method uses our custom events above
        // thus we implement them explicitly on the interface, to not make a collision of event names

        ITask IReportHandling.Save(IReport report, string destinationPath)
        {
            return this.Save(report, destinationPath);
        }

        event EventHandler<ReportPrintedEventArgs> IReportHandling.ReportPrinted
        {
            add
            {
                this.ReportPrinted += value;
            }
            remove
            {
                this.ReportPrinted -= value;
            }
        }

        event EventHandler<ReportSavedEventArgs> IReportHandling.ReportSaved
        {
            add
            {
                this.ReportSaved += value;
            }
            remove
            {
                this.ReportSaved -= value;
            }
        }

        event EventHandler<ReportGenerationFailedEventArgs> IReportHandling.ReportGenerationFailed
        {
            add
            {
                this.ReportGenerationFailed += value;
            }
            remove
            {
                this.ReportGenerationFailed -= value;
            }
        }
        #endregion
    }
}
