/*
 * Defines a base storage exception that writes its message to a log4net logger at debug level
 * whenever one is constructed. It also defines two sealed subclasses for reader and locking
 * failures, which pass their arguments to the base and inherit that logging.
 */
using log4net;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Peldevio.ApplicationFramework.Storage.Common
{
    [SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable")]
    public class StorageException : Exception
    {
        /// <summary>
        /// A single logger named after StorageException is shared by all instances, including those
        /// of the subclasses.
        /// </summary>
        private static readonly ILog s_logger = log4net.LogManager.GetLogger(typeof(StorageException));

        public StorageException(string message)
            : base(message)
        {
            // Logging happens at construction, so creating an exception without throwing it still
            // logs, and an inner exception's details are not written.
            s_logger.Debug(message);
        }

        public StorageException(string message, Exception innerException)
            : base(message, innerException)
        {
            s_logger.Debug(message);
        }
    }

    public sealed class StorageReaderException : StorageException
    {
        public StorageReaderException(string message)
            : base(message)
        {
        }

        public StorageReaderException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public sealed class StorageLockingException : StorageException
    {
        public StorageLockingException(string message)
            : base(message)
        {
        }

        public StorageLockingException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
