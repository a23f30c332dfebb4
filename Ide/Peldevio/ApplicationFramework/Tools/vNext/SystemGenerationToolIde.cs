using System.ComponentModel.Composition;
using Core.Api.DI;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Constants;

namespace Peldevio.ApplicationFramework.Tools.vNext
{
    /// <summary>
    /// Tool to manage system generation.
    /// </summary>
    [PeldevioTool]
    public sealed class SystemGenerationToolIde : ToolBaseIde
    {
        /// <summary>
        /// The brand service instance.
        /// </summary>
        private readonly ILazy<IBrandService> mBrandService;

        /// <summary>
        /// The feature security service instance.
        /// </summary>
        private readonly ILazy<IFeatureSecurityServiceIde> mFeatureSecurityServiceIde;

        /// <summary>
        /// The target service instance.
        /// </summary>
        private readonly ILazy<ITargetService> mTargetService;

        /// <summary>
        /// The registered system generation service.
        /// </summary>
        private ISystemGenerationService mSystemGenerationService;

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemGenerationToolIde"/> class.
        /// </summary>
        public SystemGenerationToolIde()        
            : this( ServiceContainerCF.GetServiceLazy<IBrandService>(), ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>(), ServiceContainerCF.GetServiceLazy<ITargetService>() )
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemGenerationToolIde"/> class.
        /// </summary>
        /// <param name="pBrandService">Brand service instance.</param>
        /// <param name="pFeatureSecurityServiceIde">Feature security service instance.</param>
        /// <param name="pTargetService">Target service instance.</param>
        internal SystemGenerationToolIde( 
               ILazy<IBrandService> pBrandService,
               ILazy<IFeatureSecurityServiceIde> pFeatureSecurityServiceIde,
               ILazy<ITargetService> pTargetService) 
        {
            Assert.IsNotNull ( pBrandService, "pBrandService" );
            mBrandService = pBrandService;
            Assert.IsNotNull(pFeatureSecurityServiceIde, "pFeatureSecurityServiceIde");
            mFeatureSecurityServiceIde = pFeatureSecurityServiceIde;
            Assert.IsNotNull(pTargetService, "pTargetService");
            mTargetService = pTargetService;
        }
      
        protected override void RegisterServices()
        {
            base.RegisterServices();
            // The feature service is resolved now, while brand and target stay lazy and are read
            // on every query.
            var vSystemGenerationService = new SystemGenerationService( mBrandService, mFeatureSecurityServiceIde.Value, mTargetService );
            // The same instance is registered under both interfaces, so gaps set through the setup
            // interface affect the query service.
            base.RegisterService<ISystemGenerationServiceSetup>(vSystemGenerationService);
            // Init depends on this field, so RegisterServices must run before Init.
            mSystemGenerationService = vSystemGenerationService;
            base.RegisterService<ISystemGenerationService>( mSystemGenerationService );
        }

        protected override void RegisterFeatureAccess()
        {
            base.RegisterFeatureAccess();

            RegisterFeatureAccess( new DisableGapsFilteringFeature() );
        }
        /// <summary>
        /// Initializes the tool.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            ((ISystemGenerationServiceSetup)mSystemGenerationService).SetTypeGaps( $"Peldevio.ApplicationFramework.Common.Tools.ClientServerToolBase, {ApplicationConstants.BrandedFwAssemblies.COM}", true, true);
        }
    }
}
