// Stand-in for DotNetRemoting.SyncServer: accepts clients on the "Port" setting of this machine (loopback) and exchanges objects with them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace DotNetRemoting
{
    public class SyncServer : BaseCommunication
    {
        private readonly Dictionary<int, SyncChannelWrapper> clients = new Dictionary<int, SyncChannelWrapper>();
        private TcpListener listener;
        private bool started;
        private int lastClientId;

        public event ServerObjDelegate DataReceivedHandler;

        /// <summary>Starts listening, now or as soon as the "Port" setting is given.</summary>
        public void StartServer()
        {
            started = true;
            Listen();
        }

        public override object this[string name]
        {
            get { return base[name]; }
            set
            {
                base[name] = value;
                if (name == "Port" && started)
                    Listen();
            }
        }

        /// <summary>The port the server listens on (useful when "Port" is 0: any free port).</summary>
        public int LocalPort
        {
            get { return listener == null ? 0 : ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public int[] GetClientsIDs()
        {
            lock (clients)
            {
                return clients.Keys.ToArray();
            }
        }

        /// <summary>Sends to every connected client.</summary>
        public void Send(object data)
        {
            foreach (int clientId in GetClientsIDs())
                Send(clientId, data);
        }

        public void Send(int clientId, object data)
        {
            SyncChannelWrapper channel;
            lock (clients)
            {
                if (!clients.TryGetValue(clientId, out channel))
                    return;
            }
            try
            {
                channel.SendObject(data);
            }
            catch (Exception)
            {
                channel.Disconnect();
            }
        }

        public void Stop()
        {
            started = false;
            StopListening(status.disconnected);
        }

        public override void Dispose()
        {
            Stop();
        }

        internal override void OnReceived(SyncChannelWrapper channel, object data)
        {
            ServerObjDelegate handler = DataReceivedHandler;
            if (handler != null)
                handler(channel.Channel_ID, data);
        }

        internal override void OnClosed(SyncChannelWrapper channel)
        {
            bool removed;
            lock (clients)
            {
                removed = clients.Remove(channel.Channel_ID);
            }
            if (removed)
                AddStatusMessage(channel.Channel_ID, status.disconnected, "Client disconnected", "");
        }

        private void Listen()
        {
            object port = this["Port"];
            if (port == null)
                return;
            StopListening(status.Restarting);
            TcpListener newListener = new TcpListener(IPAddress.Loopback, Convert.ToInt32(port));
            newListener.Start();
            listener = newListener;
            new Thread(() => AcceptLoop(newListener)) { IsBackground = true, Name = "DotNetRemoting server" }.Start();
        }

        private void StopListening(status clientStatus)
        {
            if (listener != null)
                listener.Stop();
            listener = null;
            foreach (int clientId in GetClientsIDs())
            {
                AddStatusMessage(clientId, clientStatus, "Server stopped", "");
                SyncChannelWrapper channel;
                lock (clients)
                {
                    if (!clients.TryGetValue(clientId, out channel))
                        continue;
                    clients.Remove(clientId);
                }
                channel.Disconnect();
            }
        }

        private void AcceptLoop(TcpListener acceptingListener)
        {
            try
            {
                while (true)
                {
                    TcpClient client = acceptingListener.AcceptTcpClient();
                    SyncChannelWrapper channel = new SyncChannelWrapper(this, new AbstractChannel(client));
                    channel.Channel_ID = Interlocked.Increment(ref lastClientId);
                    lock (clients)
                    {
                        clients[channel.Channel_ID] = channel;
                    }
                    channel.Start();
                    AddStatusMessage(channel.Channel_ID, status.ConnectionEstablished, "Client connected", "");
                }
            }
            catch (Exception)
            {
                // the listener was stopped
            }
        }
    }
}
