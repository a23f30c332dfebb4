using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Query;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Disposable, so the owner must dispose it; Delete and Update have Sync twins, and
    /// EnqueuedStorageOperations shows whether queued work has finished.
    /// </summary>
    public interface IAlarmServerStorage : IDisposable
    {
        /// <summary>
        /// Use EnqueuedStorageOperations to verify that all storage operations have been completed,
        /// i.e., the queue is empty.
        /// </summary>
        IEnqueuedStorageOperations EnqueuedStorageOperations { get; set; }

        /// <summary>
        /// Used for testing
        /// </summary>
        bool DelayedDelete { get; set; }

        /// <summary>
        /// Does the sepcified table exist?
        /// </summary>
        /// <param name="tableName">Name of the table to check for the existance of</param>
        /// <returns>True if the table exists, otherwise false</returns>
        bool TableExists(string tableName);

        /// <summary>
        /// Removes the specified table
        /// </summary>
        /// <param name="tableName">Name of table to remove</param>
        void RemoveTable(string tableName);


        /// <summary>
        /// Find out if the specified alarm event is already persisted in storage.
        /// </summary>
        /// <param name="alarmEvent">Alarm event to check</param>
        /// <returns>True if the alarm event is stored, otherwise false</returns>
        bool IsStored(IAlarmEvent alarmEvent);


        /// <summary>
        /// Delete all the specified alarm events.
        /// </summary>
        /// <param name="alarmGuids">List of alarm guids to delete.</param>
        void Delete(IEnumerable<Guid> alarmGuids);

        /// <summary>
        /// Synchronous version of Delete(IEnumerable<Guid> alarmGuids)
        /// </summary>
        /// <param name="alarmGuids">List of alarm guids to delete.</param>
        void DeleteSync(IEnumerable<Guid> alarmGuids);

        /// <summary>
        /// Delete the specified alarm event
        /// </summary>
        /// <param name="alarmEvent">Alarm event to delete</param>
        void Delete(IAlarmEvent alarmEvent);

        /// <summary>
        /// Delets a list of alarm events.
        /// </summary>
        /// <param name="alarmEvents">Alarm events to delete</param>
        void Delete(IList<IAlarmEvent> alarmEvents);

        /// <summary>
        /// Delete alarm events that match the specified query
        /// </summary>
        /// <param name="alarmEvent"></param>
        /// <param name="whereExpression"></param>
        void Delete(IAlarmEvent alarmEvent, WhereExpression whereExpression);


        /// <summary>
        /// Save an alarm event in history, i.e. in a UPC/SQL database or the like.
        /// </summary>
        /// <param name="alarmEvent">Alarm event to save</param>
        void Save(IAlarmEvent alarmEvent);

        /// <summary>
        /// Overload that passes an existing light event alongside the one being saved, so one
        /// stored record can be overwritten.
        /// </summary>
        void Save(IAlarmEvent alarmEvent, IAlarmEventLight alarmEventToOverwrite);

        /// <summary>
        /// Update a list of storable items.
        /// </summary>
        /// <param name="storableItems"></param>
        void Update(IList<IStorableItem> storableItems);

        /// <summary>
        /// Update a list of storable items synchronously.
        /// </summary>
        /// <param name="storableItems"></param>
        void UpdateSync(IList<IStorableItem> storableItems);

        /// <summary>
        /// CreateAlarmEventEntries returns a lazily typed sequence, so the caller decides when to
        /// enumerate it.
        /// </summary>
        IEnumerable<IAlarmEventEntry> CreateAlarmEventEntries();

        /// <summary>
        /// Converts alarm events to the storable items that Update and UpdateSync accept.
        /// </summary>
        IList<IStorableItem> StorableItems(IList<IAlarmEvent> alarmEvents);
    }
}
