/*
 * Holds fixed names and sizes for the SQLite provider: the database file extension and its
 * companion-file suffixes, the assembly and interop file names, a default page size, and a journal
 * size cap that steps up on larger disks, which the common helper's AdditionalDatabaseFileMaxSize
 * returns unchanged.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Storage.Providers.SQLiteDatabase
{
    public static class SQLiteDatabaseConstantsCF
    {
        public const string DisplayName = "SQLite Database";

        public const string FileExtension = "db";
        /// <summary>
        /// Each companion suffix is built from FileExtension, so this one is "db-journal".
        /// </summary>
        public const string JournalFileExtension = FileExtension + "-journal";
        public const string WalFileExtension = FileExtension + "-wal";
        public const string ShmFileExtension = FileExtension + "-shm";
        public const string BakFileExtension = FileExtension + "-bak";

        public const string ReferencedAssembly = "System.Data.SQLite.dll";

        public const string InteropFile = "SQLite.Interop.dll";
        public const string InteropFileCF = "SQLite.Interop.099.dll";

        public const long DefaultSQLitePageSize = 4096;

        private const long Megabyte = 1048576;
        /// <summary>
        /// Disks at or below 256 MiB (268435456 bytes) get the small journal cap.
        /// </summary>
        private const long BigJournalSizeDiskLimit = 256*Megabyte;
        private const long BigJournalSize = 32*Megabyte;
        private const long SmallJournalSize = 4*Megabyte;

        private static readonly string[] m_AdditionalDatabaseFileExtensions =
        {
            JournalFileExtension,
            WalFileExtension,
            ShmFileExtension,
            BakFileExtension,
        };

        private static readonly string[] m_AdditionalBinaryFiles =
        {
            InteropFileCF,
            InteropFile
        };

        public static IEnumerable<string> AdditionalDatabaseFileExtensions
        {
            get { return m_AdditionalDatabaseFileExtensions; }
        }

        public static IEnumerable<string> AdditionalBinaryFiles
        {
            get { return m_AdditionalBinaryFiles; }
        }

        /// <summary>
        /// The limit is inclusive: 268435456 bytes gives 4 MiB, and one byte more gives 32 MiB.
        /// </summary>
        public static long JournalSizeLimitForTarget(long diskSpace)
        {
            if (diskSpace <= BigJournalSizeDiskLimit)
            {
                return SmallJournalSize;
            }
            return BigJournalSize;
        }
    }
}
