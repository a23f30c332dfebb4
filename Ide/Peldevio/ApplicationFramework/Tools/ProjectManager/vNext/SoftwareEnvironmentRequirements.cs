/*
 * Holds the software needs of a built project: the runtime version, message texts and the
 * supported operating systems. Only Reactive can be set after construction, and the runtime tool
 * sets it. Every other value is fixed by the constructor.
 */
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.vNext
{
    internal sealed class SoftwareEnvironmentRequirements
    {
        public string Reactive { get; set; }
        public string Maintenance { get; }
        public string NotMaintenance { get; }
        public string FlickAndStretch { get; }
        public string Rotate { get; }
        public IEnumerable<OperatingSystemRequirement> OperatingSystems { get; }

        public SoftwareEnvironmentRequirements()
        {
            Maintenance = "g";
            FlickAndStretch = "";
            Rotate = "";
            NotMaintenance = "u";
            // Two Windows entries that differ only in version; the newer build is listed first.
            OperatingSystems = new[]
            {
                new OperatingSystemRequirement { System = Userland.Packaging.Metadata.OperatingSystem.Windows, Version = "10.0.18363" },
                new OperatingSystemRequirement { System = Userland.Packaging.Metadata.OperatingSystem.Windows, Version="6.3.9200" },
            };
        }
    }
}
