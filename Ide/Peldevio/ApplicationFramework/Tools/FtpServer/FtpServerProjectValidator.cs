/*
 * Checks the FTP server settings of the open project as an exported IProjectValidator. When
 * SystemTabVNextFeature is activated it skips all checks. Otherwise, on a target where the
 * inherited IsCe holds and the FTP server is enabled, it hands the password to the inherited
 * ValidatePassword. Validate returns true on every path.
 */
using System.ComponentModel.Composition;
using Core.Api.Feature;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Controls.Features;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;

namespace Peldevio.ApplicationFramework.Tools.FtpServer
{
    [Export(typeof(IProjectValidator))]
    internal sealed class FtpServerProjectValidator : ServerProjectValidator
    {
        private readonly Core.Api.Utilities.ILazy<IFeatureSecurityServiceIde> m_FeatureSecurityServiceController;

        /// <summary>
        /// Parameterless constructor for MEF export; the feature security service is resolved
        /// lazily, so it is fetched only when Validate first reads Value.
        /// </summary>
        public FtpServerProjectValidator() 
            : this(ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>())
        { }

        public FtpServerProjectValidator(Core.Api.Utilities.ILazy<IFeatureSecurityServiceIde> featureSecurityServiceController)
        {
            m_FeatureSecurityServiceController = featureSecurityServiceController;
        }

        public override bool Validate()
        {
            if (m_FeatureSecurityServiceController.Value.IsActivated<SystemTabVNextFeature>())
            {
                return true;
            }
            var settings = m_ProjectManager.Value.Project.FtpServerSettings;
            if (IsCe)
            {
                if (settings.FtpServerEnabled)
                {
                    // With anonymous access allowed, an empty string is validated in place of the
                    // stored NTLM password.
                    var password = settings.FtpServerAllowAnonymous ? string.Empty : settings.NTLMPassword;
                    ValidatePassword(CommandTextsIde.Ftp, TextsIde.FTPServerPropertyPage_PasswordLabel, password, false);
                }
            }
            return true;
        }
    }
} 
