/*
 * Runs terminal discovery through a short-lived client and sends settings to one device through a
 * client created by BindToDevice. The constructor only stores progress, timeout and target flag.
 * BindToDevice must run before ConfigureDownloadServerAddress, and it returns this same instance
 * so calls can chain.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Transfer.Communication;

namespace Transfer
{
  public class DeviceService : IDeviceService
  {
    /// <summary>
    /// Passed to every discovery request; the constructor defaults it to true.
    /// </summary>
    private readonly bool isTargetWindowsCE;
    private readonly IProgress<TransferResult> progress;

    /// <summary>
    /// Used only for the client BindToDevice creates; discovery takes awaitResponseTimeout instead.
    /// </summary>
    private readonly int timeout;
    /// <summary>
    /// Null until BindToDevice runs; each later call replaces it with a client for the new address.
    /// </summary>
    private DeviceClient deviceInfo;

    public DeviceService(IProgress<TransferResult> progress, int timeout = 5000, bool isTargetWindowsCE = true)
    {
      this.isTargetWindowsCE = isTargetWindowsCE;
      this.progress = progress;
      this.timeout = timeout;
    }

    public DeviceService BindToDevice(string deviceIpAddress)
    {
      deviceInfo = new DeviceClient(deviceIpAddress, this.progress, this.timeout, "");
      return this;
    }

    public async Task<ITerminalInfo[]> RequestConnectedTerminalsAsync(Action<ITerminalInfo> relayTerminalInfo, CancellationToken cancellationToken, IProgress<TransferResult> progress, int awaitResponseTimeout)
    {
      var responses = new List<ITerminalInfo>();
      // A null callback becomes a no-op, so the relay lambda below can call it without a check.
      relayTerminalInfo = relayTerminalInfo ?? (t => { });

      // Discovery uses a short-lived client at the discovery address (the "TransferDiscoveryAddress"
      // setting, this machine where none is set) with the caller's progress and timeout, not the
      // bound device or constructor settings.
      using (var temporal_device_service = new DeviceClient(ConfigurationManager.AppSettings["TransferDiscoveryAddress"] ?? IPAddress.Loopback.ToString(), progress, awaitResponseTimeout, ""))
        await temporal_device_service.RequestConnectedTerminalsAsync(t => { relayTerminalInfo(t); responses.Add(t); }, cancellationToken, this.isTargetWindowsCE);

      // Holds terminals in the order they were relayed; the array is empty if none answered.
      return responses.ToArray();
    }

    public async Task<ITerminalInfo[]> RequestConnectedTerminalsAsync(int awaitResponseTimeout, IProgress<TransferResult> progress, CancellationToken cancellationToken)
    {
      // Passes a null callback, so terminals are only collected into the returned array.
      return await this.RequestConnectedTerminalsAsync(null, cancellationToken, progress, awaitResponseTimeout);
    }

    public async Task<TransferResult> ConfigureDownloadServerAddress(string serverAddress)
    {
      // Only deviceInfo targets a chosen device, so configuring requires a prior BindToDevice.
      if (this.deviceInfo == null)
      {
        throw new InvalidOperationException("Download server address can only be configured for a device that has already been bound to.");
      }
      return await this.deviceInfo.SendDownloadServerAddress(serverAddress);
    }
  }
}
