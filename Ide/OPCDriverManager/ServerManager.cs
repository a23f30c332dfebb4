using System.Linq;

namespace OPCDriverManager
{
    /// <summary>An installed OPC server: its display name and ProgId.</summary>
    public class ServerInfo
    {
        public ServerInfo(string name, string progId)
        {
            Name = name;
            ProgId = progId;
        }

        public string Name { get; }
        public string ProgId { get; }
    }

    /// <summary>Lists the OPC DA servers installed on this computer.</summary>
    public class ServerManager
    {
        public ServerInfo[] GetServers()
        {
            return new OpcCom.ServerEnumerator()
                .GetAvailableServers(Opc.Specification.COM_DA_20, null, null)
                .Select(server => new ServerInfo(server.Name, server.Url.Path))
                .ToArray();
        }
    }
}
