/*
 * Cancelable event data for a proposed new interval on an IPollGroup. Handlers refuse the value
 * through the Cancel flag inherited from CancelEventArgs, and ExceptionMessage is a settable
 * string beside it; the group and the new value are fixed at construction.
 */
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces.OpcClient
{
    public class PollGroupIntervalChangingEventArgs : CancelEventArgs
    {
        readonly IPollGroup m_PollGroup;
        readonly int m_NewValue;

        public PollGroupIntervalChangingEventArgs(IPollGroup pollGroup, int newValue)
        {
            m_PollGroup = pollGroup;
            m_NewValue = newValue;
        }

        public IPollGroup PollGroup
        {
            get
            {
                return m_PollGroup;
            }
        }

        public int NewValue
        {
            get
            {
                return m_NewValue;
            }
        }

        public string ExceptionMessage { get;  set; }
    }
}
