using Peldevio.ApplicationFramework.Common.Database;
using Peldevio.ApplicationFramework.Controls.NonVolatile;
using Peldevio.ApplicationFramework.Tools.AlarmDistributorServer;
using Peldevio.ApplicationFramework.Tools.DataLogger;
using Peldevio.ApplicationFramework.Tools.Storage.SystemTable;

namespace Peldevio.ApplicationFramework.Tools.Storage
{
    /// <summary>
    /// The runtime's own storage tables, under the names the runtime stores them.
    /// </summary>
    internal static class SpecialTableNames
    {
        internal const string StorageProjectSettings = SystemTable.StorageProjectSettings.TableName;
        internal const string StorageTableVersion = SystemTable.StorageTableVersion.TableVersionTableName;
        internal const string AuditTrail = SystemTableNames.AuditTableName;
        internal const string NonVolatileMemory = NonVolatileStorableItem.StorageTableName;
        internal const string AlarmEvents = Alarm.AlarmServer.StorageTableName;
        internal const string TransferAlarmAdditionalInformation = AlarmDistributorServerStorage.TransferAlarmTableName;
        internal const string LogEntry = DataLoggerStorage.PowerOffTableName;
    }
}
