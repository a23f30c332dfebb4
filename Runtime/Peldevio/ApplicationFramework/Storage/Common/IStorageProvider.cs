using System.Collections.Generic;
using Peldevio.ApplicationFramework.Storage.Settings;
using Core.Api.Platform;

namespace Peldevio.ApplicationFramework.Storage.Common
{
    /// <summary>
	/// Defines an object capable of returning metadata about of a storage provider implementation.
	/// </summary>
	public interface IStorageProvider
	{
		#region Properties

		/// <summary>
		/// Gets the display name of the storage provider.
		/// </summary>
		string DisplayName { get; }

		/// <summary>
		/// Gets the file extension of a storage managed by the provider.
		/// </summary>
		string FileExtension { get; }

		/// <summary>
		/// Gets a collection of references required for the provider to operate.
		/// </summary>
		string[] ReferencedAssemblies { get; }

		#endregion

		long AdditionalDatabaseFileMaxSize(long diskSize);

		long EstimatedDatabaseTableSize(IEnumerable<IStorageColumnType> columnTypes, long numberOfRows,
		                                long additionalTextLengthPerRow, long numberOfIndices = 0);

		long EstimatedDatabaseRowSize(IEnumerable<IStorageColumnType> columnTypes, long additionalTextLength);

        long EstimatedDatabaseEmptySize(long numberOfTables, long numberOfIndices, long pageSize = 0);

		/// <summary>
		/// Determines whether the storage provider is supported by the target platform.
		/// </summary>
		/// <param name="platform">The target platform.</param>
		/// <param name="version">The target platform version.</param>
		/// <returns>A value indicating whether the provider is supported by the target.</returns>
		bool IsSupportedByTarget(TargetPlatform platform, TargetPlatformVersion version);

		/// <summary>Creates the provider settings for the provider implementation.</summary>
		/// <param name="platform">The target platform.</param>
		/// <param name="version">The target platform version.</param>
		/// <returns>
		/// A <see cref="IStorageProviderSettings"/> object for configuring the provider.
		/// </returns>
        IStorageProviderSettings CreateStorageProviderSettings(TargetPlatform platform,
		                                                       TargetPlatformVersion version);

		/// <summary>Creates an IStorage based off the specified name and provider settings.</summary>
		/// <param name="storageName">Name of the storage.</param>
		/// <param name="settings">The provider settings.</param>
		/// <returns>An <see cref="IStorage"/> object.</returns>
		IStorage CreateStorage(string storageName, IStorageProviderSettings settings);
	}
}
