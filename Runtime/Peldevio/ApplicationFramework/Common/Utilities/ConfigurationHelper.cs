using System;
using System.Configuration;
using System.IO;
using System.Reflection;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// The runtime's own settings file, kept in the user's application data folder
    /// (&lt;AppData&gt;\&lt;application&gt;\&lt;application&gt;.config) so that it survives a new download of the project.
    /// </summary>
    public static class ConfigurationHelper
    {
        public static Configuration GetConfigurationFromAppData()
        {
            string applicationName = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Name;
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), applicationName);
            Directory.CreateDirectory(folder);

            var fileMap = new ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(folder, applicationName + ".config") };
            return ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
        }
    }
}
