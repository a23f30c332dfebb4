/*
 * Persists as user settings, through the file settings service, the list of DLL paths still to be
 * copied into the third-party folder. When that service is not registered, Save does nothing and
 * Load returns null.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ImportThirdPartyControls
{
	public class ImportThirdPartyControlsSettings
	{
		private List<string> filesToImport;

		public ImportThirdPartyControlsSettings()
		{
			this.filesToImport = new List<string>();
		}

		/// <summary>
		/// Content visibility makes the serializer write the list's items rather than the list
		/// reference.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public List<string> FilesToImport
		{
			get { return this.filesToImport; }
			set { this.filesToImport = value; }
		}

		public void Save()
		{
			// GetServiceSafe may give null; then the settings are simply not stored.
			IFileSettingsService fileSettingsService = ServiceContainerCF.GetServiceSafe<IFileSettingsService>();
			if (fileSettingsService != null)
			{
				fileSettingsService.SaveUserSettings(this);
			}
		}

		public static ImportThirdPartyControlsSettings Load()
		{
			IFileSettingsService fileSettingsService = ServiceContainerCF.GetServiceSafe<IFileSettingsService>();
			if (fileSettingsService != null)
			{
				return fileSettingsService.LoadUserSettings<ImportThirdPartyControlsSettings>();
			}

			return null;
		}
	}
}
