using System.Configuration;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Writes the application settings of the runtime's settings file (<see cref="ConfigurationHelper"/>).
    /// </summary>
    public static class AppSettings
    {
        /// <summary>
        /// Saves the settings to the file at once and makes later reads see them.
        /// </summary>
        public static void SaveWriteThrough(Configuration configuration)
        {
            configuration.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }

        /// <summary>
        /// Sets one application setting in the runtime's settings file and saves it.
        /// </summary>
        public static void SaveInConfigFile(string key, string value)
        {
            var configuration = ConfigurationHelper.GetConfigurationFromAppData();
            var setting = configuration.AppSettings.Settings[key];
            if (setting == null)
            {
                configuration.AppSettings.Settings.Add(key, value);
            }
            else
            {
                setting.Value = value;
            }

            SaveWriteThrough(configuration);
        }
    }
}
