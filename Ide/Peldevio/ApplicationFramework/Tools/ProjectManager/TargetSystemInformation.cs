using System;
using System.Globalization;
using System.Reflection;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// The information about the system a project is made on that the controller drivers are given
    /// (DataSourceContainer.TargetInfoString): fields separated and ended by ';'.
    /// </summary>
    internal class TargetSystemInformation
    {
        public TargetSystemInformation()
        {
            var entryAssembly = Assembly.GetEntryAssembly();
            this.ApplicationName = entryAssembly != null ? entryAssembly.GetName().Name : string.Empty;
            this.OperatingSystem = Environment.OSVersion.Platform.ToString();
            this.Language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        }

        public string ApplicationName { get; }

        public string OperatingSystem { get; }

        public string Language { get; }

        public override string ToString()
        {
            return string.Join(";", this.ApplicationName, this.OperatingSystem, this.Language) + ";";
        }
    }
}
