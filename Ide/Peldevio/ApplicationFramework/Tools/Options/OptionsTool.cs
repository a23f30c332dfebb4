namespace Peldevio.ApplicationFramework.Tools.Options
{
    using System.ComponentModel.Composition;

    using Core.Api.Feature;
    using Core.Api.Service;
    using Core.Api.Tools;

    using Common.Features.IdeOptions;
    using Common.Tools;

    using Interfaces;

    /// <summary>
    /// The options tool.
    /// </summary>
    [Export(typeof(ITool))]
    public class OptionsTool : ToolBaseIde
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionsTool"/> class.
        /// </summary>
        public OptionsTool()
        {
            this.Name = "Peldevio.ApplicationFramework.Tools.Options";
        }

        #endregion

        #region Methods

        /// <summary>
        /// Registers the services that are provided by this tool.
        /// </summary>
        protected override void RegisterServices()
        {
            // The feature security service is passed lazily so it is resolved only when the
            // options dialog first filters options.
            this.RegisterService<IIDEOptionsService>(new IDEOptionsService(ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>()));
        }

        /// <summary>
        /// Registers the feature access for the options tool.
        /// </summary>
        protected override void RegisterFeatureAccess()
        {
            base.RegisterFeatureAccess();

            // Base registrations come first; this adds the localization options feature, created
            // with true.
            RegisterFeatureAccess(new LocalizationOptionsFeature(true));
        }

        #endregion
    }
}
