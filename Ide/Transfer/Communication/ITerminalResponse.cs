using System.IO;

namespace Transfer.Communication
{
    /// <summary>
    /// A terminal's answer to a command: its messages, and a file it sent back in memory.
    /// </summary>
    public interface ITerminalResponse
    {
        MemoryStream FileInMemory { get; }

        MessageType ResponseMessageType { get; }

        string Error { get; }
    }
}
