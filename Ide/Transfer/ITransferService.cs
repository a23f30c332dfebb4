using System;
using System.Threading;
using System.Threading.Tasks;
using Transfer.Communication;
using Transfer.Project;
using Transfer.Validation;
using Transfer.Validation.Transfer;

namespace Transfer
{
    /// <summary>
    /// Finds terminals and transfers a project to them, step by step.
    /// </summary>
    public interface ITransferService
    {
        Task<TerminalValidationResult> ValidateTerminalAsync(string panelIp, int awaitResponseTimeout,
            IProgress<TransferResult> progress, CancellationToken cancellationToken);

        Task<ITransferValidation> ValidateStorageTablesAsync(string panelIp, int awaitResponseTimeout,
            IProgress<TransferResult> progress, CancellationToken cancellationToken);

        Task<ProjectOutputFiles> GetTransferFilesAsync(string panelIp, bool projectGuidsMatch,
            bool isDatabaseModified, int awaitResponseTimeout, IProgress<TransferResult> progress,
            CancellationToken cancellationToken);

        Task<bool> CancelTransferAsync(string panelIp, int awaitResponseTimeout,
            IProgress<TransferResult> progress);

        Task<ITerminalInfo[]> RequestConnectedTerminalsAsync(Action<ITerminalInfo> relayTerminalInfo,
            CancellationToken cancellationToken, IProgress<TransferResult> progress, int awaitResponseTimeout);

        Task<ITerminalInfo[]> RequestConnectedTerminalsAsync(int awaitResponseTimeout,
            IProgress<TransferResult> progress, CancellationToken cancellationToken);

        Task<VerifyProjectVersionsResult> VerifyProjectVersionsMatchAsync(string panelIp,
            IProgress<TransferResult> progress, CancellationToken cancellationToken, int awaitResponseTimeout);

        Task SetTerminalIpSettings(string ipAddress, ITerminalInfo terminal, int awaitResponseTimeout,
            IProgress<TransferResult> progress);

        Task CopyToMemoryCardAsync(string panelIp, int awaitResponseTimeout, IProgress<TransferResult> progress);

        Task<ITransferModules> GetModulesService(string panelIp);

        Task<string> GetTransferLock(string ipAddress, int awaitResponseTimeout, IProgress<TransferResult> progress);

        Task<string> GetIpAddressAsync(string serialNumber);
    }
}
