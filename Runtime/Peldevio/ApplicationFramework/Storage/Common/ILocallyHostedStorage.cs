namespace Peldevio.ApplicationFramework.Storage.Common
{
	/// <summary>
	/// Represents a local storage.
	/// </summary>
	public interface ILocallyHostedStorage : IStorage
	{
		/// <summary>
		/// Gets the root directory of the local storage.
		/// </summary>
		string RootDirectory { get; }

		/// <summary>
		/// Gets the file extension of the local storage.
		/// </summary>
		string FileExtension { get; }

		/// <summary>
		/// The storage backup file extension.
		/// </summary>
		string BackupFileExtension { get; }

		/// <summary>
		/// Gets the filename of the local storage.
		/// </summary>
		string FileName { get; }
	}
}
