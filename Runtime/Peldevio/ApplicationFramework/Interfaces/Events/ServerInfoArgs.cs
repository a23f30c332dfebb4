/*
 * Server information event data holding a ServerInfoType, an error id and a message; the
 * constructor takes them in that order, and all three are fixed afterward.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    public class ServerInfoArgs : EventArgs
    {
        public ServerInfoArgs(ServerInfoType infoType, int errorId, string message)
        {
            InfoType = infoType;
            Message = message;
            ErrorId = errorId;
        }

        public ServerInfoType InfoType { get; private set; }
        
        public int ErrorId { get; private set; }

        public string Message { get; private set; }
    }
}
