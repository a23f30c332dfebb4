using System;
using System.IO;

namespace Peldevio.Compression.Entities
{
    /// <summary>How an inserted entry is stored.</summary>
    public enum CompressionMethod
    {
        Deflate,
        Store,
        Stub,
    }

    /// <summary>One change to an archive's entry of the given name.</summary>
    public abstract class ZipOperation
    {
        protected ZipOperation(string entryName)
        {
            EntryName = entryName;
        }

        public string EntryName { get; }
    }

    /// <summary>
    /// Adds the entry, or replaces the entry of that name; its content is read from the stream
    /// the factory opens when the archive is written.
    /// </summary>
    public sealed class InsertZipEntry : ZipOperation
    {
        public InsertZipEntry(Func<Stream> streamFactory, string entryName)
            : base(entryName)
        {
            StreamFactory = streamFactory;
        }

        public Func<Stream> StreamFactory { get; }

        public string Comment { get; set; }

        public CompressionMethod CompressionMethod { get; set; }

        /// <summary>The entry's date; unset, the archive dates it when it is written.</summary>
        public DateTime? LastModified { get; set; }
    }

    /// <summary>Removes the entry of the given name, if the archive has it.</summary>
    public sealed class DeleteZipEntry : ZipOperation
    {
        public DeleteZipEntry(string entryName)
            : base(entryName)
        {
        }
    }
}
