namespace Peldevio.ApplicationFramework.Tools.Controls.CircularMeter
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using Core.Api.DI;
    using Core.Api.Platform;
    using Core.Api.RuntimeControl;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Peldevio.ApplicationFramework.Common.Tools;
    using Peldevio.ApplicationFramework.Controls.Controls;
    using Peldevio.ApplicationFramework.Interfaces.Controls.CircularMeter;

    /// <summary>
    /// This class overrides the base tool Ide for Needle Appearance.
    /// </summary>
    [PeldevioTool]
    [Export(typeof(IRuntimeToolProvider))]
    public class NeedleAppearanceToolIde : ToolBaseIde, IRuntimeToolProvider
    {
        #region Members

        private readonly ILazy<Core.Api.Feature.IFeatureSecurityServiceIde> featureSecurityService;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NeedleAppearanceToolIde"/> class.
        /// </summary>
        public NeedleAppearanceToolIde()
            : this(ServiceContainerCF.GetServiceLazy<Core.Api.Feature.IFeatureSecurityServiceIde>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NeedleAppearanceToolIde"/> class.
        /// </summary>
        /// <param name="featureSecurityService">The feature security service</param>
        public NeedleAppearanceToolIde(ILazy<Core.Api.Feature.IFeatureSecurityServiceIde> featureSecurityService)
        {
            this.featureSecurityService = featureSecurityService;
        }

        #endregion

        #region Overrides of ToolBaseIde

        /// <summary>
        /// Initialize any features,services etc.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // The feature is registered only if missing, so running Init more than once does not
            // register it twice; it is then always enabled.
            if (!this.featureSecurityService.Value.FeatureExists<AnimatedNeedleFeature>())
            {
                RegisterFeatureAccess(new AnimatedNeedleFeature());
            }

            this.featureSecurityService.Value.Enable<AnimatedNeedleFeature>();
        }

        /// <summary>
        /// Registers the services used by the tool.
        /// </summary>
        protected override void RegisterServices()
        {
            base.RegisterServices();

            // The service is registered before names are added, and it keeps a reference to its
            // own list, so names added afterwards are visible through the registered service.
            INeedleAppearanceServiceIde service = new Private.NeedleAppearanceServiceIde();
            RegisterService<INeedleAppearanceServiceIde>(service);

            // Only the Cf platform receives names here; every other platform keeps an empty list
            // until a caller registers names for it.
            service.RegisterNeedleNames(DefaultNeedleRendererCF.SupportedNeedleNames, TargetPlatform.Cf);
        }

        #endregion

        #region IRuntimeTool Implementation

        /// <summary>
        /// Gets the Core.Api.RunTimeControl.RuntimeTool types.
        /// </summary>
        IEnumerable<Type> IRuntimeToolProvider.RuntimeTools
        {
            get
            {
                // This is the runtime counterpart that this design-time tool provides.
                return new Type[] { typeof(NeedleAppearanceToolCF) };
            }
        }
        #endregion
    }
}
