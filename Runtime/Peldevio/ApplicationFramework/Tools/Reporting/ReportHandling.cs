/*
 * Saves reports in the background and reports the result through events. Save queues
 * GenerateAndSaveReport on a scheduler whose threads run at below-normal priority. That method
 * shows a progress notification and checks disk space. It then asks a factory-created generator to
 * write the file and, for the two Word-to-PDF formats, runs an external converter through
 * CliProcessWrapper. A successful save raises ReportSaved, while failures raise
 * ReportGenerationFailed or show a message box. Once the try block is entered, the finally block
 * always hides the notification.
 */
using System;
using System.IO;
using System.Text;
using log4net;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.IO;
using Peldevio.ApplicationFramework.Common.Utilities.Threading;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.FilePath;
using Peldevio.ApplicationFramework.Interfaces.Reporting;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.CliProcess;
using Core.Api.Service;
using Core.Api.DI.PlatformFactory;
using Peldevio.ApplicationFramework.Common.FilePath;

namespace Peldevio.ApplicationFramework.Tools.Reporting
{
    [PlatformFactory(typeof(ReportHandling), typeof(IReportHandling))]
    [PlatformFactoryUsage]
    public class ReportHandling : IReportHandling
    {
        private static readonly ILog s_Log = LogManager.GetLogger(typeof(ReportHandling));

        private readonly CliProcessWrapper m_CliProcessWrapper;
        private IMessageBoxServiceCF m_MessageBoxService;
        private IFilePathLogic m_FilePathLogic;
        private FileHelperCF m_FileHelper;
        private NotificationLogic m_NotificationLogic;
        private ThreadPoolTaskScheduler m_LowPriorityTaskScheduler;

        /// <summary>
        /// Resolves every collaborator from the service container. The message box service comes
        /// from GetServiceSafe, so it may be null, and GenerateAndSaveReport checks for that before
        /// showing the conversion error. The disk checker gets its own IFilePathLogic instance,
        /// separate from the one the FilePathLogic property creates.
        /// </summary>
        public ReportHandling()
            : this(
                new ReportDiskSpaceChecker(ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IFilePathLogic>()),
                new ExtendedThreadPool(),
                new CliProcessWrapper(),
                ServiceContainerCF.GetServiceSafe<IMessageBoxServiceCF>())
        {
        }

        /// <summary>
        /// Lets a derived class supply its own disk checker, thread pool, process wrapper and
        /// message box service instead of resolving them from the container.
        /// </summary>
        protected ReportHandling(
            ReportDiskSpaceChecker diskChecker,
            ExtendedThreadPool extendedThreadPool,
            CliProcessWrapper cliProcessWrapper,
            IMessageBoxServiceCF messageBoxServiceCF)
        {
            DiskChecker = diskChecker;
            m_CliProcessWrapper = cliProcessWrapper;
            m_MessageBoxService = messageBoxServiceCF;
            ExtendedThreadPool = extendedThreadPool;
        }

        public virtual event EventHandler<ReportPrintedEventArgs> ReportPrinted;

        public virtual event EventHandler<ReportSavedEventArgs> ReportSaved;

        public virtual event EventHandler<ReportGenerationFailedEventArgs> ReportGenerationFailed;

        protected virtual ILog Log
        {
            get
            {
                return s_Log;
            }
        }

        protected ReportDiskSpaceChecker DiskChecker { get; set; }

        protected ExtendedThreadPool ExtendedThreadPool { get; set; }

        /// <summary>
        /// Created on first access and reused for every later notification, so the show and hide
        /// calls act on the same instance.
        /// </summary>
        protected NotificationLogic NotificationLogic
        {
            get
            {
                if (m_NotificationLogic == null)
                {
                    m_NotificationLogic = new NotificationLogic();
                }

                return m_NotificationLogic;
            }
        }

        protected FileHelperCF FileHelper
        {
            get
            {
                if (m_FileHelper == null)
                {
                    m_FileHelper = new FileHelperCF();
                }

                return m_FileHelper;
            }
        }

        /// <summary>
        /// Resolved from the platform factory only when first read and cached afterwards.
        /// </summary>
        protected virtual IFilePathLogic FilePathLogic
        {
            get
            {
                if (m_FilePathLogic == null)
                {
                    m_FilePathLogic = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IFilePathLogic>();
                }

                return m_FilePathLogic;
            }
        }

        /// <summary>
        /// Built once with BelowNormal priority, so every report saved through Save runs below
        /// normal priority.
        /// </summary>
        protected virtual ITaskScheduler LowPriorityTaskScheduler
        {
            get
            {
                if (m_LowPriorityTaskScheduler == null)
                {
                    m_LowPriorityTaskScheduler = new ThreadPoolTaskScheduler(System.Threading.ThreadPriority.BelowNormal);
                }

                return m_LowPriorityTaskScheduler;
            }
        }

        /// <summary>
        /// Returns as soon as the task is started, before generation finishes. The caller learns
        /// the result from the events, because GenerateAndSaveReport catches its own exceptions.
        /// </summary>
        public virtual ITask Save(IReport report, string destinationPath)
        {
            var task = new Task(() => GenerateAndSaveReport(report, destinationPath));

            task.Start(LowPriorityTaskScheduler);

            return task;
        }

        /// <summary>
        /// Turns the checker's negative question into a positive answer: true means there is enough
        /// space.
        /// </summary>
        private bool ValidateDiskUsage(IReport report, string path)
        {
            return !DiskChecker.ThereIsNotEnoughDiskSpaceForReport(report, path);
        }

        protected virtual IReportGenerator CreateReportGenerator()
        {
            return ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IReportGenerator>();
        }

        /// <summary>
        /// Formats the report name into the translated printing text and shows it for 10 seconds,
        /// kept visible until StopNotifying hides it.
        /// </summary>
        protected void NofitfyAboutPrinting(IReport report)
        {
            NotificationLogic.UpdateNotificationMessage(
                string.Format(
                    TextsCF.ReportGenerationPrintingMessage.GetTranslation(),
                    report.Name),
                10, // display the message for 10 seconds
                true); // make it stay visible(show a progress to the user that something is happening)
        }

        protected void StopNotifying()
        {
            NotificationLogic.HideNotification();
        }

        private void GenerateAndSaveReport(IReport report, string destinationPath)
        {
            var isPdfFormat = false;
            var reportFormat = ReportFormats.Word;
            var sb = new StringBuilder();
            var args = string.Empty;
            var command = string.Empty;

            NotificationLogic.UpdateNotificationMessage(
                string.Format(
                    TextsCF.ReportGenerationSavingMessage.GetTranslation(),
                    report.Name),
                10, // display the message for 10 seconds
                true); // make it stay visible(show a progress to the user that something is happening)
            // Starts with the report name and an empty file name, so the catch block still has a
            // name to report if the generator throws before outcome is reassigned.
            var outcome = new ReportGenerationOutcome(report.Name, string.Empty);
            try
            {
                // If space is short or the check throws IOException, the failed event carries an
                // empty file name and a null exception. Returning here still runs the finally
                // block.
                if (!HasEnoughDiskSpace(report, destinationPath))
                {
                    FireReportGenerationFailed(
                        GenerateReportAction.Save,
                        report.Name,
                        string.Empty,
                        TextsCF.ReportGenerationFailedDiskSpace.GetTranslation(),
                        null);

                    return;
                }

                var generator = CreateReportGenerator();

                outcome = generator.GenerateAndSave(report, destinationPath);

                // Only Word2PDF and Word2PDFA trigger the external conversion; every other format
                // goes straight to the saved event.
                isPdfFormat = report.ReportFormat == ReportFormats.Word2PDF || report.ReportFormat == ReportFormats.Word2PDFA;
                reportFormat = report.ReportFormat;

                if (isPdfFormat)
                {
                    NotificationLogic.UpdateNotificationMessage(TextsCF.GeneratingPdfFile, 10, true);
                    Log.Debug(string.Concat("file to convert: ", outcome.FullPath));

                    // Derives the Word file path by swapping the intermediary template extension
                    // for the template extension in the generated path. The generated file follows
                    // "-f pdf" and the derived path follows "-i" in the argument string.
                    var wordFile = outcome.FullPath.Replace(ApplicationPaths.ReportingIntermediaryTemplateFileExtension, ApplicationPaths.ReportingTemplateFileExtension);
                    args = string.Concat("-f pdf \"", outcome.FullPath, "\" ", "-i \"", wordFile, "\"");
                    command = "ObroNo\\Tools\\CF2PDF\\CF2PDF.dll";

                    Log.Debug(args);

                    // Collects the converter's output so it can be written to the error log if the
                    // process fails.
                    var onOutputUpdate = new Action<string>(message => sb.Append(message));
                    var runOptions = new CliProcessOptions(null, null, onOutputUpdate, null, null, false);
                    var result = m_CliProcessWrapper.Run(command, args, runOptions);
                    // A non-zero exit code logs the collected output and shows an error box when
                    // the service exists. It then returns without raising ReportSaved or
                    // ReportGenerationFailed.
                    if (result != 0)
                    {
                        Log.Error($"{command} result = {result} => {sb}");
                        if (m_MessageBoxService != null)
                        {
                            m_MessageBoxService.Show(
                                TextsCF.GeneratingPdfFileFailed.GetTranslation(),
                                TextsCF.Error.GetTranslation(),
                                PeldevioMessageBoxButtons.OK,
                                PeldevioMessageBoxIcon.Error,
                                PeldevioDialogResult.OK);
                        }

                        return;
                    }

                    Log.Debug("file converted: ");
                }

                // Only Word2PDF deletes the file at outcome.FullPath after conversion; Word2PDFA
                // keeps it.
                if (report.ReportFormat == ReportFormats.Word2PDF)
                {
                    Log.Debug("PdfFile generated. Restore old file path for validation.");

                    File.Delete(outcome.FullPath);
                }

                // Reached only after generation and any conversion have completed without error.
                FireReportSaved(outcome.FileName, outcome.Name);
            }
            catch (Exception ex)
            {
                // Any exception from the generator, the converter run or File.Delete ends here. It
                // is reported with the name and file name that outcome holds at that moment.
                Log.Debug("Could not save report [catch]" + ex.Message);

                HandleReportGenerationFailure(GenerateReportAction.Save, outcome.Name, outcome.FileName, ex);
            }
            finally
            {
                StopNotifying();
            }
        }

        /// <summary>
        /// An IOException from the checker counts as not enough space, so the save fails through
        /// the event. Other exceptions propagate to the catch in GenerateAndSaveReport.
        /// </summary>
        private bool HasEnoughDiskSpace(IReport report, string path)
        {
            try
            {
                return ValidateDiskUsage(report, path);
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the copy under a "Temporary" subfolder of the destination folder. For
        /// DestinationFolderPath "C:\Reports" and FileName "a.docx" the path is
        /// "C:\Reports\Temporary\a.docx". A null generatedReport or a missing file leaves
        /// everything unchanged.
        /// </summary>
        protected void CleanUpTemporarySavedReportFile(IReportTemplatePathDetails generatedReport, ReportGenerationOutcome result)
        {
            if (generatedReport == null)
            {
                return;
            }

            var temporarySavedReportFilePath = Path.Combine(Path.Combine(generatedReport.DestinationFolderPath, "Temporary"), result.FileName);

            if (FileHelper.Exists(temporarySavedReportFilePath))
            {
                FileHelper.Delete(temporarySavedReportFilePath);
            }
        }

        /// <summary>
        /// Logs the full exception at error level and gives subscribers only the generic translated
        /// "see log" message along with the exception object.
        /// </summary>
        protected void HandleReportGenerationFailure(GenerateReportAction action, string reportName, string fileName, Exception exception)
        {
            Log.Error($"Failed to generate report {reportName}, action {action}", exception);

            FireReportGenerationFailed(action, reportName, fileName, TextsCF.ReportGenerationFailedSeeLogCaption.GetTranslation(), exception);
        }

        /// <summary>
        /// The outer null check skips marshalling when nobody is subscribed. The null-conditional
        /// call inside covers handlers removed before the synchronized delegate runs.
        /// </summary>
        protected virtual void FireReportPrinted(string reportName)
        {
            if (ReportPrinted != null)
            {
                PeldevioApplication.InvokeSynchronized(() => ReportPrinted?.Invoke(this, new ReportPrintedEventArgs(reportName)));
            }
        }

        /// <summary>
        /// Passes its two arguments to ReportSavedEventArgs in the order received, on the thread
        /// chosen by PeldevioApplication.InvokeSynchronized.
        /// </summary>
        protected virtual void FireReportSaved(string reportName, string generatedReportFileName)
        {
            if (ReportSaved != null)
            {
                PeldevioApplication.InvokeSynchronized(() => ReportSaved?.Invoke(this, new ReportSavedEventArgs(reportName, generatedReportFileName)));
            }
        }

        /// <summary>
        /// Used both for the disk-space failure, with a null exception, and for caught exceptions
        /// through HandleReportGenerationFailure.
        /// </summary>
        protected virtual void FireReportGenerationFailed(GenerateReportAction action, string reportName, string generatedFileName, string message, Exception exception)
        {
            if (ReportGenerationFailed != null)
            {
                PeldevioApplication.InvokeSynchronized(() => ReportGenerationFailed?.Invoke(
                    this,
                    new ReportGenerationFailedEventArgs(action, reportName, generatedFileName, message, exception)));
            }
        }
    }
}
