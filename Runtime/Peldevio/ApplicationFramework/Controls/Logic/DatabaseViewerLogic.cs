/*
 * Gives a database viewer access to a project storage. Setting DatabasePath resolves a storage
 * from the cache service by the file name without its extension, and the query methods then act on
 * that storage. GetTableNames and SelectQuery set the path first, so they reselect the storage on
 * every call. GetTableData and Exists use whichever storage was selected last. SelectQuery copies
 * the reader's rows into a new DataTable through ReadDataTable, and Dispose releases any held
 * result table and closes the storage only in design mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Core.Utilities.Assertion;
using System.IO;
using System.ComponentModel;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Storage.Common;
using System.Data;
using Peldevio.ApplicationFramework.Storage.Settings;
using Peldevio.ApplicationFramework.Storage.Query;
using Peldevio.ApplicationFramework.Storage.Legacy;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Api.DI.PlatformFactory;
using Core.Controls.Api.Designer;

namespace Peldevio.ApplicationFramework.Controls.Logic
{
	/// <summary>
	/// These attributes list this class against IDatabaseViewerLogic for Windows CE and Win32 on
	/// any CPU, and for simulation.
	/// </summary>
	[PlatformFactory(typeof(DatabaseViewerLogic), typeof(IDatabaseViewerLogic), null, 0)]
	[PlatformFactoryUsage(TargetPlatform.WindowsCE, CpuArchitecture.AnyCPU)]
	[PlatformFactoryUsage(TargetPlatform.Win32, CpuArchitecture.AnyCPU)]
	[PlatformFactorySimulationUsage]
	public class DatabaseViewerLogic : IDisposable, IDatabaseViewerLogic
	{
		private DataTable m_selectQueryResult;

		private readonly ILazy<IStorageCacheService> m_storageCacheService;

		protected readonly ILazy<IStorageService> m_StorageService;

		private IStorage m_storage;

		public DatabaseViewerLogic() : this((string)null)
		{
		}

		/// <summary>
		/// Takes both services from the service container as lazy handles. Their Value is read only
		/// when a storage or provider setting is needed.
		/// </summary>
		public DatabaseViewerLogic(string databasePath) : this(ServiceContainerCF.GetServiceLazy<IStorageCacheService>(), ServiceContainerCF.GetServiceLazy<IStorageService>(), databasePath)
		{
		}

		public DatabaseViewerLogic(ILazy<IStorageCacheService> storageCacheService, ILazy<IStorageService> storageService, string databasePath)
		{
			Assert.IsNotNull<ILazy<IStorageCacheService>>(storageCacheService, "storageCacheService should not be null");
			Assert.IsNotNull<ILazy<IStorageService>>(storageService, "storageService should not be null");
			m_storageCacheService = storageCacheService;
			m_StorageService = storageService;
			// A null or empty path leaves Storage null. Exists and SelectQuery then use Storage
			// without a check, so they need a path first.
			if (!string.IsNullOrEmpty(databasePath))
			{
				DatabasePath = databasePath;
			}
		}

		protected IStorage Storage
		{
			get
			{
				return m_storage;
			}
			set
			{
				m_storage = value;
			}
		}

		/// <summary>
		/// This is null when the current storage does not implement the legacy interface, and in
		/// that case GetTableData returns null.
		/// </summary>
		private IDatabaseManagerLegacy storage3xDT
		{
			get
			{
				return Storage as IDatabaseManagerLegacy;
			}
		}

		private DataTable SelectQueryResult
		{
			get
			{
				return m_selectQueryResult;
			}
			set
			{
				// Assigning the table already held does nothing, so it is not disposed while still
				// in use. A different value disposes the previous table first.
				if (m_selectQueryResult == value)
				{
					return;
				}
				if (m_selectQueryResult != null)
				{
					m_selectQueryResult.Dispose();
				}
				m_selectQueryResult = value;
			}
		}

		public virtual string DatabasePath
		{
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					Storage = null;
					return;
				}
				// Only the bare file name keys the cache. For example, Data\Alarms.db looks up
				// storage "Alarms", so the folder and extension have no effect.
				string storageName = Path.GetFileNameWithoutExtension(value);
				Storage = m_storageCacheService.Value.GetStorage(storageName);
			}
		}

		public virtual IEnumerable<string> GetTableNames3xDT(string databasePath)
		{
			// Returns an empty sequence for any path. The method is virtual, so a subclass can
			// supply legacy table names.
			return new string[0];
		}

		public virtual bool IsLocallyHostedStorageProvider
		{
			get
			{
				string displayName = PeldevioApplication.ProjectStorageProviderSettings.DisplayName;
				TargetPlatform platform = RunTimeTargetHelper.Platform;
				TargetPlatformVersion version = RunTimeTargetHelper.Version;
				// True when the settings created for the project's provider display name, the
				// running platform and the running version are locally hosted settings.
				return m_StorageService.Value.CreateProviderSettings(displayName, platform, version) is ILocallyHostedStorageProviderSettings;
			}
		}

		public IEnumerable<string> GetTableNames(string databasePath)
		{
			DatabasePath = databasePath;
			if (Storage != null)
			{
				// ToList takes a snapshot of the names at call time. When no storage was resolved,
				// the method returns null rather than an empty list.
				return Storage.Scheme.GetTableNames().ToList();
			}
			return null;
		}

		public DataTable GetTableData(string tableName)
		{
			if (storage3xDT != null)
			{
				return storage3xDT.GetTableData(tableName).DataTable;
			}
			return null;
		}

		public DataTable SelectQuery(string selectQuery, string databasePath)
		{
			DatabasePath = databasePath;
			// Precondition: databasePath must be non-empty, because an empty path sets Storage to
			// null and Storage is used here without a check.
			IStorageQuery query = Storage.Query;
			DataTable result = query.SelectQuery<DataTable>(ReadDataTable, selectQuery);
			return result;
		}

		private static DataTable ReadDataTable(IDataReader reader)
		{
			DataTable dataTable = new DataTable();
			// Columns are added by name only, so each one gets the DataTable default type of
			// string.
			for (int i = 0; i < reader.FieldCount; i++)
			{
				dataTable.Columns.Add(reader.GetName(i));
			}

			while (reader.Read())
			{
				DataRow dataRow = dataTable.NewRow();
				// Copies each field by ordinal, which matches the column order added above.
				for (int i = 0; i < dataTable.Columns.Count; i++)
				{
					dataRow[i] = reader[i];
				}
				dataTable.Rows.Add(dataRow);
			}

			return dataTable;
		}

		public virtual void Dispose()
		{
			DataTable dataTable = null;
			SelectQueryResult = dataTable;
			// The storage is closed only in design mode. At run time Dispose leaves it open.
			if (PeldevioDesignerProperties.IsInDesignMode && Storage != null)
			{
				Storage.Close();
			}
		}

		public bool Exists()
		{
			return Storage.Exists();
		}

		/// <summary>
		/// Forwards to the virtual Dispose, so any override also runs when the object is disposed
		/// through IDisposable.
		/// </summary>
		void IDisposable.Dispose()
		{
			Dispose();
		}
	}
}
