// Stand-in for RemObjects.InternetPack.Connection and its factory: one accepted TCP connection of a server.
using System;
using System.Net;
using System.Net.Sockets;

namespace RemObjects.InternetPack
{
    /// <summary>Creates the connection object for each socket a server accepts.</summary>
    public interface IConnectionFactory
    {
        Connection CreateServerConnection(Socket socket);
    }

    public class Connection : IDisposable
    {
        private readonly Socket socket;
        private readonly NetworkStream stream;

        public Connection(Socket socket)
        {
            this.socket = socket;
            stream = new NetworkStream(socket, true);
        }

        public EndPoint RemoteEndPoint
        {
            get { return socket.RemoteEndPoint; }
        }

        /// <summary>Seconds a read or write may wait before the connection is dropped; 0: no limit.</summary>
        public int Timeout
        {
            get { return socket.ReceiveTimeout / 1000; }
            set
            {
                socket.ReceiveTimeout = value * 1000;
                socket.SendTimeout = value * 1000;
            }
        }

        internal NetworkStream Stream
        {
            get { return stream; }
        }

        public void Dispose()
        {
            stream.Dispose();
        }
    }
}
