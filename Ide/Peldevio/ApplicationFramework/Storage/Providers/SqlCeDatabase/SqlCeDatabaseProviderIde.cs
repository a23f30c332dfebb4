/*
 * Exports the inherited SqlCeDatabaseProviderCF behavior, unchanged, to MEF as an IStorageProvider
 * part.
 */
using System.ComponentModel.Composition;

using Peldevio.ApplicationFramework.Storage.Common;

namespace Peldevio.ApplicationFramework.Storage.Providers.SqlCeDatabase
{
    [Export(typeof(IStorageProvider))]
    public sealed class SqlCeDatabaseProviderIde : SqlCeDatabaseProviderCF
    {
    }
}
