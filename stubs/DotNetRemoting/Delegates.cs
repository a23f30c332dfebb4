// Stand-in for DotNetRemoting's delegates, status codes and serializer contracts, as the alarm remoting code names them.
using System;
using System.IO;

namespace DotNetRemoting
{
    /// <summary>Data received by a client.</summary>
    public delegate void ObjDelegate(object data);

    /// <summary>Data received by a server from one of its clients.</summary>
    public delegate void ServerObjDelegate(int clientId, object data);

    /// <summary>A change of a connection's state.</summary>
    public delegate void StatDelegate(StatusMessage message);

    public enum status
    {
        establishingConnectionInProgress,
        ConnectionEstablished,
        disconnected,
        Restarting,
        CH_TIMEOUT,
    }

    public class StatusMessage
    {
        public StatusMessage(int id, status status, string text)
        {
            ID = id;
            Status = status;
            Text = text;
        }

        /// <summary>The id of the connection (on a server: the client's id).</summary>
        public int ID { get; private set; }

        public status Status { get; private set; }

        public string Text { get; private set; }

        public override string ToString()
        {
            return string.Format("Channel {0}: {1} {2}", ID, Status, Text);
        }
    }

    /// <summary>Sent to keep an idle connection open; never handed to the receiver's handler.</summary>
    [Serializable]
    public class ConnectionAliveObject
    {
    }

    /// <summary>Writes and reads objects of any type.</summary>
    public interface IDNR_Formatter
    {
        void Serialize(Stream s, object obj);
        object Deserialize(Stream s);
    }

    /// <summary>Writes and reads the objects of the types it names; the others go through the binary formatter.</summary>
    public interface IFastSerializer
    {
        string Name { get; }
        Type[] GetTypes();
        void Serialize(Stream s, object obj);
        object Deserialize(Stream s);
    }
}
