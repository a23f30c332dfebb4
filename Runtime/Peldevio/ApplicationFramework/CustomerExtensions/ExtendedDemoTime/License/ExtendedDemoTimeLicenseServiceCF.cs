/*
 * Registers a license service for ILicenseService under ExtendedDemoTimeFeature, on compact WinCE
 * targets and in simulation. Its only changes to the base are a longer demo period and its own
 * logger.
 */
using System;
using log4net;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Tools.License;
using Peldevio.ApplicationFramework.Interfaces.License;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ExtendedDemoTime.License
{
    /// <summary>
    /// Class for modified LicenseServiceCF.
    /// </summary>
    [PlatformFactory(typeof(ExtendedDemoTimeLicenseServiceCF), typeof(ILicenseService),
        typeof(ExtendedDemoTimeFeature), 1)]
    [PlatformFactoryUsage(TargetPlatform.WinCECompact, CpuArchitecture.All)]
    [PlatformFactorySimulationUsage]
    public class ExtendedDemoTimeLicenseServiceCF : LicenseServiceBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ExtendedDemoTimeLicenseServiceCF class.
        /// </summary>
        public ExtendedDemoTimeLicenseServiceCF()
            : base()
        {
            // Runs after base(), so it replaces any value the base constructor set; 12 hours gives
            // 720.0 minutes, cast to 720.
            DemoTimeMinutes = (int)TimeSpan.FromHours(ExtendedDemoTimeConsts.DemoTimeHours).TotalMinutes;
        }

        #endregion

        private static readonly ILog log = LogManager.GetLogger(typeof(ExtendedDemoTimeLicenseServiceCF));

        #region Protected Properties

        /// <summary>
        /// Hands the base class this type's logger, which is created once and shared by all
        /// instances.
        /// </summary>
        protected override ILog Log
        {
            get { return log; }
        }

        #endregion
    }
}
