/*
 * Activity a transfer client reports, from idle through command execution.
 */
namespace Peldevio.ApplicationFramework.Transfer.Interfaces
{
    public enum ClientStatus
    {
        Idle,
        ProjectTransfer,
        FileBackup,
        Rebooting,
        ExecutingCommand
    }
}
