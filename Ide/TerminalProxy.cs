using System;
using Transfer;
using Transfer.Communication;

/// <summary>
/// Pairs a file service and a command service for one terminal address.
/// </summary>
internal sealed class TerminalProxy : ITerminalProxy, IDisposable

{
  ITerminalCommandService _CommandService;
  ITerminalFileService _FileService;

  /// <summary> Instantiate a new device info with specified address, progress instance to forward progress to and timeout for when longer operations like configuring downloads. </summary>
  public TerminalProxy(string ip_address, IProgress<TransferResult> progress, int timeout)
  {
    FileService = new TerminalFileService(ip_address, progress);
    // Both services target the same address; only the command service receives the timeout.
    CommandService = new DeviceClient(ip_address, progress, timeout, "");
  }

  public ITerminalCommandService CommandService { get { return _CommandService; } private set { _CommandService = value; } }

  public ITerminalFileService FileService { get { return _FileService; } private set { _FileService = value; } }

  public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }

  /// <summary>
  /// Only the command service is disposed; the file service is left as is.
  /// </summary>
  void Dispose(bool disposing)
  {
    if (disposing)
    {
      this.CommandService.Dispose();
    }
  }

  /// <summary>
  /// Finalizer passes false, so managed services are not touched during finalization.
  /// </summary>
  ~TerminalProxy() { Dispose(false); }
}
