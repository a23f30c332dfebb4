/*
 * Registers the Compact Framework implementation of IReportHandling with the platform factory for
 * every CPU architecture. The reporting behavior itself comes from ReportHandlingBase, and this
 * class only picks the collaborators passed to it and the logger it writes to.
 */
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Core.Api.Service;
using log4net;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.IO;
using Peldevio.ApplicationFramework.Common.Utilities.Threading;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.FilePath;
using Peldevio.ApplicationFramework.Interfaces.Reporting;

namespace Peldevio.ApplicationFramework.Tools.Reporting
{
    /// <summary>
    /// All public members should be accessed by PlatformFactory to avoid invoking component internals
    /// </summary>
    [PlatformFactory(typeof(ReportHandlingCF), typeof(IReportHandling))]
    [PlatformFactoryUsage(TargetPlatform.CF, CpuArchitecture.All)]
    public class ReportHandlingCF : ReportHandlingBase
    {
        private static readonly ILog LogInstance = LogManager.GetLogger(typeof(ReportHandlingCF));
        /// <summary>
        /// Resolved once, when the type is first initialized, through the service container; every
        /// instance made by the default constructor shares it through its disk space checker.
        /// </summary>
        private static readonly IFilePathLogic FilePathLogicInstance = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IFilePathLogic>();

        public ReportHandlingCF()
            : base(new ReportDiskSpaceChecker(FilePathLogicInstance), new ExtendedThreadPool())
        {
        }

        /// <summary>
        /// Hands each supplied collaborator unchanged to the base constructor.
        /// </summary>
        public ReportHandlingCF(ReportDiskSpaceChecker diskSpaceChecker, ExtendedThreadPool extendedThreadPool, NotificationLogic notificationLogic, IFilePathLogic filePathLogic, FileHelperCF fileHelper, IPrinterServiceCF printerService)
            : base(diskSpaceChecker, extendedThreadPool, notificationLogic, filePathLogic, fileHelper, printerService)
        {
        }

        protected override ILog Log => LogInstance;
    }
}
