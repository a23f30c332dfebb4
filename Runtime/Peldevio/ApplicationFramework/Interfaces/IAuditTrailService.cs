/*
 * Audit trail service that logs actions, messages and data item changes, returns the logged items,
 * exports its database and notifies property changes; through IDatabaseBackupService it also
 * covers database backup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces.Storage;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IAuditTrailService : IDatabaseBackupService, INotifyPropertyChanged
    {
        IAuditTrail AuditTrail { get; set; }
        /// <summary>
        /// The LogAction overloads drop trailing arguments in turn: first the instance name, then
        /// the description.
        /// </summary>
        void LogAction(string objectName, string eventName, string action, string actionObjectName, string actionInstanceName, string description);
        void LogAction(string objectName, string eventName, string action, string actionObjectName, string description);
        void LogAction(string objectName, string eventName, string action, string actionObjectName);
        void LogMessage(string message);
        void LogMessage(string message, string description);
        void LogMessage(string message, string description, string userName);
        /// <summary>
        /// Data item changes carry the value before and after the change as VariantValue.
        /// </summary>
        void LogDataItemChanged(string dataItemName, VariantValue valueBefore, VariantValue valueAfter);
        void LogDataItemChanged(string dataItemName, string description, VariantValue valueBefore, VariantValue valueAfter);
        IList<IAuditStorableItem> GetLogItems();
        bool LoggingEnabled { get; set; }
        void ExportAuditTrailDatabase();
        bool? SortOnOldestTimeStampFirst { get; set; }
        bool IsLogActionEnabled(string action);

        /// <summary>
        /// This export overload takes a factory from a bool to a disposable class T.
        /// </summary>
        void ExportAuditTrailDatabase<T>(Func<bool, T> factory) where T : class, IDisposable;
    }
}
