/*
 * License service for the Compact target on all CPU architectures, which its attributes register
 * with the platform factory as the ILicenseService implementation. All behaviour comes from
 * LicenseServiceBase; this class only supplies its own logger and the four lazy dependencies.
 */
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.License;
using Core.Api.DI.PlatformFactory;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.Instantiation;

namespace Peldevio.ApplicationFramework.Tools.License
{
    [PlatformFactory(typeof(LicenseServiceCF), typeof(ILicenseService))]
    [PlatformFactoryUsage(Core.Api.Platform.TargetPlatform.Compact, CpuArchitecture.All)]
    [PlatformFactorySimulationUsage]
    public class LicenseServiceCF : LicenseServiceBase
    { 
        private static readonly ILog Logger = LogManager.GetLogger(typeof(LicenseServiceCF));

        /// <summary>
        /// Hands the base class a logger named after this type.
        /// </summary>
        protected override ILog Log
        {
            get { return Logger; }
        }

        /// <summary>
        /// Asks ServiceContainerCF for lazy handles to the four services and passes them to the
        /// internal constructor.
        /// </summary>
        public LicenseServiceCF()
            : this(ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>(),
            ServiceContainerCF.GetServiceLazy<IRootComponentService>(),
            ServiceContainerCF.GetServiceLazy<IBrandService>(),
            ServiceContainerCF.GetServiceLazy<IChannelInfo>())
        { 
        }

        /// <summary>
        /// Because this constructor is internal, code in the same assembly can pass other lazy
        /// handles. It forwards them unchanged to the base.
        /// </summary>
        internal LicenseServiceCF(ILazy<IGlobalReferenceService> globalReferenceServiceLazy,
            ILazy<IRootComponentService> rootComponentServiceLazy,
            ILazy<IBrandService> brandServiceLazy,
            ILazy<IChannelInfo> channelInfoLazy)
            : base(globalReferenceServiceLazy,
            rootComponentServiceLazy,
            brandServiceLazy, channelInfoLazy) 
        {  
        }
    }
}
