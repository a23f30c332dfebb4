using System;
using System.Threading;
using System.Threading.Tasks;
using Transfer.Communication;

namespace Transfer
{
    /// <summary>
    /// Finds terminals on the network and points a bound one at a download server.
    /// </summary>
    public interface IDeviceService
    {
        Task<ITerminalInfo[]> RequestConnectedTerminalsAsync(Action<ITerminalInfo> relayTerminalInfo, CancellationToken cancellationToken, IProgress<TransferResult> progress, int awaitResponseTimeout);

        Task<ITerminalInfo[]> RequestConnectedTerminalsAsync(int awaitResponseTimeout, IProgress<TransferResult> progress, CancellationToken cancellationToken);

        Task<TransferResult> ConfigureDownloadServerAddress(string serverAddress);
    }
}
