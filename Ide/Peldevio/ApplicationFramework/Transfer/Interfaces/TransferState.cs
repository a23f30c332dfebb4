/*
 * States a project transfer can report, covering connection, sending, project start, rebooting and
 * completion.
 */
namespace Peldevio.ApplicationFramework.Transfer.Interfaces
{
    public enum TransferState
    {
        ProjectClosing,
        Connecting,
        Connected,
        Sending,
        ProjectStarting,
        Disconnected,
        Rebooting,
        CheckingUnicodeSupport,
        PrePostTransfer,
        Idle,
        Finished
    }
}
