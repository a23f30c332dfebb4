/*
 * Exposes the MessageCount of an IAlarmDistributorServer through a
 * NotifyPropertyChangedInvokeProxy, which is built from a Windows Forms control and that server.
 */
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using log4net;

namespace Peldevio.ApplicationFramework.Controls.Dialogs.AlarmDistributor
{
    public class AlarmDistributorServerInvokeProxy : NotifyPropertyChangedInvokeProxy
    {
        public AlarmDistributorServerInvokeProxy(Control control, IAlarmDistributorServer alarmDistributorServer)
          : base(control, alarmDistributorServer)
        {

        }
        public int MessageCount
        {
            get
            {
                // Reads the value live from the base's m_InformationObject on every get; the cast
                // throws if that object is not an IAlarmDistributorServer.
                return ((IAlarmDistributorServer)m_InformationObject).MessageCount;
            }
        }
    }
}
