using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    /// <summary>
    /// UDP 埠號
    /// </summary>
    sealed class UdpServerPortRule : NetworkProtocolServerPortRule
    {
    }
}
