// Stand-in for the OPC classic .NET API's COM layer (OpcNetApi.Com: OpcCom.Factory, OpcCom.ServerEnumerator): no COM server is registered on this machine.
using System;
using Opc;

namespace OpcCom
{
    /// <summary>Creates the server a URL names; none is registered here, so creating one fails.</summary>
    public class Factory : IFactory
    {
        public Opc.IServer CreateInstance(URL url, ConnectData connectData)
        {
            throw new InvalidOperationException("The server '" + url.Path + "' is not registered on '" + url.HostName + "'.");
        }
    }

    /// <summary>Lists the servers of a host that are registered for a specification: none is registered here.</summary>
    public class ServerEnumerator
    {
        public Opc.Server[] GetAvailableServers(Specification specification, string host, ConnectData connectData)
        {
            return new Opc.Server[0];
        }
    }
}
