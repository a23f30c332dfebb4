// Stand-in for the OPC classic .NET API's namespace Opc (URL, Specification, ItemIdentifier, Server, ConnectData).
using System;

namespace Opc
{
    /// <summary>An OPC server address: scheme://host/progId.</summary>
    public class URL
    {
        public URL(string url)
        {
            if (url == null) throw new ArgumentNullException(nameof(url));
            var rest = url;
            var schemeEnd = rest.IndexOf("://", StringComparison.Ordinal);
            if (schemeEnd >= 0)
            {
                Scheme = rest.Substring(0, schemeEnd);
                rest = rest.Substring(schemeEnd + 3);
            }
            else
            {
                Scheme = UrlScheme.DA;
            }
            var slash = rest.IndexOf('/');
            HostName = slash < 0 ? rest : rest.Substring(0, slash);
            Path = slash < 0 ? string.Empty : rest.Substring(slash + 1);
            if (HostName.Length == 0) HostName = "localhost";
        }

        public string Scheme { get; set; }
        public string HostName { get; set; }
        public string Path { get; set; }

        public override string ToString() => Scheme + "://" + HostName + "/" + Path;
    }

    public static class UrlScheme
    {
        public const string DA = "opcda";
    }

    /// <summary>An OPC specification: the component category a server is registered under.</summary>
    public struct Specification
    {
        public static readonly Specification COM_DA_10 = new Specification("63D5F430-CFE4-11d1-B2C8-0060083BA1FB", "Data Access 1.0");
        public static readonly Specification COM_DA_20 = new Specification("63D5F432-CFE4-11d1-B2C8-0060083BA1FB", "Data Access 2.0");

        public Specification(string id, string description)
        {
            ID = id;
            Description = description;
        }

        public string ID { get; set; }
        public string Description { get; set; }
    }

    /// <summary>Names an item on a server.</summary>
    public class ItemIdentifier
    {
        public ItemIdentifier(string itemName)
        {
            ItemName = itemName;
        }

        public string ItemName { get; set; }
        public string ItemPath { get; set; }
    }

    /// <summary>Credentials for a connection (no server connects, so none are checked).</summary>
    public class ConnectData
    {
    }

    /// <summary>Creates the server object a URL names.</summary>
    public interface IFactory
    {
        IServer CreateInstance(URL url, ConnectData connectData);
    }

    public interface IServer
    {
    }

    /// <summary>A server as enumerated or as a client connects to it.</summary>
    public class Server
    {
        private readonly IFactory factory;

        public Server(IFactory factory, URL url)
        {
            this.factory = factory;
            Url = url;
            Name = url == null ? null : url.Path;
        }

        public string Name { get; set; }
        public URL Url { get; }

        /// <summary>The server the factory created on Connect; null while not connected.</summary>
        protected IServer ConnectedServer { get; private set; }

        public virtual void Connect()
        {
            if (factory == null) throw new InvalidOperationException("No factory to create the server with.");
            if (Url == null) throw new InvalidOperationException("No URL to connect to.");
            ConnectedServer = factory.CreateInstance(Url, null);
        }
    }
}
