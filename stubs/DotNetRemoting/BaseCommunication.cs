// Stand-in for DotNetRemoting.BaseCommunication: the common part of a server and a client (settings, status messages, how objects go on the wire).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace DotNetRemoting
{
    public abstract class BaseCommunication : IDisposable
    {
        private static readonly List<IFastSerializer> fastSerializers = new List<IFastSerializer>();
        private readonly Dictionary<string, object> settings = new Dictionary<string, object>();

        /// <summary>Registers a serializer for the types it names; it is used for them from then on.</summary>
        public static void AddFastSerializerType(Type serializerType)
        {
            lock (fastSerializers)
            {
                if (!fastSerializers.Exists(s => s.GetType() == serializerType))
                    fastSerializers.Add((IFastSerializer)Activator.CreateInstance(serializerType));
            }
        }

        /// <summary>Connection settings by name (e.g. "Port").</summary>
        public virtual object this[string name]
        {
            get
            {
                lock (settings)
                {
                    object value;
                    return settings.TryGetValue(name, out value) ? value : null;
                }
            }
            set
            {
                lock (settings)
                {
                    settings[name] = value;
                }
            }
        }

        /// <summary>Milliseconds between keep-alive messages on an idle connection; 0 sends none.</summary>
        public int KeepConnectionAliveTime { get; set; }

        public event StatDelegate StatusHandler;

        /// <summary>The library's own licence code; the stand-in checks none.</summary>
        public void RegisterLicenseCode(string licenseCode)
        {
        }

        public void AddStatusMessage(int channelId, status status, string text, string detail)
        {
            StatDelegate handler = StatusHandler;
            if (handler != null)
                handler(new StatusMessage(channelId, status, text));
        }

        internal abstract void OnReceived(SyncChannelWrapper channel, object data);

        internal abstract void OnClosed(SyncChannelWrapper channel);

        public abstract void Dispose();

        internal static byte[] Pack(object data)
        {
            MemoryStream stream = new MemoryStream();
            lock (fastSerializers)
            {
                int index = data == null ? -1 : fastSerializers.FindIndex(s => Array.IndexOf(s.GetTypes(), data.GetType()) >= 0);
                stream.WriteByte((byte)(index + 1));
                if (index >= 0)
                    fastSerializers[index].Serialize(stream, data);
                else
                    new BinaryFormatter().Serialize(stream, data);
            }
            return stream.ToArray();
        }

        internal static object Unpack(byte[] buffer)
        {
            MemoryStream stream = new MemoryStream(buffer, 1, buffer.Length - 1);
            lock (fastSerializers)
            {
                int index = buffer[0] - 1;
                if (index >= fastSerializers.Count)
                    throw new InvalidDataException("Data of a serializer that is not registered.");
                return index >= 0 ? fastSerializers[index].Deserialize(stream) : new BinaryFormatter().Deserialize(stream);
            }
        }
    }
}
