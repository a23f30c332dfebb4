/*
 * Builds one SystemGenerationService from lazily obtained brand, feature and target services and
 * exposes it under both its query and setup interfaces. The tool also adds the
 * disable-gaps-filtering feature and, on Init, registers a built-in gap override.
 */
using System.ComponentModel.Composition;

using Core.Api.Utilities;

using Peldevio.ApplicationFramework.Common.Tools;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools
{
    /// <summary>
    /// Definition of IDE tool "System Generation". It registers all the services of specification of the
    /// plugin "ISystemGenerationService".
    /// </summary>
    [Core.Api.DI.PeldevioTool]
    public sealed class SystemGenerationToolIde : ToolBaseIde
    {
        private readonly ILazy<IBrandService> brandService;
        private readonly ILazy<Core.Api.Feature.IFeatureSecurityServiceIde> featureService;
        private readonly ILazy<Core.Api.ProjectTarget.ITargetService> targetService;
        private ISystemGenerationService systemGenerationService;

        /// <summary>
        /// The parameterless constructor pulls lazy handles from the global service container,
        /// while the internal one lets callers supply their own.
        /// </summary>
        public SystemGenerationToolIde() : this(Core.Api.Service.ServiceContainerCF.GetServiceLazy<IBrandService>(), Core.Api.Service.ServiceContainerCF.GetServiceLazy<Core.Api.Feature.IFeatureSecurityServiceIde>(), Core.Api.Service.ServiceContainerCF.GetServiceLazy<Core.Api.ProjectTarget.ITargetService>())
        {
        }

        internal SystemGenerationToolIde(ILazy<IBrandService> brandService, ILazy<Core.Api.Feature.IFeatureSecurityServiceIde> featureService, ILazy<Core.Api.ProjectTarget.ITargetService> targetService)
        {
            Assert.IsNotNull(brandService, ToolsStringResources.SystemGenerationToolNoBrandService);

            Assert.IsNotNull(featureService, ToolsStringResources.SystemGenerationToolNoFeatureService);

            Assert.IsNotNull(targetService, ToolsStringResources.SystemGenerationToolNoTargetService);

            this.brandService = brandService;

            this.featureService = featureService;

            this.targetService = targetService;
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();

            // The feature service is resolved here. The brand and target services stay lazy and
            // are passed on as handles.
            systemGenerationService = new SystemGenerationService(brandService, featureService.Value, targetService);

            // The same instance is registered under both interfaces, so overrides set through the
            // setup interface change the answers of the query interface.
            RegisterService<ISystemGenerationService>(systemGenerationService);

            RegisterService<ISystemGenerationServiceSetup>((ISystemGenerationServiceSetup)systemGenerationService);
        }

        protected override void RegisterFeatureAccess()
        {
            base.RegisterFeatureAccess();

            RegisterFeatureAccess(new DisableGapsFilteringFeature());
        }

        protected override void Init()
        {
            base.Init();

            // Depends on RegisterServices having run before Init, because otherwise the field is
            // still null.
            var tools = systemGenerationService as ISystemGenerationServiceSetup;

            // The name carries no assembly, so Type.GetType finds it only in the calling assembly
            // or the core library. If the type is not found, the call does nothing.
            tools.SetGapForType("Peldevio.ApplicationFramework.Interfaces.AxCalendar", true, true);
        }
    }
}
