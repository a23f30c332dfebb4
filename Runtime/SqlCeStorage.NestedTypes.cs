/*
 * Declares, for one part of the local-database storage class, two private holder types for column
 * and index details, and the extension its backup files are given. Backups use the same .sdf
 * extension that the provider reports for the data file itself.
 */
using System.Data.SqlServerCe;
using System.Diagnostics.CodeAnalysis;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using log4net;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Legacy;
using Peldevio.ApplicationFramework.Storage.Providers.CommonDatabase;
using Peldevio.ApplicationFramework.Storage.Query;
using IStorageQuery = Peldevio.ApplicationFramework.Storage.Query.IStorageQuery;

/// <summary>
/// A storage based on a local database.
/// </summary>
internal sealed partial class SqlCeStorage : CommonDatabaseBase, ILocallyHostedStorage, IEnqueuedStorageOperations, IDatabaseManagerLegacy, IStorageScheme, IStorageQuery
{
    #region Nested Types
    private class ColumnReference
    {
        public string ColumnName { get; set; }
        public bool IsFlagged { get; set; }
    }

    /// <summary>
    /// Each definition ties one named index to a single column and its sort direction.
    /// </summary>
    private class IndexDefinition
    {
        public string IndexName { get; set; }
        public string ColumnName { get; set; }
        public IndexDirection Direction { get; set; }
    }
    #endregion

    #region Properties.

    /// <summary>
    /// Gets the file extension of the backup files created by the provider.
    /// </summary>
    string ILocallyHostedStorage.BackupFileExtension
    {
        get
        {
            return ".sdf";
        }
    }
    #endregion
}
