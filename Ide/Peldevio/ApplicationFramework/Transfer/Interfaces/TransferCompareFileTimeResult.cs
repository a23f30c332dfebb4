/*
 * Result of comparing file times with the terminal's copy of a file.
 */
namespace Peldevio.ApplicationFramework.Transfer.Interfaces
{
    public enum TransferCompareFileTimeResult
    {
        Unknown,
        Same,
        TerminalFileNewer,
        TerminalFileOlder,
        TerminalFileNotFound,
        TerminalEmpty
    }
}
