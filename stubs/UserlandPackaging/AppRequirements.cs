// Stand-in for Userland.Packaging.Metadata's versioned requirement classes (v1/v2 AppRequirements, SoftwareRequirements, CertificateSetting): plain data.
using System.Collections.Generic;

namespace Userland.Packaging.Metadata.v1
{
    public class AppRequirements
    {
        public TimeRequirements Time { get; set; }

        public NetworkRequirements Network { get; set; }

        public HardwareRequirements Hardware { get; set; }

        public SoftwareRequirements Software { get; set; }
    }

    public class SoftwareRequirements
    {
        public IList<OperatingSystemRequirement> OperatingSystems { get; set; }

        public string OS3Version { get; set; }

        public string MsvcVersion { get; set; }

        public string X3ImageVersion { get; set; }

        public string WebView2RuntimeVersion { get; set; }

        public string DotnetRuntimeVersion { get; set; }

        public IList<CertificateSetting> Certificates { get; set; }
    }

    public class CertificateSetting
    {
        public string SubjectName { get; set; }

        public string StoreName { get; set; }

        public string FriendlyName { get; set; }

        public string IssuerName { get; set; }
    }
}

namespace Userland.Packaging.Metadata.v2
{
    public class AppRequirements
    {
        public TimeRequirements Time { get; set; }

        public NetworkRequirements Network { get; set; }

        public HardwareRequirements Hardware { get; set; }

        public SoftwareRequirements Software { get; set; }
    }

    public class SoftwareRequirements
    {
        public IList<OperatingSystemRequirement> OperatingSystems { get; set; }

        public string OS3Version { get; set; }

        public string MsvcVersion { get; set; }

        public string X3ImageVersion { get; set; }

        public string WebView2RuntimeVersion { get; set; }

        public string DotnetRuntimeVersion { get; set; }

        public IList<CertificateSetting> Certificates { get; set; }
    }

    public class CertificateSetting
    {
        public string SubjectName { get; set; }

        public string StoreName { get; set; }

        public string FriendlyName { get; set; }

        public string IssuerName { get; set; }

        public string[] KeyUsage { get; set; }

        public string[] ExtendedKeyUsage { get; set; }
    }
}
