/*
 * Holds a single alarm storage for the server, shared through a static property by every caller in
 * the process.
 */
namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorServer
{
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Tools.AlarmDistributorCommon;

    public static class AlarmDistributorServerStorage
    {
        public const string TransferAlarmTableName = "TransferAlarmServer";
        private static IAlarmDistributorStorage m_storage;

        public static IAlarmDistributorStorage Storage
        {
            // Created on the first read with the server's table name and 10000, then reused by
            // every later read.
            get { return m_storage ?? (m_storage = new AlarmDistributorStorage(TransferAlarmTableName, 10000)); }
        }
    }
}
