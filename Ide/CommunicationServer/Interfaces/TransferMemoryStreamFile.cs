using System.IO;

namespace CommunicationServer.Interfaces
{
    /// <summary>
    /// A file a terminal sent, held in memory.
    /// </summary>
    public class TransferMemoryStreamFile : ITransferMemoryStreamFile
    {
        public TransferMemoryStreamFile(string name, MemoryStream fileInMemory)
        {
            Name = name;
            FileInMemory = fileInMemory;
        }

        public string Name { get; }

        public MemoryStream FileInMemory { get; }
    }
}
