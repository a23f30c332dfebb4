using System.Collections.Concurrent;
using Opc.Ua;
using Opc.Ua.Client;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Interfaces.OpcUaClient.Dotnet;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    /// <summary>
    /// OPC UA Data Access Client Service.
    /// </summary>
    internal partial class OpcUaDaClientServiceCF
    {
    }
}
