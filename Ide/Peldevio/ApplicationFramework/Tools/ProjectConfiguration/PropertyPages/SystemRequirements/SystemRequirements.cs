/*
 * Holds a project's system requirements as bindable settings: time synchronization, display power
 * saving, and per-index serial port types and network interface requirements, plus lists of TCP
 * and UDP server port requirements. Every setter goes through the base class's
 * SetAndFirePropertyChanged, so changes can raise change notifications. Scalar settings are
 * nullable and start unset. Collections start empty and can be replaced as a whole.
 */
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
  internal class SystemRequirements : NotifyPropertyChanged, ISystemRequirements
  {
    /// <summary>
    /// The nullable fields start as null, so a value that was never assigned stays distinct from an
    /// explicit false or 0.
    /// </summary>
    private bool? sntpTimeSynchronization;
    private string sntpTimeServer;
    private int? sntpTimeUpdateInterval;
    private bool? powerSavingDisplay;
    private int? powerSavingDisplayTimeout;

    public bool? SntpTimeSynchronization
    {
      get => this.sntpTimeSynchronization;
      // Every setter in this class follows the same pattern. It passes the backing field by ref,
      // the new value, and a lambda naming the property to the base class, which does the
      // assignment and the notification.
      set => this.SetAndFirePropertyChanged((() => this.SntpTimeSynchronization), ref this.sntpTimeSynchronization, value);
    }

    public string SntpTimeServer
    {
      get => this.sntpTimeServer;
      set => this.SetAndFirePropertyChanged((() => this.SntpTimeServer), ref this.sntpTimeServer, value);
    }

    public int? SntpTimeUpdateInterval
    {
      get => this.sntpTimeUpdateInterval;
      set => this.SetAndFirePropertyChanged((() => this.SntpTimeUpdateInterval), ref this.sntpTimeUpdateInterval, value);
    }

    public bool? PowerSavingDisplay
    {
      get => this.powerSavingDisplay;
      set => this.SetAndFirePropertyChanged((() => this.PowerSavingDisplay), ref this.powerSavingDisplay, value);
    }

    public int? PowerSavingDisplayTimeout
    {
      get => this.powerSavingDisplayTimeout;
      set => this.SetAndFirePropertyChanged((() => this.PowerSavingDisplayTimeout), ref this.powerSavingDisplayTimeout, value);
    }

    public IDictionary<int, SerialPortType> SerialPortTypes
    {
      get => this.serialPortTypes;
      // Only assigning a new dictionary goes through this setter. Adding or removing entries in
      // the existing one changes state without passing through this class.
      set => this.SetAndFirePropertyChanged((() => this.SerialPortTypes), ref this.serialPortTypes, value);
    }

    public IDictionary<int, NetworkInterfaceRequirements> NetworkInterfaceRequirements
    {
      get => this.networkInterfaceRequirements;
      set => this.SetAndFirePropertyChanged((() => this.NetworkInterfaceRequirements), ref this.networkInterfaceRequirements, value);
    }

    public IList<TcpServerPortRequirement> TcpServerPortRequirements
    {
      get => this.tcpServerPortRequirements;
      set => this.SetAndFirePropertyChanged((() => this.TcpServerPortRequirements), ref this.tcpServerPortRequirements, value);
    }

    public IList<UdpServerPortRequirement> UdpServerPortRequirements
    {
      get => this.udpServerPortRequirements;
      set => this.SetAndFirePropertyChanged((() => this.UdpServerPortRequirements), ref this.udpServerPortRequirements, value);
    }

    /// <summary>
    /// Field initializers run before any constructor body, even though they appear below the
    /// properties. The collection getters therefore return empty collections, not null, until a
    /// setter assigns something else.
    /// </summary>
    private IDictionary<int, SerialPortType> serialPortTypes = (IDictionary<int, SerialPortType>) new Dictionary<int, SerialPortType>();
    private IDictionary<int, NetworkInterfaceRequirements> networkInterfaceRequirements = (IDictionary<int, NetworkInterfaceRequirements>) new Dictionary<int, NetworkInterfaceRequirements>();
    private IList<TcpServerPortRequirement> tcpServerPortRequirements = (IList<TcpServerPortRequirement>) new List<TcpServerPortRequirement>();
    private IList<UdpServerPortRequirement> udpServerPortRequirements = (IList<UdpServerPortRequirement>) new List<UdpServerPortRequirement>();
  }
}
