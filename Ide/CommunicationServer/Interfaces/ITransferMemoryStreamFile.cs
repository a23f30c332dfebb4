using System.IO;

namespace CommunicationServer.Interfaces
{
    /// <summary>
    /// A file received from a terminal and held in memory (the object a backed-up file's
    /// MessageEventArgs carries).
    /// </summary>
    public interface ITransferMemoryStreamFile
    {
        /// <summary>
        /// The file's name, as the terminal knows it.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The file's bytes; Length bytes are the file.
        /// </summary>
        MemoryStream FileInMemory { get; }
    }
}
