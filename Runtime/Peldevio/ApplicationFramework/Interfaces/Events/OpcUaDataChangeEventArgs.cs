/*
 * Event data for data changes on one OPC UA client connection, carrying arrays of cookies, values
 * and qualities. The arrays are stored as passed, with no check that their lengths match, and
 * every property has a public setter.
 */
using System;


namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    public class OpcUaDataChangeEventArgs : EventArgs
    {
        public uint ClientConnectionId { get; set; }
        public int[] Cookies { get; set; }
        public object[] Values { get; set; }
        public short[] Qualities { get; set; }

        public OpcUaDataChangeEventArgs(uint clientConnectionId, int[] cookies, object[] values, short[] qualities)
        {
            ClientConnectionId = clientConnectionId;
            Cookies = cookies;
            Values = values;
            Qualities = qualities;
        }
    }
}
