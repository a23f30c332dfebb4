using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Transfer.Communication
{
    /// <summary>
    /// The file channel to one terminal: terminal info, files sent, fetched and deleted.
    /// </summary>
    public interface ITerminalFileService
    {
        string Name { get; }

        Task<bool> VerifyConnectionAsync();

        Task DeleteFilesAsync(IEnumerable<string> filesToDelete, IEnumerable<string> cabPathsToUninstall, ITerminalInfoSubset targetTerminalInfoSubset,
            string terminalSettings, IEnumerable<string> fontLinks, int millisecondsTimeout);

        Task<ITerminalResponse> GetFileAsync(string sourcePath, int millisecondsTimeout, string projectPath = null);

        Task<ITerminalInfoSubset> GetTerminalInfoAsync(int millisecondsTimeout);

        Task TransferFilesAsync(IEnumerable<string> filesToSend, ITerminalInfoSubset targetTerminalInfoSubset, int millisecondsTimeout,
            CancellationToken cancellationToken, int progressStart, int progressEnd);
    }
}
