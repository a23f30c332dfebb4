/*
 * Simple data holders for an application's requirements: network needs list reverse proxy settings
 * and software needs list certificate subject names. The classes have no logic, and their lists
 * are null until set.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.PeldevioTransfer.Stubs
{
    public sealed class AppRequirements
    {
        public NetworkRequirements Network { get; set; }
        public SoftwareRequirements Software { get; set; }
    }

    public sealed class CertificateSetting
    {
        public string SubjectName { get; set; }
    }

    public sealed class NetworkRequirements
    {
        public List<ReverseProxySetting> ReverseProxySettings { get; set; }
    }

    public sealed class ReverseProxySetting
    {
        public string Address { get; set; }
        public string Path { get; set; }
        public bool ProxyAuthentication { get; set; }
    }

    public sealed class SoftwareRequirements
    {
        public List<CertificateSetting> Certificates { get; set; }
    }
}
