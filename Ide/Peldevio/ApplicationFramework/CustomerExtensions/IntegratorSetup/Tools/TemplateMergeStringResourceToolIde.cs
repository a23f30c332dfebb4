/*
 * During tool initialization, replaces the registered IStringResourceService with a
 * TemplateMergeStringResourceService, but only when iXIntegratorSetupToolIde reports extension
 * author mode. The mode is read through iXIntegratorSetupToolIde.Instance, which that tool sets
 * only inside its RegisterFeatureAccess. This check therefore depends on that call having run
 * first; otherwise Instance is null.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.IntegratorSetup.Tools
{
    using Core.Api.Tools;
    using MergeUiIde.Resources;
    using Peldevio.ApplicationFramework.CustomerExtensions.IntegratorSetup.Tools;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Tools;
    using Peldevio.ApplicationFramework.Tools.StringResourceService;

    /// <summary>
    /// The merge string resource tool take over the string resource service.
    /// </summary>
    [Core.Api.DI.PeldevioTool]
    [DependentUpon(typeof(IntegratorExtensionToolIde), typeof(StringResourceToolIde))]
    public sealed class TemplateMergeStringResourceToolIde : ToolBaseIde
    {
        #region Protected Methods

        /// <summary>
        /// Initializes this instance. Override to provide an implementation to suits your needs.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            this.CheckStringResourceServiceOverride();
        }
        #endregion Protected Methods

        #region Private Methods

        private void CheckStringResourceServiceOverride()
        {
            // In every other mode, including template author and service tool, the existing string
            // resource service is left in place.
            if (!iXIntegratorSetupToolIde.Instance.IsInExtensionAuthorMode)
            {
                return;
            }

            this.ReplaceService<IStringResourceService>(
                new TemplateMergeStringResourceService());
        }
        #endregion Private Methods
    }
}
