/*
 * Event data for the outcome of sending a transfer alarm event: a message, a success flag and the
 * event itself, held in readonly fields behind get-only properties.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    public class DistributionInfoEventArgs : EventArgs
    {
        readonly String m_Message;
        readonly bool m_SendOK;
        readonly ITransferAlarmEvent m_TransferAlarmEvent;

        public DistributionInfoEventArgs(String message, bool sendOk, ITransferAlarmEvent transferAlarmEvent)
        {
            this.m_Message = message;
            this.m_SendOK = sendOk;
            this.m_TransferAlarmEvent = transferAlarmEvent;
        }

        public String Message
        {
            get { return m_Message; }
        }

        public bool SendOK
        {
            get { return m_SendOK; }
        }

        public ITransferAlarmEvent TransferAlarmEvent
        {
            get
            {
                return m_TransferAlarmEvent; 
            }
        }

        /// <summary>
        /// For example, message Timeout with sendOk false gives Message: Timeout  Sent Status:
        /// False, with two spaces in between; a null message leaves that part empty.
        /// </summary>
        public override string ToString()
        {
            return "Message: " + m_Message + "  Sent Status: " + m_SendOK.ToString();
        }
    }
}
