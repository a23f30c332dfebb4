/*
 * Runs one transfer step against every panel at once. Each method resolves ITransferService from
 * ServiceLocator, and some also resolve TransferSettingsService. It creates one
 * CancellationTokenSource shared by all devices and calls the service for each device's IP
 * address, joined through Task.WhenAll. The caller's getUpdateProgressFunc builds the progress
 * reporter for each device and also receives the shared token source. Methods that return results
 * clone each TransferPanelState and set one property on the clone, so returned collections can
 * feed the next step. GetTransferFilesAsync reads TransferValidationResult, which
 * ValidateStorageTablesAsync sets on its clones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Transfer;
using Transfer.Communication;
using Transfer.Project;
using Transfer.Validation;
using TransferGUI.Services;

internal static class TransferTasks
{
    internal static async Task VerifyProjectVersionsAsync(ICollection<TransferPanelState> devicesInTransfer,
        Func<DeviceEntry, CancellationTokenSource, bool, IProgress<TransferResult>> getUpdateProgressFunc, Action<string, VerifyProjectVersionsResult> updateVerifyResult, int awaitResponseTimeOut)
    {
        // Null or empty input returns before any service lookup, so no progress reporters are
        // created.
        if (devicesInTransfer == null || devicesInTransfer.Count <= 0) return;
        var transferService = ServiceLocator.GetService<ITransferService>();
        if (transferService == null) return;
        // This one source is shared by every device in this call, so anything that cancels it
        // through the progress factory affects all devices at once. The factory's third argument
        // is true here and in CopyProjectToDevicesAsync, and false in the other methods.
        var cancellationTokenSource = new CancellationTokenSource();
        // All devices run concurrently. If any call throws, the await rethrows only after every
        // task has finished.
        await Task.WhenAll(devicesInTransfer.Select(async verifyDevice =>
        {
            var result = await transferService.VerifyProjectVersionsMatchAsync(verifyDevice.Device.TerminalInfo.IpAddress, getUpdateProgressFunc(verifyDevice.Device, cancellationTokenSource, true), 
                cancellationTokenSource.Token, awaitResponseTimeOut);
            // Results are reported per device, keyed by IP address, as each device finishes, so
            // the order can differ from the input order.
            updateVerifyResult(verifyDevice.Device.TerminalInfo.IpAddress, result);
        }));
    }

    internal static async Task<IEnumerable<TransferPanelState>> ValidateTerminalsAsync(ICollection<TransferPanelState> devicesInTransfer,
        Func<DeviceEntry, CancellationTokenSource, bool, IProgress<TransferResult>> getUpdateProgressFunc, int awaitResponseTimeOut)
    {
        // Returns null rather than an empty sequence, so callers must check for null before
        // enumerating.
        if (devicesInTransfer == null || devicesInTransfer.Count <= 0) return null;
        var transferService = ServiceLocator.GetService<ITransferService>();
        if (transferService == null) return null;
        var cancellationTokenSource = new CancellationTokenSource();
        // Task.WhenAll keeps the input order, so element i of the array belongs to the i-th
        // device.
        TransferPanelState[] validatedDevices = await Task.WhenAll(devicesInTransfer.Select(checkTerminalState));
        // The Where runs lazily over the finished array and drops any null entries.
        return validatedDevices.Where(device => device != null);

        async Task<TransferPanelState> checkTerminalState(TransferPanelState targetDevice)
        {
            // Working on a clone leaves the caller's TransferPanelState unchanged while the
            // results are written.
            TransferPanelState clone = targetDevice.Clone();
            Transfer.Validation.Transfer.TerminalValidationResult transferValidationResult = await transferService.ValidateTerminalAsync(targetDevice.Device.TerminalInfo.IpAddress,
                awaitResponseTimeOut, getUpdateProgressFunc(targetDevice.Device, cancellationTokenSource, false), cancellationTokenSource.Token);
            clone.TerminalValidationResult = transferValidationResult;
            return clone;
        }
    }

    internal static async Task<IEnumerable<TransferPanelState>> ValidateStorageTablesAsync(ICollection<TransferPanelState> devicesInTransfer,
        Func<DeviceEntry, CancellationTokenSource, bool, IProgress<TransferResult>> getUpdateProgressFunc, int awaitResponseTimeOut)
    {
        if (devicesInTransfer == null || devicesInTransfer.Count <= 0) return null;
        var transferService = ServiceLocator.GetService<ITransferService>();
        if (transferService == null) return null;
        var cancellationTokenSource = new CancellationTokenSource();
        // Unlike ValidateTerminalsAsync, the array is returned as it is, with no null filtering.
        return await Task.WhenAll(devicesInTransfer.Select(checkStorageTablesState));

        async Task<TransferPanelState> checkStorageTablesState(TransferPanelState targetDevice)
        {
            TransferPanelState clone = targetDevice.Clone();
            ITransferValidation transferValidationResult = await transferService.ValidateStorageTablesAsync(targetDevice.Device.TerminalInfo.IpAddress,
                awaitResponseTimeOut, getUpdateProgressFunc(targetDevice.Device, cancellationTokenSource, false), cancellationTokenSource.Token);
            clone.TransferValidationResult = transferValidationResult;
            return clone;
        }
    }

    internal static async Task<ICollection<TransferPanelState>> AcquireTransferLocksAsync(ICollection<TransferPanelState> devicesInTransfer,
        Func<DeviceEntry, CancellationTokenSource, bool, IProgress<TransferResult>> getUpdateProgressFunc, int awaitResponseTimeOut)
    {
        if (devicesInTransfer == null || devicesInTransfer.Count <= 0) return null;
        var transferService = ServiceLocator.GetService<ITransferService>();
        if (transferService == null) return null;
        var cancellationTokenSource = new CancellationTokenSource();
        // The TransferPanelState[] from WhenAll is returned directly as the ICollection.
        return await Task.WhenAll(devicesInTransfer.Select(acquireTransferLock));

        async Task<TransferPanelState> acquireTransferLock(TransferPanelState targetDevice)
        {
            TransferPanelState clone = targetDevice.Clone();
            // No cancellation token is passed to this call; only the progress reporter receives
            // the shared source.
            string lockResponse = await transferService.GetTransferLock(targetDevice.Device.TerminalInfo.IpAddress,
                awaitResponseTimeOut, getUpdateProgressFunc(targetDevice.Device, cancellationTokenSource, false));
            // Trimming '\n' and then '\r' turns "ok\r\n" into "ok\r" and then into "ok". "ok\n\r"
            // becomes "ok\n", because the first trim finds '\r' at the end and removes nothing.
            clone.CurrentLogText = lockResponse.TrimEnd('\n').TrimEnd('\r');
            return clone;
        }
    }

    internal static async Task<bool> CancelTransfersAsync(ICollection<TransferPanelState> devicesInTransfer, int awaitResponseTimeOut, 
        Func<DeviceEntry, CancellationTokenSource, bool, IProgress<TransferResult>> getUpdateProgressFunc)
    {
        if (devicesInTransfer == null || devicesInTransfer.Count <= 0) return false;
        var transferService = ServiceLocator.GetService<ITransferService>();
        TransferSettingsService transferSettingsService = ServiceLocator.GetService<TransferSettingsService>();
        // Returns false if either service cannot be resolved. Otherwise it returns true once every
        // cancel call has completed.
        if (transferService == null || transferSettingsService == null) return false;
        var cancellationTokenSource = new CancellationTokenSource();
        await Task.WhenAll(devicesInTransfer.Select(async device =>
        {
            await transferService.CancelTransferAsync(device.Device.TerminalInfo.IpAddress, awaitResponseTimeOut, getUpdateProgressFunc(device.Device, cancellationTokenSource, false));
        })).ConfigureAwait(true);
        return true;
    }

    internal static async Task<ICollection<TransferPanelState>> GetTransferFilesAsync(ICollection<TransferPanelState> devicesInTransfer, bool shouldDownloadSourceCode, string password,
        Func<DeviceEntry, CancellationTokenSource, bool, IProgress<TransferResult>> getUpdateProgressFunc, int awaitResponseTimeOut)
    {
        if (devicesInTransfer == null || devicesInTransfer.Count <= 0) return null;
        var transferService = ServiceLocator.GetService<ITransferService>();
        TransferSettingsService transferSettingsService = ServiceLocator.GetService<TransferSettingsService>();
        if (transferService == null || transferSettingsService == null) return null;
        // Either the persistent setting or the caller's flag triggers compressing the sources. The
        // compression runs once, before any device is contacted.
        if (transferSettingsService.AlwaysDownloadProjectSources || shouldDownloadSourceCode)
        {
            // A non-null configured password overrides the argument. If the setting is null and
            // the argument is "x", then "x" is used.
            password = transferSettingsService.DownloadProjectSourcesPassword ?? password;
            // This is awaited, so compression finishes before any device fetch starts.
            await transferSettingsService.CompressProjectSourcesFunc(transferSettingsService.OutputPath, password);
        }
        var cancellationTokenSource = new CancellationTokenSource();
        return (await Task.WhenAll(devicesInTransfer.Select(async (TransferPanelState targetDevice) =>
        {
            TransferPanelState clone = targetDevice.Clone();
            // TransferValidationResult must already be set on each input state, as
            // ValidateStorageTablesAsync does; its ProjectGuidsMatch and IsDatabaseModified values
            // steer what the service fetches.
            ProjectOutputFiles projectOutputFiles = await transferService.GetTransferFilesAsync(targetDevice.Device.TerminalInfo.IpAddress, targetDevice.TransferValidationResult.ProjectGuidsMatch,
                targetDevice.TransferValidationResult.IsDatabaseModified, awaitResponseTimeOut, getUpdateProgressFunc(targetDevice.Device, cancellationTokenSource, false), cancellationTokenSource.Token);
            clone.ProjectOutputFiles = projectOutputFiles;
            return clone;
        }))).ToList();
    }

    /// <summary>
    /// Each device's work runs only one branch: when shouldCopyProjectToMemoryCard is set, the
    /// project is copied to the panel's memory card, and otherwise the modules service is read and the transfer is
    /// cancelled. Neither filesToKeep nor updateDownloadResult is read in this method.
    /// </summary>
    internal static async Task CopyProjectToDevicesAsync(ICollection<TransferPanelState> devicesInTransfer, bool shouldCopyProjectToMemoryCard,
        Func<DeviceEntry, CancellationTokenSource, bool, IProgress<TransferResult>> getUpdateProgressFunc, Action<string, bool> updateDownloadResult, int awaitResponseTimeOut, List<string> filesToKeep = null)
    {
        if (devicesInTransfer == null || devicesInTransfer.Count <= 0) return;
        var transferService = ServiceLocator.GetService<ITransferService>();
        var transferSettingsService = ServiceLocator.GetService<TransferSettingsService>();
        if (transferService == null || transferSettingsService == null) return;
        var cancellationTokenSource = new CancellationTokenSource();
        await Task.WhenAll(devicesInTransfer.Select(async targetDevice =>
        {
            // The branch is chosen once per call, so every device in the batch takes the same
            // path.
            if (shouldCopyProjectToMemoryCard)
            {
                var transferResult = transferService.CopyToMemoryCardAsync(targetDevice.Device.TerminalInfo.IpAddress, awaitResponseTimeOut, getUpdateProgressFunc(targetDevice.Device, cancellationTokenSource, true));
            }
            else
            {
                // GetAwaiter().GetResult() waits synchronously for the modules service. The
                // null-conditional operator gives null when GetModulesService returns no task.
                ITransferModules transferModules = transferService.GetModulesService(targetDevice.Device.TerminalInfo.IpAddress)?.GetAwaiter().GetResult();
                await transferService.CancelTransferAsync(targetDevice.Device.TerminalInfo.IpAddress, awaitResponseTimeOut, getUpdateProgressFunc(targetDevice.Device, cancellationTokenSource, true));
            }
        }));
    }
}
