/*
 * Handles status and data-change callbacks for OPC UA client connections and raises them as
 * events. A status code is mapped to a ServerInfoType, which selects a translated text,
 * certificate-strategy handling and an optional connected flag. A flag equal to the stored one
 * drops the notification; otherwise a log line is written and a ServerInfoArgs is queued to the
 * thread pool. Data changes are wrapped in OpcUaDataChangeEventArgs and raised on the thread pool
 * or directly. Handlers run under a lock per id from GetCallbackLock, and interface members
 * forward to the class's own members, with async stop and dispose run synchronously.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.OpcUaCommon;
using Peldevio.ApplicationFramework.Tools.OpcUaClient.CertificateHandling;
using Opc.Ua;
using Core.Api.Lifecycle;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
  internal partial class OpcUaDaClientServiceCF : IOpcUaDaClientService, IDisposable, IStoppable
  {
    /// <summary>
    /// Returns without logging or raising anything while shutting down, or when the connection id
    /// has no entry in m_ConnectionIdDictionary, so callbacks for unknown connections are ignored.
    /// </summary>
    protected virtual void OnConnectionStatusChanged(uint clientConnectionId, OpcUaTypeHelper.UAServerStatus statusCode)
    {
      // Stays null for cases that do not change the connection state; only
      // CommunicationOrCreateSessionError sets false and only Resumed sets true.
      bool? serverConnected;

      if (IsShuttingDown) return;

      ItemKey identifier;
      lock (m_ConnectionIdDictionaryLock)
      {
        if (!m_ConnectionIdDictionary.TryGetValue(clientConnectionId, out identifier))
        {
          return;
        }
      }

      string baseText;
      var serverInfoType = UAServerStatusToServerInfoType(statusCode);

      switch (serverInfoType)
      {
        case ServerInfoType.ClientCertReject:
          baseText = TextsCF.OpcUaCommunicationErrorClientCertRejected.GetTranslation();
          serverConnected = null;
          break;
        case ServerInfoType.ServerCertUntrusted:
          baseText = TextsCF.OpcUaCommunicationErrorServerCertUntrusted.GetTranslation();
          m_CertificateStrategy.HandleUntrustedCertificate();
          serverConnected = null;
          break;
        case ServerInfoType.NoMatchingEndpoint:
          baseText = TextsCF.OpcUaCommunicationNoMatchingEndpoint.GetTranslation();
          serverConnected = null;
          break;
        // Both the error case and the Resumed case reset the certificate strategy's state, while
        // the two certificate cases leave the connected flag untouched.
        case ServerInfoType.CommunicationOrCreateSessionError:
          baseText = TextsCF.OpcUaCommunicationError.GetTranslation();
          m_CertificateStrategy.ResetCertificateState();
          serverConnected = false;
          break;
        case ServerInfoType.Resumed:
          baseText = TextsCF.OpcCommunicationResumed.GetTranslation();
          serverConnected = true;
          m_CertificateStrategy.ResetCertificateState();
          break;
        default:
          baseText = TextsCF.OpcUaUnknownError.GetTranslation();
          serverConnected = null;
          break;
      }

      // Deduplicates state changes: if the connected flag equals the stored one, the whole
      // notification is dropped, with no log and no event. For example, Disconnected followed by
      // ServerShutdown both map to false, so only the first is reported. Cases with a null flag
      // always pass.
      if (serverConnected.HasValue && !SetIsServerConnected(clientConnectionId, serverConnected.Value))
        return;

      if (Log.IsInfoEnabled)
      {
        string info;
        // Switches on the raw statusCode rather than the mapped type, so statuses sharing one base
        // text, such as Disconnected and ServerShutdown, still get different log wording.
        switch (statusCode)
        {
          case OpcUaTypeHelper.UAServerStatus.Connected:
            info = baseText + ": Server is connected: " + identifier.Second;
            break;
          case OpcUaTypeHelper.UAServerStatus.NewSessionCreated:
            info = baseText + ": New session was created for server: " + identifier.Second;
            break;
          case OpcUaTypeHelper.UAServerStatus.Disconnected:
            info = baseText + ": Disconnected from server: " + identifier.Second;
            break;
          case OpcUaTypeHelper.UAServerStatus.ConnectionErrorApiReconnect:
            info = baseText + ": Connection rejected by server: " + identifier.Second;
            break;
          case OpcUaTypeHelper.UAServerStatus.ConnectionWarningWatchdogTimeout:
            info = baseText + ": Connection refused by server: " + identifier.Second;
            break;
          case OpcUaTypeHelper.UAServerStatus.ServerShutdown:
            info = baseText + ": Shut down of server: " + identifier.Second;
            break;
          default:
            info = $"{baseText}: {statusCode}, Server: {identifier.Second}";
            break;
        }
        Log.Info(info);
      }

      string errorMessage;
      try
      {
        // Read the generic error message from the Resource file
        errorMessage = string.Format(TextsCF.OpcUaInfoMessageTemplate.GetTranslation(), baseText, identifier.Second);
      }
      catch (Exception e)
      {
        // If formatting the translated template throws, the error is logged and formatting is
        // retried with the TextsCF.OpcUaInfoMessageTemplate value itself instead of its
        // translation.
        Log.Error("Key '" + TextsCF.OpcUaInfoMessageTemplate + "' causes the FormatException in TextsCF. The default language text of this key is: '" + TextsCF.OpcUaInfoMessageTemplate.GetTranslation(), e);
        errorMessage = string.Format(TextsCF.OpcUaInfoMessageTemplate, baseText, identifier.Second);
      }

      // Call Server info CallBack
      var serverInfoArgs = new ServerInfoArgs(serverInfoType, Convert.ToInt32(clientConnectionId), errorMessage);

      // The WaitCallback delegate is created once and reused for every later notification.
      if (m_DoFireServerInfoCallback == null)
        m_DoFireServerInfoCallback = DoFireServerInfo;
      // The event is raised on a pool thread, so this callback returns without waiting for
      // handlers; queued items can start in any order, and the lock in DoFireServerInfo only keeps
      // them from overlapping.
      ThreadPool.QueueUserWorkItem(m_DoFireServerInfoCallback, serverInfoArgs);
    }

    /// <summary>
    /// Stores the flag for the connection and returns true when it is new or has changed, false
    /// when it equals the stored value. The first report for a connection always returns true.
    /// </summary>
    private bool SetIsServerConnected(uint clientConnectionId, bool isServerConnnected)
    {
      bool iret;
      lock (m_ServerConnectedLock)
      {
        if (!m_ServerConnected.TryGetValue(clientConnectionId, out var oldValue))
        {
          m_ServerConnected.Add(clientConnectionId, isServerConnnected);
          iret = true;
        }
        else
        {
          if (oldValue == isServerConnnected)
          {
            iret = false;
          }
          else
          {
            m_ServerConnected[clientConnectionId] = isServerConnnected;
            iret = true;
          }
        }
      }
      return iret;
    }

    /// <summary>
    /// The int id is cast to uint, so it maps to the same lock as the unsigned id of the same bit
    /// pattern.
    /// </summary>
    private object GetCallbackLock(int clientConnectionId)
    {
      return GetCallbackLock((uint)clientConnectionId);
    }

    /// <summary>
    /// Creates one lock object per connection id on first request, guarded by m_CallBackSynchObject
    /// so two threads cannot add the same key. Entries are not removed here.
    /// </summary>
    private object GetCallbackLock(uint clientConnectionId)
    {
      lock (m_CallBackSynchObject)
      {
        if (!m_ClientIdCallbackLock.ContainsKey(clientConnectionId))
        {
          m_ClientIdCallbackLock.Add(clientConnectionId, new object());
        }
        return m_ClientIdCallbackLock[clientConnectionId];
      }
    }

    private void DoFireServerInfo(object serverInfoArgs)
    {
      var e = (ServerInfoArgs)serverInfoArgs;

      // The lock is chosen from e.ErrorId of the queued arguments.
      lock (GetCallbackLock(e.ErrorId))
      {
        FireServerInfo(e);
      }
    }

    /// <summary>
    /// When PeldevioApplication.InvokeRequired is false the event is queued to the thread pool;
    /// otherwise it is raised synchronously on the calling thread.
    /// </summary>
    private void OnDataChange(uint clientConnectionId, int[] cookies, object?[] values, short[] qualities, uint count)
    {
      var e = new OpcUaDataChangeEventArgs(clientConnectionId, cookies, values, qualities);

      if (!PeldevioApplication.InvokeRequired)
      {
        // Create thread and fire the event
        m_DoFireValueChangeCallback ??= DoFireValueChange;
        ThreadPool.QueueUserWorkItem(m_DoFireValueChangeCallback, e);
        return;
      }
      else
        DoFireValueChange(e);
    }

    private void DoFireValueChange(object opcUaDataChangeEventArgs)
    {
      var e = (OpcUaDataChangeEventArgs)opcUaDataChangeEventArgs;
      // Holding the per-connection lock keeps value-change handlers for one connection from
      // running concurrently.
      lock (GetCallbackLock(e.ClientConnectionId))
      {
        FireValueChange(e);
      }
    }

    /// <summary>
    /// Connected and NewSessionCreated count as Resumed; disconnect, watchdog timeout, API
    /// reconnect and server shutdown count as a communication error; any status not listed maps to
    /// Unkown.
    /// </summary>
    private ServerInfoType UAServerStatusToServerInfoType(OpcUaTypeHelper.UAServerStatus statusCode)
    {
      switch (statusCode)
      {
        case OpcUaTypeHelper.UAServerStatus.Connected:
        case OpcUaTypeHelper.UAServerStatus.NewSessionCreated:
          return ServerInfoType.Resumed;
        case OpcUaTypeHelper.UAServerStatus.Disconnected:
        case OpcUaTypeHelper.UAServerStatus.ConnectionWarningWatchdogTimeout:
        case OpcUaTypeHelper.UAServerStatus.ConnectionErrorApiReconnect:
        case OpcUaTypeHelper.UAServerStatus.ServerShutdown:
          return ServerInfoType.CommunicationOrCreateSessionError;
        case OpcUaTypeHelper.UAServerStatus.ClientCertificateRejected:
          return ServerInfoType.ClientCertReject;
        case OpcUaTypeHelper.UAServerStatus.ServerCertificateUntrusted:
          return ServerInfoType.ServerCertUntrusted;
        case OpcUaTypeHelper.UAServerStatus.NoMatchingEndpoint:
          return ServerInfoType.NoMatchingEndpoint;
        default:
          return ServerInfoType.Unkown;
      }
    }

    private void FireServerInfo(ServerInfoArgs e)
    {
      m_ServerInfo?.Invoke(this, e);
    }

    private void FireValueChange(OpcUaDataChangeEventArgs e)
    {
      m_ValueChange?.Invoke(this, e);
    }

    /// <summary>
    /// Linear search of the dictionary for the key whose value equals identifier. If none matches,
    /// FirstOrDefault yields 0; if several match, the first in enumeration order wins.
    /// </summary>
    private uint GetConnectionId(ItemKey identifier)
    {
      lock (m_ConnectionIdDictionaryLock)
      {
        return m_ConnectionIdDictionary
          .Where(keyValue => keyValue.Value.Equals(identifier))
          .Select(keyValue => keyValue.Key)
          .FirstOrDefault();
      }
    }

    /// <summary>
    /// Allocates one slot per cookie and asks OpcGetBeDataTypes to fill an int array; a return of 0
    /// means success and each int is cast to BEDATATYPE. On failure it returns false, and dataTypes
    /// is still a non-null array holding default values.
    /// </summary>
    private bool GetBeDataTypes(uint clientConnectionId, int[] cookies, out BEDATATYPE[]? dataTypes)
    {
      var cookieCount = Convert.ToUInt32(cookies.Length);
      int[] beDataTypes = new int[cookieCount];
      dataTypes = new BEDATATYPE[cookieCount];
      if (OpcGetBeDataTypes(clientConnectionId, cookies, cookieCount, beDataTypes) == 0)
      {
        for (int i = 0; i < cookieCount; i++)
          dataTypes[i] = (BEDATATYPE)beDataTypes[i];
        return true;
      }
      else
      {
        return false;
      }
    }

    #region Implement IDisposable

    /// <summary>
    /// Runs DisposeAsync on a pool thread and blocks until it completes, so its continuations do
    /// not need the caller's synchronization context.
    /// </summary>
    void IDisposable.Dispose()
    {
      Task.Run(() => DisposeAsync()).GetAwaiter().GetResult();
    }

    #endregion

    #region Implement IStoppable

    void IStoppable.Stop()
    {
      Task.Run(() => StopAsync()).GetAwaiter().GetResult();
    }

    #endregion

    #region Implement IOpcUaDaClientService

    /// <summary>
    /// The explicit interface events add and remove handlers on the class's own events, which
    /// FireValueChange and FireServerInfo raise through their backing fields.
    /// </summary>
    event EventHandler<OpcUaDataChangeEventArgs>? IOpcUaDaClientService.ValueChange
    {
      add => ValueChange += value;
      remove => ValueChange -= value;
    }

    event EventHandler<ServerInfoArgs>? IOpcUaDaClientService.ServerInfo
    {
      add => ServerInfo += value;
      remove => ServerInfo -= value;
    }

    uint IOpcUaDaClientService.Init(string controllerName, string url, OpcUaConnectionSecurityOptions securityOptions)
    {
      return Init(controllerName, url, securityOptions);
    }

    #endregion
  }
}
