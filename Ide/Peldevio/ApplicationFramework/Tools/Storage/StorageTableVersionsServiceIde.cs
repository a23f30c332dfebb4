/*
 * Builds the list of storage tables the project uses, each with a name, an optional identifier,
 * version numbers and column types, and can write that list as XML. The list starts with six fixed
 * system tables. A log-entry table is added only when data loggers exist, then one entry per data
 * logger and one per recipe, all tagged with the current project's identifier. Serialization
 * writes the XML to a temporary path supplied by a write-on-diff handler for the target file. The
 * two explicit interface methods only forward to the private implementations.
 */
namespace Peldevio.ApplicationFramework.Tools.Storage;

using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Tools.Build;
using Peldevio.ApplicationFramework.Tools.Build.OutputGeneration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Tools.Alarm;
using Peldevio.ApplicationFramework.Tools.Storage.SystemTable;
using Peldevio.ApplicationFramework.Controls.AuditTrail;
using Peldevio.ApplicationFramework.Controls.NonVolatile;
using Peldevio.ApplicationFramework.Tools.DataLogger;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Storage.Common;

/// <summary>
///     This service implementation handles the tasks associated with serializing the
///     storage table versions of the project.
/// </summary>
internal sealed class StorageTableVersionsServiceIde : StorageTableVersionsServiceCF, IStorageTableVersionsServiceIde
{
    /// <summary>
    /// Obtained lazily through GetServiceLazy; its Value is read only at the end of
    /// GetStorageTableVersionsInternal, when the project identifier is needed.
    /// </summary>
    private readonly ILazy<IProjectManager> projectManager;

    public StorageTableVersionsServiceIde()
    {
        this.projectManager = ServiceContainerCF.GetServiceLazy<IProjectManager>();
    }

    /// <summary>
    ///     Returns the storage table versions of the system tables, data loggers and recipes.
    /// </summary>
    /// <returns>The list of IStorageTableVersions.</returns>
    private IStorageTableVersions GetStorageTableVersionsInternal()
    {
        IEnumerable<IStorageColumnType> storageProjectSettingsStorageColumnInfo;
        IEnumerable<IStorageColumnType> storageTableVersionStorageColumnInfo;
        IEnumerable<IStorageColumnType> nonVolatileStorableItemStorageColumnInfo;
        IEnumerable<IStorageColumnType> transferAlarmStorableItemStorageColumnInfo;
        IEnumerable<IStorageColumnType> auditTrailStorableItemStorageColumnInfo;
        // The alarm-event column types are computed before the list, unlike the other fixed
        // tables, whose column types are obtained inline.
        var alarmEventStorageColumnInfo = PersistentPropertyInfoHelper.GetStorageColumnTypes(
            typeof(AlarmEventBase));
        
        // Each fixed system table gets a null identifier and zeros for all three version numbers.
        // Its column types come from the helper applied to the type stored in that table.
        var storageTableVersions = new List<IStorageTableVersion>()
        {
            new StorageTableVersion(
                SpecialTableNames.StorageProjectSettings, 
                null, 
                0, 
                0, 
                0, 
                storageProjectSettingsStorageColumnInfo = PersistentPropertyInfoHelper.GetStorageColumnTypes(
                    typeof(StorageProjectSettings))),
            new StorageTableVersion(
                SpecialTableNames.StorageTableVersion, 
                null, 
                0, 
                0, 
                0, 
                storageTableVersionStorageColumnInfo = PersistentPropertyInfoHelper.GetStorageColumnTypes(
                    typeof(StorageTableVersion))),
            new StorageTableVersion(
                SpecialTableNames.AuditTrail, 
                null, 
                0, 
                0, 
                0, 
                auditTrailStorableItemStorageColumnInfo = PersistentPropertyInfoHelper.GetStorageColumnTypes(
                    typeof(AuditStorableItem))),
            new StorageTableVersion(
                SpecialTableNames.NonVolatileMemory, 
                null, 
                0, 
                0, 
                0, 
                nonVolatileStorableItemStorageColumnInfo = PersistentPropertyInfoHelper.GetStorageColumnTypes(
                    typeof(NonVolatileStorableItem))),
            new StorageTableVersion(
                SpecialTableNames.AlarmEvents, 
                null, 
                0, 
                0, 
                0, 
                alarmEventStorageColumnInfo), 
            new StorageTableVersion(
                SpecialTableNames.TransferAlarmAdditionalInformation, 
                null, 
                0, 
                0, 
                0, 
                transferAlarmStorableItemStorageColumnInfo = PersistentPropertyInfoHelper.GetStorageColumnTypes(
                    typeof(TransferAlarmStorableItem)))
        };

        var globalReferenceService = ServiceContainerCF.GetService<IGlobalReferenceService>();
        // The returned sequence is enumerated twice, once by Any and again by Select below.
        var dataLoggers = globalReferenceService.GetObjects<IDataLogger>(false);
        // The shared LogEntry table is added only when at least one data logger exists. With none,
        // the list holds just the six fixed tables plus any recipes.
        if (dataLoggers.Any())
        {
            var logEntryStorageColumnInfo = PersistentPropertyInfoHelper.GetStorageColumnTypes(typeof(LogEntry));

            storageTableVersions.Add(
                new StorageTableVersion(
                    SpecialTableNames.LogEntry, 
                    null, 
                    0, 
                    0, 
                    0, 
                    logEntryStorageColumnInfo));
        }

        // Data-logger tables pass their own schema version, with zero for the data version and the
        // last version number.
        storageTableVersions.AddRange(dataLoggers.Select(
            @a => new StorageTableVersion(a.Name, a.Guid, a.SchemaVersion, 0, 0, a.StorageColumnTypes)));

        // Add Recipe storage tables and version information.
        var recipes = globalReferenceService.GetObjects<IRecipe>(false); 
        // Recipes differ from data loggers in also passing their DataVersion as the fourth
        // argument.
        storageTableVersions.AddRange(recipes.Select(a => new StorageTableVersion(a.Name, a.Guid, a.SchemaVersion, a.DataVersion, 0, a.StorageColumnTypes)));
        
        // For example, two data loggers and three recipes give 6 fixed + 1 LogEntry + 2 + 3 = 12
        // entries.
        return new StorageTableVersions(this.projectManager.Value.Project.Guid, storageTableVersions);
    }

    /// <summary>
    ///     Serializes the object to an xml file.
    /// </summary>
    /// <param name="resourcesDir">The resources directory.</param>
    private void SerializeStorageTableVersionsFileInternal(string resourcesDir)
    {
        var storageTableVersions = this.GetStorageTableVersionsInternal();
        // The serializer is built from the runtime type of the result rather than the
        // IStorageTableVersions interface, because XmlSerializer needs a concrete type.
        XmlSerializer serializer = new XmlSerializer(storageTableVersions.GetType());

        // Serialize the storage table versions instance object with a write-on-diffing handler.
        using (var writeOnDiffHandler = WriteOnDiffHandler.Create(
                   Path.Combine(resourcesDir, Storage.StorageTableVersionsFileName)))
        {
            // The XML goes to the handler's temporary file, not the target path. The inner using
            // closes this stream before the handler is disposed, so the file is fully written by
            // then.
            using (FileStream tempFileStream = File.Create(writeOnDiffHandler.TempFilePath))
            {
                serializer.Serialize(tempFileStream, storageTableVersions);
            }
        }
    }

    #region Implementation of IStorageTableVersionsServiceIde

    /// <summary>
    ///     Returns the storage table versions of the system tables, data loggers and recipes.
    /// </summary>
    /// <returns>The list of IStorageTableVersions.</returns>
    IStorageTableVersions IStorageTableVersionsServiceIde.GetStorageTableVersions()
    {
        // Explicit interface implementation that forwards to the private builder, so the list is
        // rebuilt on every call.
        return this.GetStorageTableVersionsInternal();
    }

    /// <summary>
    ///     Serializes the object to an xml file.
    /// </summary>
    /// <param name="resourcesDir">The resources directory.</param>
    void IStorageTableVersionsServiceIde.SerializeStorageTableVersionsFile(string resourcesDir)
    {
        // Explicit interface implementation that forwards to the private serializer, which
        // rebuilds the list before writing it.
        this.SerializeStorageTableVersionsFileInternal(resourcesDir);
    }

    #endregion
}
