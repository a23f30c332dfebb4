/*
 * Modes of a transfer operation, including pre- and post-transfer steps.
 */
namespace Peldevio.ApplicationFramework.Transfer.Interfaces
{
    public enum TransferMode
    {
        FileBackup,
        FileTransfer,
        Aborting,
        PreTransfer,
        PostTransfer,
        ExecuteCommand
    }
}
