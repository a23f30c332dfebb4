using System.Collections.Generic;
using Peldevio.ApplicationFramework.Storage.Settings;
using Core.Api.Platform;

namespace Peldevio.ApplicationFramework.Storage.Common
{
    public interface IStorageService
    {
        void RegisterStorageProvider(IStorageProvider storageProvider);

        /// <summary>
		/// Returns the names of all of the storage providers as a string array.
		/// </summary>
        string[] ProviderNames { get; }

		/// <summary>
		/// Gets or sets the current provider name.
		/// </summary>
		/// <value>The current provider name.</value>
		string CurrentProviderName { get; set; }

        /// <summary>
		/// Gets a list of registered providers that are supported by the specified target platform.
		/// </summary>
		/// <param name="platform">The platform.</param>
		/// <param name="version">The operating system.</param>
		/// <returns>An array of provider names.</returns>
        string[] ProvidersSupportedByTarget(TargetPlatform platform, TargetPlatformVersion version);

        /// <summary>
		/// Creates a <see cref="IStorageProviderSettings"/> object.
		/// </summary>
		/// <param name="providerName">Name of the provider.</param>
		/// <param name="platform">The platform.</param>
		/// <param name="version">The version.</param>
        IStorageProviderSettings CreateProviderSettings(string providerName, TargetPlatform platform, TargetPlatformVersion version);

        /// <summary>
		/// Creates the storage.
		/// </summary>
		/// <param name="storageName">Name.</param>
		/// <param name="providerSettings">Provider Settings.</param>
        IStorage CreateStorage(string storageName, IStorageProviderSettings providerSettings);

        /// <summary>
		/// Gets all file extensions from all the registered providers.
		/// </summary>
		/// <value>The database file extensions.</value>
		string[] StorageFileExtensions { get; }

        /// <summary>
		/// Returns the file extension for the specified provider.
		/// </summary>
		/// <param name="providerName">Name of the provider.</param>
		string GetStorageProviderFileExtension(string providerName);

        /// <summary>
		/// Returns a collection of references that the specified provider is required to operate.
		/// </summary>
		/// <param name="providerName">Name of the provider.</param>
		string[] GetReferencedAssemblies(string providerName);

		long AdditionalDatabaseFileMaxSize(string providerName, long diskSize);

        long EstimatedDatabaseTableSize(string providerName, IEnumerable<IStorageColumnType> columnTypes, long numberOfRows,
		                                long additionalTextLengthPerRow, long numberOfIndices);

        long EstimatedDatabaseEmptySize(string providerName, long numberOfTables, long numberOfIndices, long pageSize = 0);

        long EstimatedDatabaseRowSize(string providerName, IEnumerable<IStorageColumnType> columnTypes, long additionalTextLength);
    }
}
