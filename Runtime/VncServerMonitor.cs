/*
 * Watches a named native message queue for "COUNT=n" messages and raises RemoteSessionCountChanged
 * with n, and with 0 when the monitored process exits. StartMonitoring first stops any earlier
 * monitoring, then stores the process, opens the queue and starts a thread that reads messages
 * until ReadMsgQueue returns false. StopMonitoring closes the queue, clears the fields and joins
 * that thread. Both calls return at once unless the platform is Windows CE or forceMonitoring was
 * true. Dispose and the finalizer both end up in StopMonitoring.
 */
using JetBrains.Annotations;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.VncServer;
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

internal class VncServerMonitor : IVncServerMonitorService, IDisposable
{
  /// <summary>
  /// Serves both as the queue name and as the key a message must carry before '='.
  /// </summary>
  private const String kModuleName = "COUNT";
  private const Int32 kCheckMessageQueueFailureIntervalMilliseconds = 16;
  private const int kMaximumMessageSize = 32;
  private const int kMaximumMessagesInMessageQueue = 16;

  #region Logging

  private static readonly ILog sm_Logger = LogManager.GetLogger(typeof(VncServerMonitor));

  #endregion

  private readonly Core.Api.Utilities.ILazy<INativeAPI> m_NativeAPI;
  private readonly Boolean m_ForceMonitoring;
  private Thread m_MessageQueueMonitoringThread = null;
  private Process m_MonitoredProcess = null;
  private IntPtr m_MonitoredMessageQueue = IntPtr.Zero;

  public event EventHandler<Core.Api.Event.EventArgs<int>> RemoteSessionCountChanged;

  public VncServerMonitor() : this(Core.Api.Service.ServiceContainerCF.GetServiceLazy<INativeAPI>(), false)
  {
  }

  /// <summary>
  /// A true forceMonitoring lets StartMonitoring and StopMonitoring run on platforms other than
  /// Windows CE.
  /// </summary>
  public VncServerMonitor(Core.Api.Utilities.ILazy<INativeAPI> nativeAPI, Boolean forceMonitoring)
  {
    m_NativeAPI = nativeAPI;
    m_ForceMonitoring = forceMonitoring;
  }

  ~VncServerMonitor()
  {
    Disposable.Dispose();
  }

  private IVncServerMonitorService MonitorService => this;

  private IDisposable Disposable => this;

  private INativeAPI NativeAPI => m_NativeAPI.Value;

  /// <inheritdoc cref="IVncServerMonitorService.StartMonitoring"/>
  void IVncServerMonitorService.StartMonitoring([NotNull] Process monitoredProcess)
  {
    if ((Environment.OSVersion.Platform != PlatformID.WinCE) && (!m_ForceMonitoring))
    {
      return;
    }

    if (m_MessageQueueMonitoringThread != null)
    {
      // The previous queue is closed and its thread joined before a new thread is started.
      MonitorService.StopMonitoring();
    }

    m_MonitoredProcess = monitoredProcess;

    // If the queue cannot be created, no thread starts, although m_MonitoredProcess stays set.
    if (!OpenMonitoredMessageQueue())
    {
      return;
    }

    m_MessageQueueMonitoringThread = new Thread(MonitorMessageQueueThreadMethod);
    m_MessageQueueMonitoringThread.Start();
  }

  /// <inheritdoc cref="IVncServerMonitorService.StopMonitoring"/>
  void IVncServerMonitorService.StopMonitoring()
  {
    if ((Environment.OSVersion.Platform != PlatformID.WinCE) && (!m_ForceMonitoring))
    {
      return;
    }

    NativeAPI.CloseMsgQueue(m_MonitoredMessageQueue);
    m_MonitoredMessageQueue = IntPtr.Zero;
    m_MonitoredProcess = null;

    if (m_MessageQueueMonitoringThread == null)
    {
      return;
    }

    // Join waits for MonitorMessageQueueThreadMethod to return, which happens once ReadMsgQueue
    // returns false.
    m_MessageQueueMonitoringThread.Join();
    m_MessageQueueMonitoringThread = null;
  }

  private void MonitorMessageQueueThreadMethod()
  {
    // A local copy lets the finally block unsubscribe from the same process even if StopMonitoring
    // clears the field meanwhile.
    var monitoredProcess = m_MonitoredProcess;

    try
    {
      if (monitoredProcess != null)
      {
        // Process raises Exited only when EnableRaisingEvents is true; the handler reports the
        // exit as a session count of 0.
        monitoredProcess.EnableRaisingEvents = true;
        monitoredProcess.Exited += OnMonitoredProcessExited;
      }

      MonitorMessageQueue();
    }
    finally
    {
      if (monitoredProcess != null)
      {
        monitoredProcess.Exited -= OnMonitoredProcessExited;
      }
    }
  }

  private void OnMonitoredProcessExited(Object sender, EventArgs e)
  {
    RaiseRemoteSessionCountChanged(0);
  }

  private void MonitorMessageQueue()
  {
    String messageReceived = null;
    UInt32 flags = 0;

    // Each successful read yields one message, and messages that don't parse to a count are
    // skipped. The loop ends on the first failed read.
    while (NativeAPI.ReadMsgQueue(m_MonitoredMessageQueue, ref messageReceived, UInt32.MaxValue, ref flags))
    {
      var sessionCount = ParseMessage(messageReceived);

      if (!sessionCount.HasValue)
      {
        continue;
      }

      RaiseRemoteSessionCountChanged(sessionCount.Value);
    }
  }

  private static int? ParseMessage(String message)
  {
    // Example: "COUNT = 2" splits into "COUNT " and " 2", which trim to "COUNT" and "2" and give
    // 2. "COUNT=2=3" has three parts, so it is logged and dropped.
    var splitMessage = message.Split('=').Select(item => item.Trim()).ToArray();

    if (splitMessage.Length != 2)
    {
      sm_Logger.Error($@"Received invalid message: {message}");

      return null;
    }

    // A well-formed message for another key, such as "OTHER=1", returns null without logging.
    if (splitMessage[0] != kModuleName)
    {
      return null;
    }

    try
    {
      // A non-numeric value such as "COUNT=x" makes Parse throw; the exception is logged and null
      // returned.
      return Int32.Parse(splitMessage[1]);
    }
    catch (Exception e)
    {
      sm_Logger.Error($@"Received invalid message: {message}", e);

      return null;
    }
  }

  private void RaiseRemoteSessionCountChanged(int sessionCount)
  {
    RemoteSessionCountChanged.Fire(this, new Core.Api.Event.EventArgs<int>(sessionCount));
  }

  private Boolean OpenMonitoredMessageQueue()
  {
    // Allows up to 16 queued messages of at most 32 bytes each, read access only, with dwSize set
    // to the structure's marshalled size.
    var messageQueueOptions = new MSGQUEUEOPTIONS
    {
      dwFlags = 3,
      dwMaxMessages = kMaximumMessagesInMessageQueue,
      cbMaxMessage = kMaximumMessageSize,
      bReadAccess = true,
      dwSize = System.Convert.ToUInt32(Marshal.SizeOf(typeof(MSGQUEUEOPTIONS))),
    };

    m_MonitoredMessageQueue = NativeAPI.CreateMsgQueue(kModuleName, ref messageQueueOptions);

    // A zero handle means creation failed; the field then stays zero and StartMonitoring returns
    // without starting a thread.
    if (m_MonitoredMessageQueue == IntPtr.Zero)
    {
      sm_Logger.Warn("Failed to open VNC Server client message queue!");

      return false;
    }

    return true;
  }

  void IDisposable.Dispose()
  {
    MonitorService.StopMonitoring();
  }
}
