using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Legacy;
using Peldevio.ApplicationFramework.Storage.Providers.SQLiteDatabase;
using Peldevio.ApplicationFramework.Storage.Query;
using Peldevio.ApplicationFramework.Storage.Settings;
using Peldevio.ApplicationFramework.Tools.Storage.SystemTable;
using Xunit;

namespace Tests.Storage
{
    /// <summary>
    /// The "SQLite Database" storage as the runtime gets it: the provider registered with the storage
    /// service and looked up there by its display name.
    /// </summary>
    public sealed class SQLiteStorageTests : IDisposable
    {
        private const string ProviderName = "SQLite Database";

        private readonly string rootDirectory = Path.Combine(Path.GetTempPath(), "Yard storage " + Guid.NewGuid().ToString("N"));

        public SQLiteStorageTests()
        {
            Directory.CreateDirectory(rootDirectory);
        }

        public void Dispose()
        {
            Directory.Delete(rootDirectory, true);
        }

        /// <summary>
        /// A row of the audit trail: what happened, who did it and when.
        /// </summary>
        private sealed class AuditEntry : IStorableItem
        {
            [StoragePersist(true, true)]
            public long Id { get; set; }

            [StoragePersist]
            public string Message { get; set; }

            [StoragePersist]
            public string User { get; set; }

            [StoragePersist]
            public DateTime TimeStamp { get; set; }

            public string TableName
            {
                get { return "AuditTrail"; }
            }

            public object PrimaryKey
            {
                get { return Id; }
            }
        }

        private IStorage CreateStorage(string name)
        {
            IStorageService storageService = new StorageServiceCF();
            storageService.RegisterStorageProvider(new SQLiteDatabaseProvider());

            IStorageProviderSettings settings = storageService.CreateProviderSettings(ProviderName, TargetPlatform.Windows, TargetPlatformVersion.NotApplicable);
            ((ILocallyHostedStorageProviderSettings)settings).RootDirectory = rootDirectory;

            return storageService.CreateStorage(name, settings);
        }

        private static List<AuditEntry> ReadEntries(IStorage storage, WhereExpression where = null)
        {
            return storage.Query.Select(reader =>
            {
                var entries = new List<AuditEntry>();
                while (reader.Read())
                {
                    entries.Add(new AuditEntry
                    {
                        Id = Convert.ToInt64(reader["Id"]),
                        Message = (string)reader["Message"],
                        User = (string)reader["User"],
                        TimeStamp = Convert.ToDateTime(reader["TimeStamp"]),
                    });
                }
                return entries;
            }, "AuditTrail", where, sortColumns: new[] { new SortColumn("Id", ListSortDirection.Ascending) });
        }

        [Fact]
        public void AuditEntriesWrittenThroughTheStorageServiceAreReadBackFromTheDatabaseFile()
        {
            var loggedAt = new DateTime(2026, 3, 1, 8, 30, 0);

            using (IStorage storage = CreateStorage("AuditTrailDatabase"))
            {
                storage.Scheme.EnsureTable(new AuditEntry());
                storage.Query.Insert(
                    new AuditEntry { Message = "Login", User = "Operator", TimeStamp = loggedAt },
                    new AuditEntry { Message = "Setpoint changed", User = "Operator", TimeStamp = loggedAt.AddMinutes(1) },
                    new AuditEntry { Message = "Logout", User = "Admin", TimeStamp = loggedAt.AddMinutes(2) });
            }

            Assert.True(File.Exists(Path.Combine(rootDirectory, "AuditTrailDatabase.db")));

            using (IStorage storage = CreateStorage("AuditTrailDatabase"))
            {
                List<AuditEntry> entries = ReadEntries(storage);

                Assert.Equal(new[] { "Login", "Setpoint changed", "Logout" }, entries.ConvertAll(e => e.Message));
                Assert.Equal(new long[] { 1, 2, 3 }, entries.ConvertAll(e => e.Id));
                Assert.Equal(loggedAt.AddMinutes(1), entries[1].TimeStamp);
                Assert.Equal(3, storage.Query.Count("AuditTrail"));

                List<AuditEntry> later = ReadEntries(storage, WhereExpression.Where("Id").IsGreaterThanOrEqualTo(2L).And("User").IsEqualTo("Operator"));
                Assert.Equal(new[] { "Setpoint changed" }, later.ConvertAll(e => e.Message));
            }
        }

        [Fact]
        public void ALegacyClearTableOnAStorageJustCreatedEmptiesTheTable()
        {
            using (IStorage storage = CreateStorage("AuditTrailDatabase"))
            {
                storage.Scheme.EnsureTable(new AuditEntry());
                storage.Query.Insert(new AuditEntry { Message = "Login", User = "Operator", TimeStamp = new DateTime(2026, 3, 1) });
            }

            using (IStorage storage = CreateStorage("AuditTrailDatabase"))
            {
                ((IDatabaseManagerLegacy)storage).ClearTable("AuditTrail");

                Assert.Equal(0, storage.Query.Count("AuditTrail"));
            }
        }

        [Fact]
        public void ATableVersionReadBackFromTheDatabaseHasNoColumnTypes()
        {
            using (IStorage storage = CreateStorage("Schema"))
            {
                storage.Scheme.EnsureTable(new StorageTableVersion());
                storage.Query.Insert(new StorageTableVersion("Speeds", Guid.NewGuid(), 2, 0));

                // As the storage client reads the versions a database holds.
                IStorageTableVersion version = storage.Query.Select<IEnumerable<StorageTableVersion>>(StorageTableVersion.Create, StorageTableVersion.TableVersionTableName).Single();

                Assert.Equal(2, version.SchemaVersion);
                Assert.Null(version.StorageColumnTypes);
            }
        }

        [Fact]
        public void AFileThatIsNoDatabaseFailsVerificationAndReadingItFailsWithAStorageReaderException()
        {
            File.WriteAllText(Path.Combine(rootDirectory, "Broken.db"), "this file holds no SQLite database, only text that is long enough to be read as a header");

            using (IStorage storage = CreateStorage("Broken"))
            {
                Assert.Equal(VerificationResult.NotOk, storage.Verify());

                // A failing scalar query is logged and counts nothing; a failing read is thrown as the storage's own exception.
                Assert.Equal(0, storage.Query.Count("AuditTrail"));
                var exception = Assert.Throws<StorageReaderException>(() => ReadEntries(storage));
                Assert.Equal(SQLiteErrorCode.NotADb, ((SQLiteException)exception.InnerException).ResultCode);
            }
        }
    }
}
