/*
 * Registers the alarm client, server-state and event-factory services, and on Run subscribes to
 * configuration loading. When loading initializes, it reads AlarmServerSettings from
 * Layout/WorkspaceCF.xml under the startup path and starts a remote alarm server with the
 * configured port and reconnect timeout unless the mode is Off or Local. Stop disposes the client
 * service and any remote server and removes the loading handler.
 */
namespace Peldevio.ApplicationFramework.Tools.Alarm
{
  using System;
  using System.IO;
  using System.Xml.Linq;
  using Common.Tools;
  using Common.Utilities;
  using Core.Component.Api.Instantiation;
  using Core.Api.Event;
  using Interfaces;
  using log4net;

  /// <summary>
  /// Implements ToolBase and is responsible for registering services to allow alarms to be used
  /// </summary>
  public class AlarmTool : ToolBase
  {
    private AlarmClientService alarmClientService;
    /// <summary>
    /// Stays null unless a remote mode was configured, which is why Stop disposes it with a
    /// null-conditional call.
    /// </summary>
    private IRemoteAlarmServer remoteAlarmServer;
    private static readonly ILog Log = LogManager.GetLogger(typeof(AlarmTool));

    /// <summary>
    /// Sets the name of this tool
    /// </summary>
    public AlarmTool() => this.Name = Resources.Strings.AlarmTool;

    /// <inheritdoc/>
    protected override void RegisterServices()
    {
      // Register the client Service
      this.alarmClientService = new AlarmClientService();
      this.RegisterService<IAlarmClientService>(this.alarmClientService);

      // Register the server state services
      var remoteAlarmServerStateService = new AlarmServerStateService();
      // One instance sits behind both interfaces, so local and remote callers see the same server
      // state.
      this.RegisterService<IAlarmServerStateService>(remoteAlarmServerStateService);
      this.RegisterService<IRemoteAlarmServerStateService>(remoteAlarmServerStateService);

      // Regsiter alarm event types
      var alarmEventFactory = new AlarmEventFactory();
      alarmEventFactory.AddAlarmEventTypeProvider(ApplicationFramework.Resources.Texts.Strings.Alarm, () => new AlarmEvent());

      // Register the services
      this.RegisterService<IAlarmEventFactory>(alarmEventFactory);
      base.RegisterServices();
    }

    /// <inheritdoc/>
    protected override void Run()
    {
      base.Run();
      // The handler added here is removed again in Stop.
      Core.Api.Service.ServiceContainerCF.GetService<IRootComponentService>().ConfigurationLoading += this.AlarmTool_ConfigurationLoading;
    }

    private void AlarmTool_ConfigurationLoading(object sender, EventArgs<ConfigurationLoadingState> e)
    {
      if (e.Message == ConfigurationLoadingState.LoadingInitialize)
      {
        this.QueryConfigForRemoteServer(out var mode, out var port, out var clientReconnectTimeout);
        // Every mode other than Off and Local starts the remote server.
        if ((mode != AlarmServerMode.Off) && (mode != AlarmServerMode.Local))
          this.StartRemoteServer(port, clientReconnectTimeout);
      }
    }

    private void StartRemoteServer(int port, int clientReconnectTimeout)
    {
      this.remoteAlarmServer = new RemoteAlarmServer();
      this.remoteAlarmServer.Initialize(port, clientReconnectTimeout);
    }

    private void QueryConfigForRemoteServer(out AlarmServerMode mode, out int port, out int clientReconnectTimeout)
    {
      // Defaults apply when no element or attribute overrides them; with no AlarmServerSettings
      // element, the mode stays Local and no server starts.
      mode = AlarmServerMode.Local;
      port = 0;
      clientReconnectTimeout = 100;

      var alarmServerSettings = XDocument.Load(Path.Combine(PeldevioApplication.StartupPath, "Layout", "WorkspaceCF.xml")).Descendants("AlarmServerSettings");

      // Elements are read in order, so for each value the last element that sets it wins.
      foreach (var setting in alarmServerSettings)
      {
        var pMode = setting.Attribute("Mode");
        // Enum.Parse ignores case here but throws on an unknown name.
        if (pMode != null)
          mode = (AlarmServerMode)Enum.Parse(typeof(AlarmServerMode), pMode.Value, true);

        // For Off or Local, port and timeout are not read and keep their earlier values.
        if (mode == AlarmServerMode.Off || mode == AlarmServerMode.Local)
          continue;

        var portAttribute = setting.Attribute("Port");
        // A missing or empty port is only logged; port stays 0 and the server is still started
        // with it.
        if (portAttribute == null || string.IsNullOrEmpty(portAttribute.Value))
          Log.WarnFormat(MultiLanguageStrings.PortPropertyMissingErrorMessage, setting.Value);
        else
          port = int.Parse(portAttribute.Value);

        var reconnectTimeoutAttribute = setting.Attribute("ReconnectTimeout");
        // int.Parse throws on a non-numeric timeout.
        if (reconnectTimeoutAttribute != null && !string.IsNullOrEmpty(reconnectTimeoutAttribute.Value))
          clientReconnectTimeout = int.Parse(reconnectTimeoutAttribute.Value);
      }
    }

    /// <summary>
    /// Stop the Alarm tool, dispose the alarmClientService and the remote server
    /// </summary>
    protected override void Stop()
    {
      this.alarmClientService.DisposeDisposable();
      this.remoteAlarmServer?.DisposeDisposable();
      Core.Api.Service.ServiceContainerCF.GetService<IRootComponentService>().ConfigurationLoading -= this.AlarmTool_ConfigurationLoading;
      base.Stop();
    }
  }
}
