// Stand-in for the OPC classic .NET API's COM layer (OpcNetApi.Com: OpcCom.Factory, OpcCom.ServerEnumerator) over in-process servers instead of COM.
using System;
using System.Collections.Generic;
using System.Linq;
using Opc;
using Opc.Da;

namespace OpcCom
{
    /// <summary>
    /// A DA server held in this process: its items with their values. A server is found by host
    /// and ProgId once registered with <see cref="Factory.Register"/>.
    /// </summary>
    public class InProcessServer : Opc.Da.IServer
    {
        private readonly Dictionary<string, object> items = new Dictionary<string, object>(StringComparer.Ordinal);

        public InProcessServer(string progId, Specification specification)
        {
            ProgId = progId;
            Specification = specification;
        }

        public string ProgId { get; }
        public Specification Specification { get; }

        public void SetItem(string itemName, object value)
        {
            lock (items) items[itemName] = value;
        }

        public ItemPropertyCollection[] GetProperties(ItemIdentifier[] itemIds, PropertyID[] propertyIDs, bool returnValues)
        {
            var result = new ItemPropertyCollection[itemIds.Length];
            lock (items)
            {
                for (var i = 0; i < itemIds.Length; i++)
                {
                    var collection = new ItemPropertyCollection(itemIds[i]);
                    object value;
                    if (itemIds[i] == null || !items.TryGetValue(itemIds[i].ItemName, out value))
                    {
                        collection.ResultID = "E_UNKNOWNITEMNAME";
                    }
                    else
                    {
                        foreach (var id in propertyIDs.Where(id => id.Code == Property.DATATYPE.Code))
                            collection.Add(new ItemProperty { ID = id, ItemName = itemIds[i].ItemName, Value = returnValues && value != null ? value.GetType() : null });
                        collection.ResultID = "S_OK";
                    }
                    result[i] = collection;
                }
            }
            return result;
        }

        /// <summary>The server's items lie flat under its root: browsing the root lists them all, any other branch nothing.</summary>
        public BrowseElement[] Browse(ItemIdentifier itemID, BrowseFilters filters, out BrowsePosition position)
        {
            position = null;
            if (itemID != null && !string.IsNullOrEmpty(itemID.ItemName))
                return new BrowseElement[0];
            lock (items)
                return items.Keys.OrderBy(n => n, StringComparer.Ordinal).Select(n => new BrowseElement { Name = n, ItemName = n, IsItem = true }).ToArray();
        }
    }

    /// <summary>Creates servers: hands out the in-process server registered under the URL's host and ProgId.</summary>
    public class Factory : IFactory
    {
        private static readonly List<KeyValuePair<string, InProcessServer>> Servers = new List<KeyValuePair<string, InProcessServer>>();

        public static void Register(string host, InProcessServer server)
        {
            lock (Servers) Servers.Add(new KeyValuePair<string, InProcessServer>(NormalizeHost(host), server));
        }

        internal static IList<InProcessServer> GetServers(string host)
        {
            var key = NormalizeHost(host);
            lock (Servers) return Servers.Where(s => s.Key == key).Select(s => s.Value).ToList();
        }

        public Opc.IServer CreateInstance(URL url, ConnectData connectData)
        {
            var server = GetServers(url.HostName).FirstOrDefault(s => string.Equals(s.ProgId, url.Path, StringComparison.OrdinalIgnoreCase));
            if (server == null)
                throw new InvalidOperationException("The server '" + url.Path + "' is not registered on '" + url.HostName + "'.");
            return server;
        }

        /// <summary>The local machine is one host whatever it is called.</summary>
        private static string NormalizeHost(string host)
        {
            if (string.IsNullOrEmpty(host) || host == "." || string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)
                || string.Equals(host, Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                return string.Empty;
            return host.ToUpperInvariant();
        }
    }

    /// <summary>Lists the servers of a host that are registered for a specification.</summary>
    public class ServerEnumerator
    {
        public Opc.Server[] GetAvailableServers(Specification specification, string host, ConnectData connectData)
        {
            var factory = new Factory();
            return Factory.GetServers(host)
                .Where(s => string.Equals(s.Specification.ID, specification.ID, StringComparison.OrdinalIgnoreCase))
                .Select(s => (Opc.Server)new Opc.Da.Server(factory, new URL(UrlScheme.DA + "://" + (string.IsNullOrEmpty(host) ? "localhost" : host) + "/" + s.ProgId)))
                .ToArray();
        }
    }
}
