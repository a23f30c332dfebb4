// Stand-in for DotNetRemoting's channels: one TCP connection, carrying length-prefixed objects in both directions.
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace DotNetRemoting
{
    public class AbstractChannel
    {
        private readonly TcpClient client;

        public AbstractChannel(TcpClient client)
        {
            this.client = client;
            Stream = client.GetStream();
        }

        internal NetworkStream Stream { get; private set; }

        internal void Close()
        {
            client.Close();
        }
    }

    public class BaseChannelWrapper : IDisposable
    {
        public BaseChannelWrapper(AbstractChannel channel)
        {
            Channel = channel;
        }

        public AbstractChannel Channel { get; private set; }

        public virtual void Dispose()
        {
            Channel.Close();
        }
    }

    public class SyncChannelWrapper : BaseChannelWrapper
    {
        private readonly object sendLock = new object();
        private int closed;
        protected Timer _timer;

        public SyncChannelWrapper(BaseCommunication BaseComms, AbstractChannel chan)
            : base(chan)
        {
            this.BaseComms = BaseComms;
            ConnectionTimeout = 30000;
        }

        public SyncChannelWrapper(BaseCommunication BaseComms, BaseChannelWrapper bcw)
            : this(BaseComms, bcw.Channel)
        {
        }

        public BaseCommunication BaseComms { get; private set; }

        public int Channel_ID { get; internal set; }

        public bool IsClient
        {
            get { return BaseComms is SyncClient; }
        }

        public int HolderKeepConnectionAliveTime
        {
            get { return BaseComms.KeepConnectionAliveTime; }
        }

        /// <summary>Milliseconds without data after which a connection counts as lost.</summary>
        public int ConnectionTimeout { get; set; }

        internal void Start()
        {
            if (HolderKeepConnectionAliveTime > 0)
                _timer = new Timer(OnTimer, null, HolderKeepConnectionAliveTime, HolderKeepConnectionAliveTime);
            new Thread(ReceiveLoop) { IsBackground = true, Name = "DotNetRemoting channel " + Channel_ID }.Start();
        }

        protected virtual void OnTimer(object state)
        {
            if (HolderKeepConnectionAliveTime > 0)
                SendObject(new ConnectionAliveObject());
        }

        public void SendObject(object data)
        {
            SendRaw(BaseCommunication.Pack(data));
        }

        public virtual void SendRaw(byte[] Data)
        {
            lock (sendLock)
            {
                Channel.Stream.Write(BitConverter.GetBytes(Data.Length), 0, 4);
                Channel.Stream.Write(Data, 0, Data.Length);
                Channel.Stream.Flush();
            }
        }

        /// <summary>Called as a message begins to arrive.</summary>
        protected virtual void ResetReception()
        {
        }

        public void Disconnect()
        {
            if (Interlocked.Exchange(ref closed, 1) != 0)
                return;
            if (_timer != null)
                _timer.Dispose();
            _timer = null;
            Channel.Close();
            BaseComms.OnClosed(this);
        }

        public override void Dispose()
        {
            Disconnect();
        }

        private void ReceiveLoop()
        {
            try
            {
                while (true)
                {
                    int length = BitConverter.ToInt32(Read(4), 0);
                    ResetReception();
                    if (length < 1)
                        throw new InvalidDataException("Invalid message length.");
                    object data = BaseCommunication.Unpack(Read(length));
                    if (!(data is ConnectionAliveObject))
                        BaseComms.OnReceived(this, data);
                }
            }
            catch (Exception)
            {
                Disconnect();
            }
        }

        private byte[] Read(int count)
        {
            byte[] buffer = new byte[count];
            int offset = 0;
            while (offset < count)
            {
                int read = Channel.Stream.Read(buffer, offset, count - offset);
                if (read <= 0)
                    throw new EndOfStreamException();
                offset += read;
            }
            return buffer;
        }
    }
}
