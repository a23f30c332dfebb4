/*
 * Checks a project's VNC server passwords as part of project validation, and is exported through
 * MEF as an IProjectValidator. The checks run only when the SystemTabVNext feature is activated,
 * the project is a CE target and the VNC server is enabled. When all three hold, both the
 * view-only and the full-access password are passed to the inherited ValidatePassword. Validate
 * returns true on every path, so its boolean result never reports a failure.
 */
namespace Peldevio.ApplicationFramework.Tools.VncServer
{
    using System.ComponentModel.Composition;

    using Core.Api.Feature;
    using Core.Api.ProjectValidation;
    using Core.Api.Service;
    using Core.Api.Utilities;

    using ApplicationFramework.Controls.Features;
    using ApplicationFramework.Interfaces;
    using ApplicationFramework.Resources.Texts;
    using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;

    [Export(typeof(IProjectValidator))]
    internal sealed class VncServerProjectValidator : ServerProjectValidator
    {
        private readonly ILazy<IFeatureSecurityServiceIde> _featureSecurityService;

        /// <summary>
        /// MEF uses this constructor; the feature security service is fetched lazily from the
        /// container, and Validate is the first thing to read its Value.
        /// </summary>
        public VncServerProjectValidator()
            : this(ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>())
        {
        }

        public VncServerProjectValidator(ILazy<IFeatureSecurityServiceIde> featureSecurityService)
        {
            this._featureSecurityService = featureSecurityService;
        }

        public override bool Validate()
        {
            // If the feature is not activated, the project passes and no settings are read.
            if (!this._featureSecurityService.Value.IsActivated<SystemTabVNextFeature>())
            {
                return true;
            }

            IVncServerSettings vncServerSettings = this.m_ProjectManager.Value.Project.VncServerSettings;

            if (this.IsCe)
            {
                if (vncServerSettings.VncServerEnabled)
                {
                    this.ValidatePassword(CommandTextsIde.RemoteAccess, TextsIde.VNCServer_ReadOnlyPasswordLabel, vncServerSettings.VncViewOnlyPassword, true);
                    this.ValidatePassword(CommandTextsIde.RemoteAccess, TextsIde.VNCServer_FullAccessPasswordLabel, vncServerSettings.VncFullAccessPassword, true);
                }
            }

            return true;
        }
    }
}
