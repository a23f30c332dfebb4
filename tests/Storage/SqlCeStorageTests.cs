using System;
using System.Collections.Generic;
using System.IO;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Providers.SqlCeDatabase;
using Peldevio.ApplicationFramework.Storage.Settings;
using Xunit;

namespace Tests.Storage
{
    /// <summary>
    /// The "SQL CE Database" storage as the runtime gets it: the provider its tool registers with the storage service,
    /// looked up there by its display name. SQL Server Compact has no engine here (stubs/SqlServerCe), so every open fails.
    /// </summary>
    public sealed class SqlCeStorageTests : IDisposable
    {
        private readonly string rootDirectory = Path.Combine(Path.GetTempPath(), "Yard sqlce " + Guid.NewGuid().ToString("N"));

        public SqlCeStorageTests()
        {
            Directory.CreateDirectory(rootDirectory);
        }

        public void Dispose()
        {
            Directory.Delete(rootDirectory, true);
        }

        [Fact]
        public void ADatabaseTheEngineCannotOpenFailsVerificationAndOpeningReportsTheErrorBeforeItFails()
        {
            IStorageService storageService = new StorageServiceCF();
            storageService.RegisterStorageProvider(new SqlCeDatabaseProviderCF());
            IStorageProviderSettings settings = storageService.CreateProviderSettings("SQL CE Database", TargetPlatform.CompactFramework, TargetPlatformVersion.NotApplicable);
            ((ILocallyHostedStorageProviderSettings)settings).RootDirectory = rootDirectory;

            using (IStorage storage = storageService.CreateStorage("AuditTrailDatabase", settings))
            {
                File.WriteAllText(Path.Combine(rootDirectory, ((ILocallyHostedStorage)storage).FileName), "no database");
                var errors = new List<StorageErrorEventArgs>();
                storage.Error += (sender, e) => errors.Add(e);

                // The engine's failure is caught and logged: the database counts as not verified.
                Assert.Equal(VerificationResult.NotOk, storage.Verify());

                // Opening retries once after reporting each failure, then gives up with its own exception.
                var exception = Assert.Throws<Exception>(() => storage.Query.Count("AuditTrail"));
                Assert.Contains("OpeningOfConnectionToDbFailed", exception.Message);
                Assert.Equal(2, errors.Count);
                Assert.All(errors, e => Assert.Equal(StorageRequestAction.Retry, e.RequestAction));
                Assert.All(errors, e => Assert.Equal(StorageErrorType.Exception, e.ErrorType));
            }
        }
    }
}
