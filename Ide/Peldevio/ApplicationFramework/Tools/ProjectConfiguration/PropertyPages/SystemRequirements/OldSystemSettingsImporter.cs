/*
 * Copies settings from an older project format into the system requirements collection: Import
 * handles the SNTP client component, ImportAdditionalSettings the backlight and serial port modes,
 * and FinishImport clears the project's IsConvertedFrom2x flag. Every setting follows one pattern:
 * the first requirement already in m_SystemRequirements for that setting (or, for serial ports,
 * that port number) is removed, then a new value is handed to m_SettingsViewModelAppender, in some
 * cases only when it differs from the default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Interfaces.SNTP;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;

using Core.Api.ProjectTarget;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.ComPorts;
using CommunicationPortUsage;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
  internal class OldSystemSettingsImporter
  {
    readonly ILazy<IProjectManager> m_ProjectManager;
    readonly ILazy<IProjectItemFinder> m_ProjectItemFinder;
    readonly ILazy<ISerialPortReservationService> m_SerialPortReservationService;
    readonly ILazy<ITargetService> m_TargetService;
    /// <summary>
    /// Shared with the caller and edited in place; existing requirements are removed from it before
    /// the appender is given new values.
    /// </summary>
    readonly ObservableCollection<SystemRequirement> m_SystemRequirements;
    readonly SettingsViewModelAppender m_SettingsViewModelAppender;

    public OldSystemSettingsImporter(ILazy<IProjectManager> projectManager, ILazy<IProjectItemFinder> projectItemFinder, ILazy<ISerialPortReservationService> serialPortReservationService, ILazy<ITargetService> targetService, ObservableCollection<SystemRequirement> systemRequirements, SettingsViewModelAppender settingsViewModelAppender)
    {
      m_ProjectManager = projectManager;
      m_ProjectItemFinder = projectItemFinder;
      m_SerialPortReservationService = serialPortReservationService;
      m_TargetService = targetService;
      m_SystemRequirements = systemRequirements;
      m_SettingsViewModelAppender = settingsViewModelAppender;
    }

    /// <summary>
    /// Takes the first SNTP root component found; if none exists, nothing is imported.
    /// </summary>
    public void Import()
    {
      // SNTP
      var sntpSystemConfiguration = m_ProjectItemFinder.Value.GetProjectItems(typeof(ISntpClientRootComponent)).FirstOrDefault()?.ContainedObject as ISntpClientRootComponent;
      // Without an SNTP component no requirement is removed or appended.
      if (sntpSystemConfiguration == null)
      {
        return;
      }
      AddSystemRequirementIfNotPresent(SystemSetting.SntpTimeSynchronization);
      // The enabled flag is appended whether it is true or false; the server and interval
      // requirements are only touched when it is true.
      m_SettingsViewModelAppender.AppendBoolSystemRequirement(sntpSystemConfiguration.IsEnabled);
      if (sntpSystemConfiguration.IsEnabled)
      {
        // System Requirements - SNTP Server Name and Update Interval
        AddSystemRequirementIfNotPresent(SystemSetting.SntpTimeServer);
        // Case is ignored, so a name differing from the default only in letter case counts as
        // default; then nothing is appended and the SntpTimeServer requirement stays removed. The
        // interval below works the same way, by exact match.
        if (!string.Equals(sntpSystemConfiguration.ServerName, SntpSystemRequirementInitializer.DefaultServerName, StringComparison.OrdinalIgnoreCase))
        {
          m_SettingsViewModelAppender.AppendStringSystemRequirement(sntpSystemConfiguration.ServerName);
        }
        AddSystemRequirementIfNotPresent(SystemSetting.SntpTimeUpdateInterval);
        if (sntpSystemConfiguration.UpdateInterval != SntpSystemRequirementInitializer.DefaultIntervalInMinutes)
        {
          m_SettingsViewModelAppender.AppendIntegerSystemRequirement(sntpSystemConfiguration.UpdateInterval);
        }
      }
    }

    public void ImportBacklight()
    {
      AddSystemRequirementIfNotPresent(SystemSetting.BacklightOption);
      AddSystemRequirementIfNotPresent(SystemSetting.BacklightBrightness);

      // When the project turns the backlight off automatically, both backlight requirements are
      // removed and nothing is appended.
      if (!m_ProjectManager.Value.Project.AutomaticallyTurnOfBacklight)
      {
        m_SettingsViewModelAppender.AppendBacklightOption(true);
        // Math.Round rounds half to even, so a timeout of 2.5 gives 2 and 3.5 gives 4.
        m_SettingsViewModelAppender.AppendBacklightBrightness((int)Math.Round(m_ProjectManager.Value.Project.BacklightTimeout));
      }
    }

    void ImportSerialPort(int port, ComPort serialPort)
    {
      var portMode = GetPortMode(serialPort);
      // A port with no usable mode keeps any existing requirement for it.
      if (!portMode.HasValue)
      {
        return;
      }

      // Only the first requirement for this port number is removed; the cast relies on every
      // SerialPort-setting requirement being a SerialPortSystemRequirement.
      var systemRequirementToRemove = m_SystemRequirements.FirstOrDefault(r => r.Setting == SystemSetting.SerialPort && ((SerialPortSystemRequirement)r).SerialPortNumber == port);
      if (systemRequirementToRemove != null)
      {
        m_SystemRequirements.Remove(systemRequirementToRemove);
      }

      m_SettingsViewModelAppender.AppendSerialPortSystemRequirements(port, ConvertPortMode(portMode.Value));
    }

    PortMode? GetPortMode(ComPort serialPort)
    {
      if (!m_ProjectManager.Value.Project.ComPortModes.TryGetValue(serialPort, out var portMode))
      {
        return null;
      }

      // InterfaceType is resolved through the current target's terminal description, using the
      // name of its first listed mode for this port.
      if (portMode == PortMode.InterfaceType)
      {
        var terminal = m_TargetService.Value.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>();
        var portModeProperties = terminal.ComPortModes[serialPort];
        // We just use the first port mode in the list. It should work for now.
        var interfaceType = portModeProperties.PortModes.FirstOrDefault()?.Name;
        if (interfaceType == null)
        {
          return null;
        }
        portMode = new ComPortHelper().ConvertPortModeStringToPortModeEnum(interfaceType);
      }
      // A name that still converts to InterfaceType yields null, so ConvertPortMode never receives
      // InterfaceType.
      if (portMode == PortMode.InterfaceType)
      {
        return null;
      }

      return portMode;
    }

    IReadOnlyCollection<int> GetUsedPortsOnController()
    {
      // Gathers the serial port numbers assigned by every controller whose driver object
      // implements ICommunicationPortUsage; duplicates are kept, and ToArray runs the query once
      // for the later Contains calls.
      var controllerItems = m_ProjectItemFinder.Value.GetProjectItems<ControllerProjectItem>();

      var controllerDataSourceContainers = controllerItems
        .Select(i => i.ContainedObject as IDataSourceContainer);

      var driverObjects = controllerDataSourceContainers
        .Select(i => i.DriverObject);

      var communicationItems = driverObjects.OfType<ICommunicationPortUsage>();

      return communicationItems
        .SelectMany(i => i.AssignedSerialPorts)
        .ToArray();
    }

    void AddSystemRequirementIfNotPresent(SystemSetting setting)
    {
      // Despite the name, this removes the first requirement for the setting when one exists and
      // adds nothing; callers then pass the value to the appender.
      var systemRequirementToRemove = m_SystemRequirements.FirstOrDefault(r => r.Setting == setting);
      if (systemRequirementToRemove != null)
      {
        m_SystemRequirements.Remove(systemRequirementToRemove);
      }
    }

    static SerialPortType ConvertPortMode(PortMode portMode)
    {
      switch (portMode)
      {
        case PortMode.RS232:
          return SerialPortType.RS232;
        case PortMode.Rs485:
          return SerialPortType.RS485;
        case PortMode.RS485RtsControl:
          return SerialPortType.Rs485Rts;
        case PortMode.RS485FullDuplex:
          return SerialPortType.Rs485Fd;
        default:
          // Modes other than these four throw, which stops the loop in ImportAdditionalSettings.
          throw new AssertException($"Unsupported com port mode: {portMode}");
      }
    }

    /// <summary>
    /// The settings besides SNTP: the backlight, then every serial port the project sets a mode
    /// for that a controller uses (or all of them, where all serial ports must be reserved).
    /// </summary>
    public void ImportAdditionalSettings()
    {
      ImportBacklight();

      var comPortModes = m_ProjectManager.Value.Project.ComPortModes;
      // With no port modes, only the backlight is imported.
      if (comPortModes == null)
      {
        return;
      }

      var usedPorts = GetUsedPortsOnController();
      var reserveAllPorts = m_SerialPortReservationService.Value.RequiresAllSerialPortsReservation();
      var comPortHelper = new ComPortHelper();
      foreach (var serialPort in comPortModes.Keys.ToArray())
      {
        var port = comPortHelper.ConvertFromComPortEnumToComPortIndex(serialPort);
        // Each enum key is turned into a port index before the lookup in usedPorts; when all ports
        // must be reserved, the controller check is skipped.
        if (reserveAllPorts || usedPorts.Contains(port))
        {
          ImportSerialPort(port, serialPort);
        }
      }
    }

    /// <summary>
    /// The old settings now stand in the system requirements, so the project no longer counts as
    /// converted, which is what shows the page's import.
    /// </summary>
    public void FinishImport()
    {
      m_ProjectManager.Value.Project.IsConvertedFrom2x = false;
    }
  }
}
