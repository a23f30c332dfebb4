namespace Storage.Common
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Globalization;
	using Settings;
	using System.Collections.Concurrent;
	using Utilities.Assertion;
	
	/// <summary>
	/// Implements the I/O and settings operations for <see cref="IStorage"/>ed objects.
	/// </summary>
	public class StorageServiceCF : IStorageService
	{
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(StorageServiceCF));

		private readonly Dictionary<string, IStorageProvider> m_Providers;
		private string m_CurrentProviderName;

		/// <summary>
		/// Initializes a new <see cref="StorageServiceCF"/> instance.
		/// </summary>
		public StorageServiceCF()
		{
			this.m_Providers = new Dictionary<string, IStorageProvider>();
		}

		private string[] ProviderNames
		{
			get { return this.m_Providers.Keys.ToArray(); }
		}

		private string CurrentProviderName
		{
			get { return this.m_CurrentProviderName; }
			set { this.m_CurrentProviderName = value; }
		}

		/// <summary>
		/// Registers a storage provider.
		/// </summary>
		/// <remarks>
		/// This method is used by child classes if it is necessary to register a storage provider in a code. This method is supposed to be called
		/// from a child class constructor.
		/// </remarks>
		/// <param name="storageProvider">The instance of a storage provider.</param>
		protected void RegisterStorageProvider(IStorageProvider storageProvider)
		{
			if (storageProvider == null)
			{
				return;
			}

			this.m_Providers.Add(storageProvider.DisplayName, storageProvider);
		}

		#region IStorageService Members

		/// <summary> 
		/// Gets the names of the providers that are available to the storage service. 
		/// </summary>
		string[] IStorageService.ProviderNames
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return this.ProviderNames; }
		}

		/// <summary> 
		/// Gets/sets the name of the current provider. 
		/// </summary>
		string IStorageService.CurrentProviderName
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return this.CurrentProviderName; }
			[System.Diagnostics.DebuggerStepThrough]
			set { this.CurrentProviderName = value; }
		}

		/// <summary> 
		/// Gets the preferred file extension, one for each IStorageProvider currently registered in the system. 
		/// </summary>
		/// <remarks> 
		/// This property is used in FileDialogs when selecting files. 
		/// </remarks>
		string[] IStorageService.StorageFileExtensions
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return this.m_Providers.Values.Select(item => item.FileExtension).ToArray(); }
		}
		
		/// <summary> 
		/// Registers an storage provider with the system.
		/// </summary>
		/// <example>
		/// <para><b>C#:</b></para>
		/// <code>
		/// service.RegisterStorageProvider(new EAStorageProvider());
		/// service.RegisterStorageProvider(new SQLServerCEStorageProvider());
		/// </code>
		/// <para><b>Visual Basic:</b></para>
		/// <code>
		/// service.RegisterStorageProvider(new EAStorageProvider)
		/// service.RegisterStorageProvider(new SQLServerCEStorageProvider)
		/// </code>
		/// </example>
		/// <param name="storageProvider">The instance of storage provider to register.</param>
		[System.Diagnostics.DebuggerStepThrough]
		void IStorageService.RegisterStorageProvider(IStorageProvider storageProvider)
		{
			this.RegisterStorageProvider(storageProvider);
		}

		/// <summary>
		/// Gets all available provider friendly name supported by the specified target.
		/// </summary>
		/// <param name="major">The major version level. To determine the version use <see cref="StorageTargetCF.Major"/>.</param>
		/// <param name="minor">The minor version level. To determine the version use <see cref="StorageTargetCF.Minor"/>.</param>
		/// <returns>An array friendly names.</returns>
		[System.Diagnostics.DebuggerStepThrough]
		string[] IStorageService.ProvidersSupportedByTarget(int major, int minor)
		{
			return this.m_Providers.Values.Where(item => item.IsSupportedByTarget(major, minor)).Select(item => item.DisplayName).ToArray();
		}

		/// <summary> 
		/// Creates a new storage object from a specified physical location and the storage provider settings. 
		/// </summary>
		/// <example>
		/// <para><b>C#:</b></para>
		/// <code>
		/// services.GetService&lt;IStorageService&gt;().CreateStorage("C:\\Database.adf", new OleDbStorageProvider());
		/// </code>
		/// <para><b>Visual Basic:</b></para>
		/// <code>
		/// services.GetService(Of IStorageService).CreateStorage("C:\Database.adf", new OleDbStorageProvider)
		/// </code>
		/// </example>
		/// <param name="filePath">The absolute path of the database on disk. If the database does not exist on disk it will be created.</param>
		/// <param name="providerSettings">The storage provider settings used to create the storage.</param>
		/// <exception cref="StorageException">The database does not exist on disk and the provider's <see cref="IStorageProvider.AutoCreateDatabase"/> is <b>false</b>.</exception>
		/// <returns>Returns a new storage instance.</returns>
		[System.Diagnostics.DebuggerStepThrough]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "StorageManager")]
		IStorage IStorageService.CreateStorage(string filePath, IStorageProviderSettings providerSettings)
		{
			Assert.IsNotNullOrEmpty(filePath, "StorageManager");
			Assert.IsNotNull<IStorageProviderSettings>(providerSettings, "StorageManager");

			IStorageProvider provider = this.GetProviderByFriendlyName(providerSettings.DisplayName);

			try
			{
				return provider.CreateStorage(filePath, providerSettings);
			}
			catch (StorageException exception)
			{
                log.Error(exception.Message);
                throw;
			}
		}

		/// <summary> 
		/// Creates the storage provider settings for the specified provider and target version. 
		/// </summary>
		/// <param name="providerName">The friendly name of the storage provider used to create the settings.</param>
		/// <param name="major">The major version level. To determine the version use <see cref="StorageTargetCF.Major"/>.</param>
		/// <param name="minor">The minor version level. To determine the version use <see cref="StorageTargetCF.Minor"/>.</param>
		/// <exception cref="ArgumentException">The <paramref name="providerName"/> does not match any available provider.</exception>
		/// <returns>Returns new storage provider settings.</returns>
		[System.Diagnostics.DebuggerStepThrough]
		IStorageProviderSettings IStorageService.CreateProviderSettings(string providerName, int major, int minor)
		{
			return this.GetProviderByFriendlyName(providerName).CreateStorageProviderSettings(major, minor);
		}

		private IStorageProvider GetProviderByFriendlyName(string friendlyName)
		{
			IStorageProvider provider;
			if (!this.m_Providers.TryGetValue(friendlyName, out provider))
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Storage Provider '{0}' has not been registered with the StorageService.", friendlyName));
			}

			return provider;
		}

		/// <summary> 
		/// Gets the default source extension, used by the database manager to set primary data file extension. 
		/// </summary>
		/// <param name="providerName">The unique provider name.</param>
		/// <returns>The source extension string.</returns>
		[System.Diagnostics.DebuggerStepThrough]
		string IStorageService.GetStorageProviderFileExtension(string providerName)
		{
			Assert.IsNotNullOrEmpty(providerName, "providerName");

			if (this.m_Providers.TryGetValue(providerName, out IStorageProvider provider))
			{
				return provider.FileExtension;
			}

			return null;
		}

		/// <summary>
		/// Gets all referenced assemblies required by the specified or, if none is given, the current storage provider.
		/// </summary>
		/// <param name="providerName">The unique provider name.</param>
		/// <returns>An array of strings identifying the referenced assemblies.</returns>
		[System.Diagnostics.DebuggerStepThrough]
		string[] IStorageService.GetReferencedAssemblies(string providerName)
		{
			string name = string.IsNullOrEmpty(providerName) ? this.CurrentProviderName : providerName;
			Assert.IsNotNullOrEmpty(name, "providerName");

			if (this.m_Providers.TryGetValue(name, out IStorageProvider provider))
			{
				return provider.ReferencedAssemblies;
			}

			return new string[] { };
		}

		/// <summary>
		/// Gets the bytes that are additionally required by the storage provider provided parameters.
		/// </summary>
		/// <param name="providerName">The unique provider name.</param>
		/// <param name="size">Specifies whether this database would need to have.</param>
		/// <returns>The bytes required to add to the <paramref name="size"/>, 0 if none.</returns>
		[System.Diagnostics.DebuggerStepThrough]
		long IStorageService.AdditionalDatabaseFileMaxSize(string providerName, long size)
		{
			if (this.m_Providers.TryGetValue(providerName, out IStorageProvider provider))
			{
				return provider.AdditionalDatabaseFileMaxSize(size);
			}

			return 0;
		}

		/// <summary>
		/// Gets the required bytes by the storage provider provided estimation parameters.
		/// </summary>
		/// <param name="providerName">The unique provider name.</param>
		/// <param name="columns">An enumerable object of columns that this table would have.</param>
		/// <param name="indexes">Specifies whether the table would have indexes.</param>
		/// <param name="foreignKeys">The number of foreign keys.</param>
		/// <param name="identityColumns">The number of identity columns</param>
		/// <returns>The number of bytes that the database would increase by given the above provided parameters.</returns>
		/// <remarks>
		/// The estimation process can be performed on every row change to accurately predict the database size.
		/// </remarks>
		[System.Diagnostics.DebuggerStepThrough]
		long IStorageService.EstimatedDatabaseTableSize(string providerName, IEnumerable<IStorageColumnType> columns, long indexes, long foreignKeys, long identityColumns)
		{
			if (this.m_Providers.TryGetValue(providerName, out IStorageProvider provider))
			{
				return provider.EstimatedDatabaseTableSize(columns, indexes, foreignKeys, identityColumns);
			}

			return 0;
		}

		/// <summary>
		/// Gets the required bytes by the storage provider provided estimation parameters.
		/// </summary>
		/// <param name="providerName">The unique provider name.</param>
		/// <param name="tables">The number of tables required.</param>
		/// <param name="foreignKeys">The number of foreign keys required.</param>
		/// <param name="footer">The number of bytes required for footer/parsing.</param>
		/// <returns>The number of bytes that the database would increase by given the above provided parameters.</returns>
		/// <remarks>
		/// The estimation process can be performed on every row change to accurately predict the database size.
		/// </remarks>
		[System.Diagnostics.DebuggerStepThrough]
		long IStorageService.EstimatedDatabaseEmptySize(string providerName, long tables, long foreignKeys, long footer = 4096L)
		{
			if (this.m_Providers.TryGetValue(providerName, out IStorageProvider provider))
			{
				return provider.EstimatedDatabaseEmptySize(tables, foreignKeys, footer);
			}

			return 0;
		}

		/// <summary>
		/// Gets the required bytes by the storage provider provided estimation parameters.
		/// </summary>
		/// <param name="providerName">The unique provider name.</param>
		/// <param name="columns">An enumerable object of columns that this table would have.</param>
		/// <param name="foreignKeys">Specifies whether the table would have foreign keys.</param>
		/// <returns>The number of bytes that a row would take given the above provided parameters.</returns>
		/// <remarks>
		/// The estimation process can be performed on every row change to accurately predict the database size.
		/// </remarks>
		[System.Diagnostics.DebuggerStepThrough]
		long IStorageService.EstimatedDatabaseRowSize(string providerName, IEnumerable<IStorageColumnType> columns, long foreignKeys)
		{
			if (this.m_Providers.TryGetValue(providerName, out IStorageProvider provider))
			{
				return provider.EstimatedDatabaseRowSize(columns, foreignKeys);
			}

			return 0;
		}

		#endregion
	}
}
