/*
 * Provides the platform factory's IReportHandling, built on a disk-space checker and its own
 * thread pool. It changes how reports are printed based on the current printer device. When that
 * printer has no connection, the base Print is used. Otherwise PrintInternal runs on a new task
 * that is started before it is returned.
 */
namespace Peldevio.ApplicationFramework.Tools.Reporting
{
    using System.IO;
    using Common.Data;
    using Common.Utilities.Threading;
    using Core.Api.DI.PlatformFactory;
    using Core.Api.Service;
    using Interfaces;
    using Interfaces.Reporting;
    using log4net;

    /// <summary>
    /// Service implementation of the <see cref="IReportHandling"/>.
    /// </summary>
    [PlatformFactory(typeof(ReportHandling), typeof(IReportHandling))]
    [PlatformFactoryUsage(global::Core.Api.Platform.TargetPlatform.Any)]
    public partial class ReportHandling : ReportHandlingBase
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ReportHandling));
        /// <summary>
        /// Resolved once, when the type is first used, and shared by every instance through the
        /// disk-space checker.
        /// </summary>
        private static readonly IFilePathLogic FilePath = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IFilePathLogic>();

        public ReportHandling()
            : base(new ReportDiskSpaceChecker(FilePath), new Common.Utilities.Threading.ExtendedThreadPool())
        {
        }

        protected override ILog Log
        {
            get { return Logger; }
        }

        public override ITask Print(IReport report)
        {
            if (this.ShouldShowPrintReportDialog)
            {
                return base.Print(report);
            }

            // The task is started before it is returned, so the caller gets work that is already
            // running and can wait on it.
            var task = new Task(() => this.PrintInternal(report));
            task.Start();
            return task;
        }

        private bool ShouldShowPrintReportDialog
        {
            get
            {
                // The device is looked up again on each read, so a change of printer connection
                // affects the next Print call.
                var device = ServiceContainerCF.GetService<IDeviceManagerServiceCF>().GetOutputDevice<IPrinterDevice>();
                return device.PrinterConnection == ConnectionType.None;
            }
        }
    }
}
