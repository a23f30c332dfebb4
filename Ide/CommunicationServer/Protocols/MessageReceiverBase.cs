using System;
using System.IO;
using System.Xml;
using CommunicationServer.Interfaces;
using CommunicationServer.Interfaces.Events;
using Transfer.Communication;

namespace CommunicationServer.Protocols
{
    /// <summary>
    /// Reads the messages of a terminal connection and tells of the connection's changes. Each
    /// message starts with an Int32 type: an XML document (0) follows as an Int64 length and its
    /// bytes; a file (2) or a file held in memory (3) as its header (name, Int64 length,
    /// modification time, Int32, target folder), the one held in memory then its bytes.
    /// </summary>
    public abstract class MessageReceiverBase
    {
        public event EventHandler Connected;

        /// <summary>
        /// The event's object is the reason.
        /// </summary>
        public event EventHandler<MessageEventArgs> Disconnected;

        public event EventHandler<ErrorEventArgs> Error;

        /// <summary>
        /// The event's object is the message: the XmlDocument, the received file's name, or the
        /// ITransferMemoryStreamFile.
        /// </summary>
        public event EventHandler<MessageEventArgs> MessageReceived;

        /// <summary>
        /// Set to stop reading after the current message.
        /// </summary>
        protected bool Abort { get; set; }

        /// <summary>
        /// Writes to the connection's stream.
        /// </summary>
        protected BinaryWriter Writer { get; private set; }

        protected void SetupBinaryWriter(Stream stream)
        {
            Writer = new BinaryWriter(stream);
        }

        /// <summary>
        /// Reads messages until Abort is set or the stream ends or is closed; a message of an
        /// unknown type ends reading, as what follows can't be found.
        /// </summary>
        protected void ReceiveMessage(Stream stream)
        {
            var reader = new BinaryReader(stream);
            try
            {
                while (!Abort)
                {
                    object message;
                    var messageType = (MessageType)reader.ReadInt32();
                    if (messageType == MessageType.Xml)
                    {
                        long length = reader.ReadInt64();
                        var document = new XmlDocument { XmlResolver = null };
                        if (length > 0)
                        {
                            document.Load(new MemoryStream(reader.ReadBytes((int)length)));
                        }
                        message = document;
                    }
                    else if (messageType == MessageType.TransferFile || messageType == MessageType.TransferMemoryStreamFile)
                    {
                        string name = reader.ReadString();
                        long length = reader.ReadInt64();
                        reader.ReadString();
                        reader.ReadInt32();
                        reader.ReadString();
                        if (messageType == MessageType.TransferFile)
                        {
                            message = name;
                        }
                        else
                        {
                            var file = new MemoryStream();
                            byte[] bytes = reader.ReadBytes((int)length);
                            file.Write(bytes, 0, bytes.Length);
                            file.Position = 0;
                            message = new TransferMemoryStreamFile(name, file);
                        }
                    }
                    else
                    {
                        return;
                    }
                    EventHandler<MessageEventArgs> handler = MessageReceived;
                    if (handler != null)
                    {
                        handler(this, new MessageEventArgs(message));
                    }
                }
            }
            catch (EndOfStreamException)
            {
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        protected void FireConnected()
        {
            EventHandler handler = Connected;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected void FireDisconnected(string reason)
        {
            EventHandler<MessageEventArgs> handler = Disconnected;
            if (handler != null)
            {
                handler(this, new MessageEventArgs(reason));
            }
        }

        protected void FireError(ErrorEventArgs e)
        {
            EventHandler<ErrorEventArgs> handler = Error;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
