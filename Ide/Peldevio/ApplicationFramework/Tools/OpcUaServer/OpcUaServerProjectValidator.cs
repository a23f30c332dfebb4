/*
 * Checks the OPC UA server password when the server feature is activated and the project has an
 * OPC UA server root component. Validate always returns true, so any problem is reported only
 * through the call to ValidatePassword.
 */
using Core.Api.Feature;
using Core.Api.ProjectValidation;
using Peldevio.ApplicationFramework.Common.Features.Ribbon;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.Tools.OpcUaServer
{
    [Export(typeof(IProjectValidator))]
    internal sealed class OpcUaServerProjectValidator : ServerProjectValidator
    {
        public override bool Validate()
        {
            if (!enabled)
                return true;
            var rootComponent = this.GetRootComponent(typeof(OpcUaServerRootComponent).AssemblyQualifiedName) as Peldevio.ApplicationFramework.Interfaces.OpcUaServer.IOpcUaServerRootComponent;
            if (rootComponent == null)
                return true;
            // With anonymous login allowed, an empty string is validated instead of the stored
            // password.
            string pwd = rootComponent.AllowAnonymousLogin ? string.Empty : rootComponent.Password;
            this.ValidatePassword(CommandTextsIde.OpcUaServer, TextsIde.OpcUaServerSettingsPropertyPage_Password, pwd, false);
            return true;
        }

        /// <summary>
        /// Asked on every Validate call, so a feature activated or deactivated later takes effect
        /// on the next validation.
        /// </summary>
        private bool enabled => m_FeatureSecurityServiceIde.Value.IsActivated<OpcUaFeature>();
    }
}
