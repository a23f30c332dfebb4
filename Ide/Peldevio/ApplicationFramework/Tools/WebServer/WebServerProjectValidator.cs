/*
 * Checks the project's web server password, but only when the web server feature is activated and
 * a web server root component exists for the web server boot parameter. Without basic
 * authentication an empty password is checked instead of the stored one.
 */
using System.ComponentModel.Composition;
using Core.Api.Feature;
using Core.Api.Platform;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Features.Ribbon;
using Peldevio.ApplicationFramework.Interfaces.WebServer;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;

namespace Peldevio.ApplicationFramework.Tools.WebServer
{
	/// <summary>Validates the web server settings of the project.</summary>
	[Export(typeof(IProjectValidator))]
	internal sealed class WebServerProjectValidator : ServerProjectValidator
	{
		private bool IsWebServerFeatureActivated
		{
			get
			{
				return m_FeatureSecurityServiceIde.Value.IsActivated<WebServerFeature>();
			}
		}

		/// <summary>Validates the project.</summary>
		public override bool Validate()
		{
			if (!IsWebServerFeatureActivated)
			{
				return true;
			}
			IWebServerRootComponent rootComponent = GetRootComponent(WebServerBootParameters.BootParameterId) as IWebServerRootComponent;
			if (rootComponent == null)
			{
				return true;
			}
			// With basic authentication off, the stored password is ignored and an empty string is
			// checked.
			string password = (rootComponent.UseBasicAuthentication ? rootComponent.Password : string.Empty);
			ValidatePassword(CommandTextsIde.WebServer, TextsIde.WebServerSettingsPropertyPage_PasswordLabel, password, false);
			// Every path returns true; the password check does not change the return value.
			return true;
		}
	}
}
