using Userland.Packaging.Metadata;
using System.Collections.Generic;
using OperatingSystem = Userland.Packaging.Metadata.Types.OperatingSystem;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    internal sealed class SoftwareEnvironmentRequirements
    {
        public string Architecture { get; set; }
        /// <summary>
        /// The value is the code written to the .dat file, not the framework version number itself.
        /// </summary>
        public string MinDotNetFrameworkVersion { get; } = "15"; // We require minimum .Net 4.8 what is translated to 15 in the .dat file
        public string MinWindowsPackageVersion { get; } = "10.0.10240.16384"; // Equivalent to Windows 10.0 Version 1507 (OS Build 10240.16384)
        public string MinWindowsCeVersion { get; } = "6.2";
        public string MinWes7Version { get; } = "6.1";

        /// <summary>
        /// The .NET runtime the panel must already have; null when the project is published
        /// self-contained.
        /// </summary>
        public string SelfContainedDotNetFrameworkMinimalVersion { get; set; }

        /// <summary>
        /// Firmware versions the manifest can name; the project requires none of them, so they
        /// stay null.
        /// </summary>
        public string Os3Version { get; set; }

        public string MsVc { get; set; }

        public string X3ImageVersion { get; set; }

        public string WebView2VersionString { get; set; }

        /// <summary>
        /// Versions repeat MinWindowsPackageVersion and MinWindowsCeVersion; change them together
        /// or the exported requirements disagree.
        /// </summary>
        public IEnumerable<OperatingSystemRequirement> OperatingSystemRequirements { get; } = new[]
        {
            new OperatingSystemRequirement
            {
                System = OperatingSystem.Windows,
                Version = "10.0.10240.16384" // Equivalent to Windows 10.0 Version 1507 (OS Build 10240.16384)
            },
            new OperatingSystemRequirement
            {
                System = OperatingSystem.WindowsCE,
                Version = "6.2"
            }
        };
    }
}
