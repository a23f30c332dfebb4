using System.Collections.Concurrent;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    internal partial class OpcUaDaClientServiceCF
    {
    }
}
