/*
 * Selects transfer targets and reports transfer progress by sending actions through the Dispatch
 * delegate given at construction. TrySelectTerminal matches a typed address against the known
 * devices and checks the target match. It then clears state before publishing the new selection.
 * CreateProgress turns each progress report into a verification action for one device.
 * IsFirstDeviceAvailable probes a panel over the network, reading the current selection from the
 * shared store when no address is given.
 */
using System.Net;
using System.Threading;
using Transfer;
using Transfer.Communication;
using TransferGUI.Resources;
using System.Collections.Generic;
using System.Linq;
using System;
using ReduiX;
using System.Windows;
using TransferGUI.Utilities.Enums;

class TerminalSelector
{
    private readonly Dispatch Dispatch;

    public TerminalSelector(Dispatch dispatch, Func<string, bool> openProjectFromSources = null)
    {
        Dispatch = dispatch;
        OpenProjectFromSources = openProjectFromSources;
    }

    /// <summary>
    /// With a non-empty address the selection becomes that one device; with a null or empty address
    /// the caller's list is published as is. A parse failure or a target mismatch shows a message
    /// box and returns false without dispatching anything.
    /// </summary>
    public bool TrySelectTerminal(string ipAddress, IEnumerable<DeviceEntry> allDevices, List<DeviceEntry> splistSelectedDevices)
    {
        if (!string.IsNullOrEmpty(ipAddress))
        {
            if (IPAddress.TryParse(ipAddress, out _))
            {
                var device = GetDevice(ipAddress, allDevices);

                if (!device.TargetMatch.Equals(TargetComparisonResult.Match))
                {
                    MessageBox.Show(device.TargetMatch.GetDisplayText());
                    return false;
                }

                splistSelectedDevices = new List<DeviceEntry>() { device };
            }
            else
            {
                MessageBox.Show(TransferTexts.InvalidIpAddress_Message);
                return false;
            }
        }

        Dispatch(new ClearAllAction());

        Dispatch(new SelectedDevicesChangedAction() { SelectedDevices = splistSelectedDevices });

        return true;
    }

    private static DeviceEntry GetDevice(string ipAddress, IEnumerable<DeviceEntry> allDevices)
    {
        // Addresses are compared as exact strings. An unknown address yields a new entry with an
        // empty MAC address, which is not added to allDevices.
        DeviceEntry device = allDevices.FirstOrDefault(d => d.TerminalInfo.IpAddress.Equals(ipAddress));
        if (device is null)
        {
            device = new DeviceEntry(new TerminalInfo() { IpAddress = ipAddress, MacAddress = string.Empty });
        }

        return device;
    }

    /// <summary>
    /// Progress&lt;T&gt; posts each report to the synchronization context captured when
    /// CreateProgress runs, so calling it on the UI thread makes every dispatch run there.
    /// </summary>
    public IProgress<TransferResult> CreateProgress(DeviceEntry target, CancellationTokenSource cancellationTokenSource, bool isVerifying = false) =>
        new Progress<TransferResult>((innerTransferResult) =>
        {
            Dispatch(new VerificationStartedAction()
            {
                IpAddress = target.TerminalInfo.IpAddress,
                Result = innerTransferResult,
                CancellationTokenSource = cancellationTokenSource,
                IsVerifying = isVerifying
            });
        });

    public Func<string, bool> OpenProjectFromSources { get; }

    /// <summary>
    /// Whether the panel answers on its transfer port: the typed address where one is given, else
    /// the address of the first selected device. No address answers false.
    /// </summary>
    public async System.Threading.Tasks.Task<bool> IsFirstDeviceAvailable(string ipAddress)
    {
        // Only null falls back to the selection; an empty string skips the fallback and returns
        // false below.
        var address = ipAddress ?? ServiceLocator.GetService<TransferStore>().GetState<DeviceFilterState>()
            .SelectedDevices?.FirstOrDefault()?.TerminalInfo.IpAddress;
        if (string.IsNullOrEmpty(address))
            return false;

        var timeout = Transfer.Utilities.TimeoutHelper.AwaitResponseTimeout5SecondsInMs;
        using (var client = new DeviceClient(address, new Progress<TransferResult>(), timeout, string.Empty))
        {
            var result = await client.CheckForActiveDevice(timeout, 1).ConfigureAwait(false);
            // Only the Verbose status counts as the panel answering; any other status returns
            // false.
            return result.Status == TransferStatus.Verbose;
        }
    }
}
