/*
 * Creates data adapters for a named database through a storage cache service. The parameterless
 * constructor gets that service from the service container, and the other constructor accepts it
 * directly. The service's Value is read only when an adapter is requested. The two constants are
 * database aliases callers can pass as the name.
 */
using System.Data;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Storage.Legacy;

namespace Peldevio.ApplicationFramework.Tools.Reporting.Generating
{
    public class ReportingDatabaseSupport
    {
        public const string DEFAULTDATABASEALIAS = "General";
        public const string AUDITTRAILDATABASEALIAS = "AuditTrail";

        private readonly ILazy<IStorageCacheService> storageCacheService;

        public ReportingDatabaseSupport() 
            : this(ServiceContainerCF.GetServiceLazy<IStorageCacheService>())
        {
        }

        public ReportingDatabaseSupport(ILazy<IStorageCacheService> storageCacheService)
        {
            this.storageCacheService = storageCacheService;
        }

        public IDbDataAdapter CreateDataAdapter(string databaseName)
        {
            IDatabaseManagerLegacy databaseManagerLegacy = storageCacheService.Value.GetDatabaseManagerLegacy(databaseName);
            // Returns null when no legacy database manager exists for the given name.
            return databaseManagerLegacy?.CreateDataAdapter();
        }
    }
}
