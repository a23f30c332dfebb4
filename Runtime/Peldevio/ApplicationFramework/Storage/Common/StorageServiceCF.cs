/*
 * Keeps a registry of storage providers keyed by display name and serves IStorageService requests
 * by looking up the named provider and forwarding to it. Providers must be registered before any
 * lookup can find them. The work lives in private members, and the explicit interface
 * implementations at the end forward to them, so outside callers reach this class only through
 * IStorageService, while subclasses can register through the protected method. An unknown name
 * fails differently per member: settings and storage creation throw, the extension lookup returns
 * null, the assembly lookup an empty array and the size estimates 0.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using log4net;
using Peldevio.ApplicationFramework.Storage.Settings;
using Core.Api.Platform;
using Core.Utilities.Assertion;

#endregion

namespace Peldevio.ApplicationFramework.Storage.Common
{
	public class StorageServiceCF : IStorageService
    {
		/// <summary>
		/// Maps the DisplayName read at registration time to its provider; all name lookups, the
		/// name lists and the extension list come from this one dictionary.
		/// </summary>
		private readonly Dictionary<string, IStorageProvider> _storageProviders;
        /// <summary>
        /// Only stored and returned; nothing ties it to a registered provider, and
        /// GetReferencedAssemblies is the one member that reads it.
        /// </summary>
        private string _currentProviderName;

        private static readonly ILog s_logger = LogManager.GetLogger(typeof(StorageServiceCF));

		public StorageServiceCF()
		{
			_storageProviders = new Dictionary<string, IStorageProvider>();
		}
		
		/// <summary>
		/// Register a storage provider.
		/// </summary>
		/// <param name="storageProvider">An instance of a storage implementation.</param>
		protected void RegisterStorageProvider(IStorageProvider storageProvider)
		{
			if(storageProvider == null)
			{
				return;
			}

			// Dictionary.Add throws ArgumentException when a provider with the same DisplayName is
			// already registered, and ArgumentNullException when DisplayName is null; the first
			// registration is kept.
			_storageProviders.Add(storageProvider.DisplayName, storageProvider);
		}

		private string[] ProvidersSupportedByTarget(TargetPlatform platform, TargetPlatformVersion version)
		{
			// Asks every registered provider whether it supports the platform and version; the
			// result holds only the display names of those that answered true, and is empty when
			// none do.
			IEnumerable<IStorageProvider> providers = _storageProviders.Values.Where(x => x.IsSupportedByTarget(platform, version));
			return providers.Select(x => x.DisplayName).ToArray();
		}

		private IStorageProviderSettings CreateProviderSettings(string providerName, TargetPlatform platform, TargetPlatformVersion version)
		{
			// GetStorageProvider throws ArgumentException for an unregistered name, so no settings
			// are ever returned for an unknown provider.
			return GetStorageProvider(providerName).CreateStorageProviderSettings(platform, version);
		}

		[SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "StorageManager")]
		private IStorage CreateStorage(string name, IStorageProviderSettings providerSettings)
		{
			Assert.IsNotNullOrEmpty(name, "The name cannot be null or empty.");
			Assert.IsNotNull(providerSettings, "The provider settings cannot be null.");

			// The provider is chosen from the DisplayName carried in the settings; an unregistered
			// name throws ArgumentException here, outside the try block, so it is not logged.
			IStorageProvider storageProvider = GetStorageProvider(providerSettings.DisplayName);

			try
			{
				IStorage storageManager = storageProvider.CreateStorage(name, providerSettings);
				return storageManager;
			}
			catch (StorageException ex)
			{
				// Only StorageException is logged, by its message alone; the bare throw rethrows
				// it with its original stack trace, and any other exception passes through
				// unlogged.
				string message = ex.Message;
				s_logger.Error(message);
				throw;
			}
		}
		
		private IStorageProvider GetStorageProvider(string providerName)
		{
            IStorageProvider provider;
            // TryGetValue throws ArgumentNullException for a null name before the custom message
            // can be built.
            if (!_storageProviders.TryGetValue(providerName, out provider))
			{
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "No storage provider named {0} exists.", providerName));
			}

			return provider;
		}

        private string[] CurrentProviderNames
		{
			// Every registered display name, copied into a new array, so callers cannot change the
			// registry through it.
			get { return _storageProviders.Keys.ToArray(); }
		}

		private string CurrentProviderName
		{
			get { return _currentProviderName; }
			set { _currentProviderName = value; }
		}

		/// <summary>
		///  Returns the file extension for the specified provider.
		/// </summary>
		/// <param name="providerName">Name of the provider.</param>
		private string GetStorageProviderFileExtension(string providerName)
		{
            Assert.IsNotNullOrEmpty(providerName, "The provider name cannot be null or empty.");

            IStorageProvider storageProvider;
            if (_storageProviders.TryGetValue(providerName, out storageProvider))
			{
				return storageProvider.FileExtension;
			}
			// An unregistered name gives null rather than an exception, unlike
			// CreateProviderSettings and CreateStorage.
			return null;
		}

		/// <summary>
		/// Returns a collection of references that the specified provider is required to operate.
		/// </summary>
		/// <param name="providerName">Name of the provider.</param>
		private string[] GetReferencedAssemblies(string providerName)
		{
			// if no name at all is given, check the currently selected provider name
			string nameToCheck = String.IsNullOrEmpty(providerName) ? CurrentProviderName : providerName;
			// Example: with an empty argument and CurrentProviderName set to "B", the check and
			// lookup use "B"; a non-empty argument always wins over the current name.
			Assert.IsNotNullOrEmpty(nameToCheck, "The provider name cannot be null or empty.");

            IStorageProvider storageProvider;
            if (_storageProviders.TryGetValue(nameToCheck, out storageProvider))
            {
                return storageProvider.ReferencedAssemblies;
            }
            // An unregistered name yields an empty array, never null, so callers can enumerate the
            // result directly.
            return new string[0];
		}

		private long AdditionalDatabaseFileMaxSize(string providerName, long diskSize)
		{
            // An unregistered name gives 0 here and in the three estimate methods below, so an
            // unknown provider looks like a zero estimate; a null name throws from TryGetValue.
            IStorageProvider provider;
            if (_storageProviders.TryGetValue(providerName, out provider))
			{
				return provider.AdditionalDatabaseFileMaxSize(diskSize);
			}

			return 0;
		}

		private long EstimatedDatabaseTableSize(string providerName, IEnumerable<IStorageColumnType> columnTypes, long numberOfRows, long additionalTextLengthPerRow, long numberOfIndices)
		{
            IStorageProvider provider;
            if (_storageProviders.TryGetValue(providerName, out provider))
			{
				return provider.EstimatedDatabaseTableSize(columnTypes, numberOfRows, additionalTextLengthPerRow, numberOfIndices);
			}

			return 0;
		}

		/// <summary>
		/// The 4096 default applies only to direct calls; the interface path below always passes
		/// the caller's pageSize, which defaults to 0 in IStorageService.
		/// </summary>
		private long EstimatedDatabaseEmptySize(string providerName, long numberOfTables, long numberOfIndices, long pageSize = 4096)
		{
            IStorageProvider provider;
            if (_storageProviders.TryGetValue(providerName, out provider))
            {
                return provider.EstimatedDatabaseEmptySize(numberOfTables, numberOfIndices, pageSize);
            }

			return 0;
		}

		private long EstimatedDatabaseRowSize(string providerName, IEnumerable<IStorageColumnType> columnTypes, long additionalTextLength)
		{
            IStorageProvider provider;
            if (_storageProviders.TryGetValue(providerName, out provider))
			{
				return provider.EstimatedDatabaseRowSize(columnTypes, additionalTextLength);
			}
			return 0;
		}

        private string[] StorageFileExtensions
		{
			// One entry per provider, so two providers sharing an extension give duplicate
			// entries, and a null extension appears as null.
			get { return _storageProviders.Values.Select(x => x.FileExtension).ToArray(); }
		}

        /// <summary>
        /// Each explicit IStorageService member from here on forwards to the private member of the
        /// same name; DebuggerStepThrough lets the debugger step over these forwarders.
        /// </summary>
        [DebuggerStepThrough]
        void IStorageService.RegisterStorageProvider(IStorageProvider provider)
        {
            RegisterStorageProvider(provider);
        }

        string[] IStorageService.ProviderNames
        {
            [DebuggerStepThrough]
            get { return CurrentProviderNames; }
        }

        string IStorageService.CurrentProviderName
        {
            [DebuggerStepThrough]
            get { return CurrentProviderName; }
            [DebuggerStepThrough]
            set { CurrentProviderName = value; }
        }

        [DebuggerStepThrough]
        string[] IStorageService.ProvidersSupportedByTarget(TargetPlatform platform, TargetPlatformVersion version)
        {
            return ProvidersSupportedByTarget(platform, version);
        }

        [DebuggerStepThrough]
        IStorage IStorageService.CreateStorage(string name, IStorageProviderSettings providerSettings)
        {
            return CreateStorage(name, providerSettings);
        }

        [DebuggerStepThrough]
        IStorageProviderSettings IStorageService.CreateProviderSettings(string providerName, TargetPlatform platform,
                                                                        TargetPlatformVersion version)
        {
            return CreateProviderSettings(providerName, platform, version);
        }

        string[] IStorageService.StorageFileExtensions
        {
            [DebuggerStepThrough]
            get { return StorageFileExtensions; }
        }

        [DebuggerStepThrough]
        string IStorageService.GetStorageProviderFileExtension(string providerName)
        {
            return GetStorageProviderFileExtension(providerName);
        }

        [DebuggerStepThrough]
        string[] IStorageService.GetReferencedAssemblies(string providerName)
        {
            return GetReferencedAssemblies(providerName);
        }

        [DebuggerStepThrough]
        long IStorageService.AdditionalDatabaseFileMaxSize(string providerName, long diskSize)
        {
            return AdditionalDatabaseFileMaxSize(providerName, diskSize);
        }

        [DebuggerStepThrough]
        long IStorageService.EstimatedDatabaseTableSize(string providerName, IEnumerable<IStorageColumnType> columnTypes,
                                                        long numberOfRows, long additionalTextLengthPerRow,
                                                        long numberOfIndices)
        {
            return EstimatedDatabaseTableSize(providerName, columnTypes, numberOfRows, additionalTextLengthPerRow, numberOfIndices);
        }

        [DebuggerStepThrough]
        long IStorageService.EstimatedDatabaseEmptySize(string providerName, long numberOfTables, long numberOfIndices,
                                                        long pageSize)
        {
            return EstimatedDatabaseEmptySize(providerName, numberOfTables, numberOfIndices, pageSize);
        }

        [DebuggerStepThrough]
        long IStorageService.EstimatedDatabaseRowSize(string providerName, IEnumerable<IStorageColumnType> columnTypes, long additionalTextLength)
        {
            return EstimatedDatabaseRowSize(providerName, columnTypes, additionalTextLength);
        }
	}
}
