using System.Collections.Generic;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces.SystemRequirements
{
    /// <summary>
    /// The contract SystemRequirements implements; the members its callers use.
    /// </summary>
    public interface ISystemRequirements : INotifyPropertyChanged
    {
        bool? SntpTimeSynchronization { get; set; }
        string SntpTimeServer { get; set; }
        int? SntpTimeUpdateInterval { get; set; }
        bool? PowerSavingDisplay { get; set; }
        int? PowerSavingDisplayTimeout { get; set; }
        IDictionary<int, SerialPortType> SerialPortTypes { get; }
        IDictionary<int, NetworkInterfaceRequirements> NetworkInterfaceRequirements { get; }
        IList<TcpServerPortRequirement> TcpServerPortRequirements { get; }
        IList<UdpServerPortRequirement> UdpServerPortRequirements { get; }
    }
}
