/*
 * Manages the device backlight while the tool runs. On Run it turns the backlight on and builds a
 * settings object from the global system settings. It compares that object with the copy saved as
 * XML under the startup folder. If the saved copy is missing or differs, or the project was just
 * downloaded, it pushes the values to the backlight service and rewrites the file. Stop disposes
 * the service before the base shutdown. In design mode none of the hardware or file work runs.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Backlight.Properties;
using Core.Api.Lifecycle;
using Core.Controls.Api.Designer;

namespace Peldevio.ApplicationFramework.Tools.Backlight
{
    public class BacklightTool : ToolBase, IStoppable
    {
        private readonly IBacklightService _backlightService;

        public BacklightTool()
        {
            Name = ResourcesNames.Backlight;
            // The service is created here, so RegisterServices registers the same instance that
            // Run and Stop later use.
            _backlightService = new BacklightService();
        }

        protected override void RegisterServices()
        {
            RegisterService(_backlightService);
            base.RegisterServices();
        }

        protected override void Run()
        {
            // Designer hosts skip hardware and file access, but base.Run is still reached below.
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                var globalContainer = GlobalsBase.Instance;
                var systemSettings = ((ISettings)globalContainer).SystemSettings;

                _backlightService.TurnBacklightOn();

                var settings = new BacklightSettings()
                {
                    AutomaticallyTurnOffBacklight = systemSettings.AutomaticallyTurnOfBacklight,
                    BacklightTimeout = systemSettings.BacklightTimeout,
                    KeepBacklightOnIfNotifierWindowIsVisible = systemSettings.KeepBacklightOnIfNotifierWindowIsVisible
                };

                BacklightSettings loadedSettings = LoadBacklightSettings();
                // LoadBacklightSettings returns null when no file exists, so a first run always
                // overrides; otherwise any public property that differs also forces an override.
                bool shouldOverrideSettings = loadedSettings == null || !settings.PublicPropertiesEquals(loadedSettings);

                // Even when the saved and current settings match, a startup right after a new
                // project download re-applies and re-saves them.
                if (((ISettings)globalContainer).SystemSettings.IsStartupAfterNewProjectDownload || shouldOverrideSettings)
                {
                    ApplyAndSaveSettings(settings);
                }
            }
            base.Run();
        }

        private void ApplyAndSaveSettings(BacklightSettings settings)
        {
            _backlightService.SetAutomaticallyTurnOfBacklight(settings.AutomaticallyTurnOffBacklight);
            _backlightService.SetBacklightTimout(settings.BacklightTimeout);
            _backlightService.SetKeepBacklightOnIfNotifierWindowIsVisible(settings.KeepBacklightOnIfNotifierWindowIsVisible);
            
            SaveSettings(settings);
        }

        /// <summary>
        /// The relative path uses a backslash separator, which places the file in a Controller
        /// subfolder of the startup path.
        /// </summary>
        private string BacklightSettingsFilePath => Path.Combine(PeldevioApplication.StartupPath, @"Controller\BacklightSettings.xml");

        private void SaveSettings(BacklightSettings settings)
        {
            // File.Create truncates any existing file, so each save fully replaces the previous
            // settings.
            using (var fileStream = File.Create(BacklightSettingsFilePath))
            {
                var sz = new XmlSerializer(typeof(BacklightSettings));
                sz.Serialize(fileStream, settings);
            }
        }

        private BacklightSettings LoadBacklightSettings()
        {
            BacklightSettings settings = null;

            if (File.Exists(BacklightSettingsFilePath))
            {
                using (var fileStream = File.OpenRead(BacklightSettingsFilePath))
                {
                    var sz = new XmlSerializer(typeof(BacklightSettings));
                    // The "as" cast yields null if the XML holds another type; malformed XML makes
                    // Deserialize throw instead.
                    settings = sz.Deserialize(fileStream) as BacklightSettings;
                }
            }
            return settings;
        }

        protected override void Stop()
        {
            ((IDisposable)_backlightService).Dispose();
            // The service is disposed before base.Stop, so it is gone by the time the base
            // shutdown runs.
            base.Stop();
        }

        void IStoppable.Stop()
        {
            // Callers that hold the tool as IStoppable run the same shutdown as the protected
            // override.
            Stop();
        }
    }
}
