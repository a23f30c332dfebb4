using System.Net.Sockets;
using RemObjects.InternetPack;
using RemObjects.InternetPack.Http;

namespace Peldevio.ApplicationFramework.Tools.WebServer
{
    /// <summary>
    /// Creates the connections of the web server: each one gives up after the server's timeout, when the server has it enabled.
    /// </summary>
    public class PeldevioConnectionFactory : IConnectionFactory
    {
        private readonly HttpServer _server;

        public PeldevioConnectionFactory(HttpServer server)
        {
            _server = server;
        }

        public Connection CreateServerConnection(Socket socket)
        {
            var connection = new Connection(socket);
            if (_server.TimeoutEnabled)
            {
                connection.Timeout = _server.Timeout;
            }

            return connection;
        }
    }
}
