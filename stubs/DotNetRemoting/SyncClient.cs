// Stand-in for DotNetRemoting.SyncClient: connects to a server (the LoginAddress setting, this machine when not set, and the LoginPort setting), reconnecting when asked to.
using System;
using System.Net.Sockets;
using System.Threading;
using DotNetRemoting.Properties;

namespace DotNetRemoting
{
    public class SyncClient : BaseCommunication
    {
        private SyncChannelWrapper channel;
        private volatile bool stopped;

        public SyncClient()
        {
            TimeBetweenReconnectAttempsMs = 5000;
        }

        public int TimeBetweenReconnectAttempsMs { get; set; }

        public int MaxReconnectionAttemps { get; set; }

        public bool AutoReconnect { get; set; }

        public event ObjDelegate DataReceivedHandler;

        /// <summary>Connects in the background; the status messages tell how it goes.</summary>
        public void Connect()
        {
            stopped = false;
            new Thread(ConnectLoop) { IsBackground = true, Name = "DotNetRemoting client" }.Start();
        }

        public void Send(object data)
        {
            SyncChannelWrapper current = channel;
            if (current == null)
                throw new InvalidOperationException("Not connected.");
            current.SendObject(data);
        }

        public void Disconnect()
        {
            stopped = true;
            SyncChannelWrapper current = channel;
            if (current != null)
                current.Disconnect();
        }

        public override void Dispose()
        {
            Disconnect();
        }

        internal override void OnReceived(SyncChannelWrapper channelWrapper, object data)
        {
            ObjDelegate handler = DataReceivedHandler;
            if (handler != null)
                handler(data);
        }

        internal override void OnClosed(SyncChannelWrapper channelWrapper)
        {
            channel = null;
            AddStatusMessage(0, status.disconnected, "Connection closed", "");
            if (AutoReconnect && !stopped)
                Connect();
        }

        private void ConnectLoop()
        {
            for (int attempt = 0; !stopped; attempt++)
            {
                TcpClient client = new TcpClient();
                try
                {
                    client.Connect((this[Resources.LoginAddressName] as string) ?? "localhost", Convert.ToInt32(this[Resources.LoginPortName]));
                    AddStatusMessage(0, status.establishingConnectionInProgress, "Connected", "");
                    channel = new SyncChannelWrapper(this, new AbstractChannel(client));
                    channel.Start();
                    AddStatusMessage(0, status.ConnectionEstablished, "Connection established", "");
                    return;
                }
                catch (Exception ex)
                {
                    client.Close();
                    AddStatusMessage(0, status.disconnected, ex.Message, "");
                }
                if (!AutoReconnect || attempt >= MaxReconnectionAttemps)
                    return;
                Thread.Sleep(TimeBetweenReconnectAttempsMs);
            }
        }
    }
}
