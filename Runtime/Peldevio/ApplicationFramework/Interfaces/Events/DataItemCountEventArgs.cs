/*
 * Event data carrying counts and limits for connected and unconnected data items. All four
 * properties have public setters, so a handler can change them, and later handlers on the same
 * event see the changed values.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    public class DataItemCountEventArgs : EventArgs
    {
        public int ConnectedItems { get; set; }
        public int ConnectedLimit { get; set; }
        public int UnconnectedItems { get; set; }
        public int UnconnectedLimit { get; set; }

        public DataItemCountEventArgs(int connectedItems, int connectedLimit, int unconnectedItems, int unconnectedLimit)
        {
            ConnectedItems = connectedItems;
            ConnectedLimit = connectedLimit;

            UnconnectedItems = unconnectedItems;
            UnconnectedLimit = unconnectedLimit;            
        }
    }
}
