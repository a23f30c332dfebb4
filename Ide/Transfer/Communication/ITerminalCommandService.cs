using System;
using System.Threading.Tasks;

namespace Transfer.Communication
{
    /// <summary>
    /// The command channel to one terminal: starts and stops its communication server and project,
    /// prepares it for a transfer and changes its settings.
    /// </summary>
    public interface ITerminalCommandService : IDisposable
    {
        string Ip { get; }

        Task<TransferResult> StartCommunicationServerOnTargetAsync();

        Task<TransferResult> StopCommunicationServerOnTargetAsync();

        Task<TransferResult> StartProjectOnTargetAsync(string projectExePath, bool isProjectNameSupported);

        Task<TransferResult> SetTargetInTransferStateAsync();

        Task<TransferResult> SetTargetTimeAndFontForTransferAsync();

        Task<TransferResult> SendIsUnicodeProjectNameSupported();

        Task<TransferResult> SendCopyProjectToMemoryCard(string projectPath, bool isProjectNameSupported);

        Task<TransferResult> SendIpSettingsAsync(ITerminalInfo terminal);

        Task<TransferResult> SendRebootTerminal(bool reboot);

        Task<TransferResult> CheckForActiveDevice(int millisecondsTimeout, int attempts);
    }
}
