/*
 * Contract for a remoting client: reconnection and keep-alive settings, a string-keyed indexer,
 * events for received data and status, and connect, send and disconnect operations.
 */
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace Peldevio.ApplicationFramework.Tools.Alarm.Remoting
{
  public interface IPeldevioSyncClient
  {
    int KeepConnectionAliveTime { get; set; }
    int TimeBetweenReconnectAttempsMs { get; set; }
    int MaxReconnectionAttemps { get; set; }
    bool AutoReconnect { get; set; }

    object this[string key] { get; set; }

    event DotNetRemoting.ObjDelegate DataReceivedHandler;
    event DotNetRemoting.StatDelegate StatusHandler;

    void RegisterLicenseCode(string p);
    void Connect();
    void Send(object co);
    void Disconnect();
    void Dispose();
  }
}
