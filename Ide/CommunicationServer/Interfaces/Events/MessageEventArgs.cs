using System;

namespace CommunicationServer.Interfaces.Events
{
    /// <summary>
    /// Event data of a message received from a terminal: the object it carries (a backed-up file
    /// arrives as an ITransferMemoryStreamFile).
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(object transferObject)
        {
            this.transferObject = transferObject;
        }

        public readonly object transferObject;
    }
}
