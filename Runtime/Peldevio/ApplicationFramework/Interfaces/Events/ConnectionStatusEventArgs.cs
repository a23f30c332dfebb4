/*
 * Event data pairing a ConnectionStatus with a message; the constructor takes the status first and
 * the message second, and both are fixed behind private setters.
 */
using System;
using Peldevio.ApplicationFramework.Common;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    public class ConnectionStatusEventArgs : EventArgs
    {
        public ConnectionStatusEventArgs(ConnectionStatus connectionStatus, String message)
        {
            Message = message;
            ConnectionStatus = connectionStatus;
        }

        public string Message { get; private set; }

        public ConnectionStatus ConnectionStatus { get; private set; }
    }
}
