/*
 * VNC server settings as settable properties, with INotifyPropertyChanged to report edits;
 * ISystemSettings carries the same six names.
 */
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IVncServerSettings: INotifyPropertyChanged
    {
        bool VncServerEnabled { get; set; }
        int VncTcpPort { get; set; }
        int VncHttpTcpPort { get; set; }
        string VncViewOnlyPassword { get; set; }
        string VncFullAccessPassword { get; set; }
        bool VncActiveConnectionNotification { get; set; }
    }
}
