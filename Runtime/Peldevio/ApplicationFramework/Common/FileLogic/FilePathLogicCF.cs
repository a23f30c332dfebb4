/*
 * Registered by its platform factory attributes as the IFilePathLogic implementation for the
 * CeNet350 target; all path, drive and space logic is inherited from FilePathLogicBase, and this
 * class only supplies the logger that HandleErrorMessage writes exception details to.
 */
namespace Peldevio.ApplicationFramework.Common.FileLogic
{
    using Core.Api.DI.PlatformFactory;
    using Core.Api.Platform;
    using log4net;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// IFilePathLogic interface implementation for CE platform
    /// </summary>
    [PlatformFactoryUsage(TargetPlatform.CeNet350, CpuArchitecture.AnyCPU)]
    [PlatformFactory(typeof(FilePathLogicCF), typeof(IFilePathLogic))]
    public class FilePathLogicCF : FilePathLogicBase
    {
        /// <summary>
        /// One static logger, named after this type, is shared by every instance.
        /// </summary>
        private static readonly ILog LogCF = LogManager.GetLogger(typeof(FilePathLogicCF));

        /// <summary>
        /// Gets log.
        /// </summary>
        /// <value>My log</value>
        protected override ILog Log
        {
            get { return LogCF; }
        }
    }
}
