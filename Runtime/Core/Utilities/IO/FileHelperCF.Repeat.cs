using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using log4net;
using Core.Utilities.Assertion;

namespace Core.Utilities.IO
{
	/// <summary>
	/// File helper.
	/// </summary>
	/// <remarks>
	/// This class exists to enable the file related methods to be mocked
	/// </remarks>
	public class FileHelperCF
	{
		#region Constants

		#endregion

		#region Public Methods

		/// <summary>
		/// Copies a file.
		/// </summary>
		/// <param name="sourceFileName">Path of file to copy.</param>
		/// <param name="destinationFileName">Path to copy to.</param>
		public virtual void Copy(string sourceFileName,
		                         string destinationFileName)
		{
			File.Copy(sourceFileName,
			          destinationFileName);
		}

		/// <summary>
		/// Creates a file.
		/// </summary>
		/// <param name="path">Path of file to create.</param>
		/// <remarks>
		/// Unless a FileStream is closed it still may be in use by another process
		/// </remarks>
		public virtual void Create(string path)
		{
			FileStream fileStream = File.Create(path);
			fileStream.Close();
		}

		/// <summary>
		/// Creates a file.
		/// </summary>
		/// <param name="path">Path of file to create.</param>
		/// <param name="bufferSize">Buffer size</param>
		/// <remarks>
		/// Unless a FileStream is closed it still may be in use by another process
		/// </remarks>
		public virtual void Create(string path,
		                           int bufferSize)
		{
			FileStream fileStream = File.Create(path,
			                                    bufferSize);
			fileStream.Close();
		}

		/// <summary>
		/// Copies a file.
		/// </summary>
		/// <param name="sourceFileName">Path of file to copy.</param>
		/// <param name="destinationFileName">Path to copy to.</param>
		/// <param name="overwrite">Overwrite file if it exists</param>
		public virtual void Copy(string sourceFileName,
		                         string destinationFileName,
		                         bool overwrite)
		{
			File.Copy(sourceFileName,
			          destinationFileName,
			          overwrite);
		}

		/// <summary>
		/// Copies a directory.
		/// </summary>
		/// <param name="sourceDirectory">Path of directory to copy.</param>
		/// <param name="destinationDirectory">Path to copy to.</param>
		/// <param name="recursive">Copy subdirectories</param>
		public virtual void CopyDirectory(string sourceDirectory,
		                                  string destinationDirectory,
		                                  bool recursive)
		{
			// kick off copy to target to work out the actual target directory
			CopyDirectory(sourceDirectory,
			              destinationDirectory,
			              recursive,
			              destinationDirectory);
		}

		/// <summary>
		/// Deletes the content of an existing directory
		/// </summary>
		/// <param name="path"></param>
		public virtual void ClearDirectory(string path)
		{
			if (!Directory.Exists(path))
			{
				return;
			}

			DirectoryInfo directoryInfo = new DirectoryInfo(path);

			//First delete all the directories.
			foreach (DirectoryInfo directoryToDelete in directoryInfo.GetDirectories())
			{
				directoryToDelete.Delete(true); //true to delete sub directories
			}

			FileInfo[] files = directoryInfo.GetFiles();

			//The delete all the files.
			for (int i = 0;
			     i < files.Length;
			     i++)
			{
				files[i].Delete();
			}
		}

		private void CopyDirectory(string sourceDirectory,
		                           string destinationDirectory,
		                           bool recursive,
		                           string finalDestinationDirectory)
		{
			if (sourceDirectory == finalDestinationDirectory)
			{
				return;
			}

			if (!Directory.Exists(destinationDirectory))
			{
				Directory.CreateDirectory(destinationDirectory);
			}

			DirectoryInfo directoryInfo = new DirectoryInfo(sourceDirectory);

			FileInfo[] fileInfoArray = directoryInfo.GetFiles();

			for (int i = 0;
			     i < fileInfoArray.Length;
			     i++)
			{
				FileInfo fileInfo = fileInfoArray[i];
				fileInfo.CopyTo(Path.Combine(destinationDirectory,
				                             fileInfo.Name),
				                true);
			}

			if (!recursive)
			{
				return;
			}

			DirectoryInfo[] directoryInfoArray = directoryInfo.GetDirectories();

			foreach (DirectoryInfo subdirectoryInfo in directoryInfoArray)
			{
				CopyDirectory(subdirectoryInfo.FullName,
				              Path.Combine(destinationDirectory,
				                           subdirectoryInfo.Name),
				              true,
				              finalDestinationDirectory);
			}
		}

		/// <summary>
		/// Delete a file.
		/// </summary>
		/// <param name="fileName">The file to delete.</param>
		/// <remarks>
		/// This method does not throw any exceptions
		/// </remarks>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance",
		                                                 "CA1822:MarkMembersAsStatic")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design",
		                                                 "CA1031:DoNotCatchGeneralExceptionTypes")]
		public virtual void Delete(string fileName)
		{
			try
			{
				File.Delete(fileName);
			}
			catch (Exception exception)
			{
				logger.Error("Failed to delete file " + fileName,
				             exception);
			}
		}

		/// <summary>
		/// Delete a file.
		/// </summary>
		/// <param name="fileName">The file to delete.</param>
		/// <remarks>
		/// This method does throw exceptions
		/// </remarks>
		public virtual void DeleteWithException(string fileName)
		{
			File.Delete(fileName);
		}

		/// <summary>
		/// Whether a file exist or not.
		/// </summary>
		/// <param name="path">The file to check.</param>
		/// <returns>True if file exist, false otherwise.</returns>
		public virtual bool Exists(string path)
		{
			return File.Exists(path);
		}

		/// <summary>
		/// Whether a directory exist or not.
		/// </summary>
		/// <param name="path">The directory to check.</param>
		/// <returns>True if file exist, false otherwise.</returns>
		public virtual bool DirectoryExists(string path)
		{
			return Directory.Exists(path);
		}

		/// <summary>
		/// Gets last modification time of a file.
		/// </summary>
		/// <param name="path">Path of file.</param>
		/// <returns>Time of last modification.</returns>
		public virtual DateTime GetLastWriteTime(string path)
		{
			return File.GetLastWriteTime(path);
		}

		/// <summary>
		/// Moves a file from one location to another.
		/// </summary>
		/// <param name="sourceFileName">Source of the file.</param>
		/// <param name="destinationFileName">Destination destinationFileName file path.</param>
		/// <remarks>
		/// The destination file will be overwritten if is already exists otherwise the original file will stay if something goes wrong
		/// </remarks>
		public virtual void Move(string sourceFileName,
		                         string destinationFileName)
		{
			if (sourceFileName == destinationFileName)
			{
				return;
			}

			if (File.Exists(destinationFileName))
			{
				File.Delete(destinationFileName);
			}

			File.Move(sourceFileName,
			          destinationFileName);
		}

		/// <summary>
		/// Renames a file. The original file is deleted if there is an existing file to rename to.
		/// </summary>
		/// <param name="currentFilePath">Current name of the file</param>
		/// <param name="newFilePath">New name of the file.</param>
		public virtual void RenameFile(string currentFilePath,
		                               string newFilePath)
		{
			if (currentFilePath == newFilePath)
			{
				return;
			}

			if (File.Exists(newFilePath))
			{
				File.Delete(newFilePath);
			}

			File.Move(currentFilePath,
			          newFilePath);
		}

		/// <summary>
		/// Open a file.
		/// The File must exist. It will not be created.
		/// </summary>
		/// <param name="filePath">File name</param>
		/// <param name="fileMode">File mode</param>
		/// <returns></returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance",
		                                                 "CA1822:MarkMembersAsStatic")]
		public FileStream Open(string filePath,
		                       FileMode fileMode)
		{
			return File.Open(filePath,
			                 fileMode);
		}

		/// <summary>
		/// Open fileName for reading.
		/// </summary>
		/// <param name="path">Path of file</param>
		/// <param name="mode">Open mode</param>
		/// <param name="fileAccess">File access</param>
		/// <returns>Stream of file</returns>
		public virtual Stream Open(string path,
		                           FileMode mode,
		                           FileAccess fileAccess)
		{
			return File.Open(path,
			                 mode,
			                 fileAccess,
			                 FileShare.Read);
		}

		/// <summary>
		/// Get the size of a file.
		/// </summary>
		/// <param name="path">The file to check for its size</param>
		/// <returns></returns>
		public virtual long GetFileSize(string path)
		{
			FileInfo fileInfo = new FileInfo(path);

			return fileInfo.Length;
		}

		/// <summary>
		/// Generates a random file path based on the directory supplied
		/// </summary>
		/// <param name="directoryPath">Directory to append random file name to</param>
		/// <param name="prefix"></param>
		/// <param name="extension">Extension name, e.g. ".xml"</param>
		/// <returns>Random generated file path</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance",
		                                                 "CA1822:MarkMembersAsStatic")]
		public string GetRandomFileName(string directoryPath,
		                                string prefix,
		                                string extension)
		{
			Guid guid = Guid.NewGuid();

			return Path.Combine(directoryPath,
			                    prefix + guid.ToString().Replace("-",
			                                                     string.Empty).Substring(0,
			                                                                             12) +
			                    extension);
		}

		/// <summary>
		/// Writes stream to temporary file.
		/// </summary>
		/// <param name="stream">Stream to write</param>
		/// <param name="fileName">Name of file</param>
		/// <returns>Temporary file name with the correct extensions</returns>
		public virtual string WriteStreamToTemp(Stream stream,
		                                        string fileName)
		{
			string tempFileName = Path.GetTempFileName();

			if (!string.IsNullOrEmpty(fileName))
			{
				Delete(tempFileName);
				tempFileName = Path.ChangeExtension(Path.Combine(Path.GetDirectoryName(tempFileName),
				                                                 Path.GetFileNameWithoutExtension(tempFileName)),
				                                    Path.GetExtension(fileName));
			}

			WriteStreamToFile(tempFileName,
			                  stream);

			return tempFileName;
		}

		private void WriteStreamToFile(string fileName,
		                               Stream stream)
		{
			using (FileStream tempFileStream = new FileStream(fileName,
			                                                  FileMode.Create))
			{
				CopyStream(stream,
				           tempFileStream);
			}
		}

		/// <summary>
		/// A copy of shell lib's CopyStream function.
		/// </summary>
		/// <param name="sourceStream"></param>
		/// <param name="targetStream"></param>
		/// <remarks>
		/// Differences from the original: 
		/// 1. resets source stream position to 0, if possible, before copying
		/// To ignore this behaviour, derive from this class and override ResetStreamPosition method
		/// 2. catches no exception
		/// 3. The stream will not be closed as this will do more harm than good, in the real world the caller will probably
		/// want to make use of the stream that has been passed in and so there is no point in closing it.
		/// </remarks>
		public virtual void CopyStream(Stream sourceStream,
		                               Stream targetStream)
		{
			Assert.IsNotNull(sourceStream,
			                 "source stream is null");
			ResetStreamPosition(sourceStream);
			Assert.IsNotNull(targetStream,
			                 "target stream is null");
			byte[] buf = new byte[2048];

			while (true)
			{
				int len = sourceStream.Read(buf,
				                            0,
				                            2048);

				if (len <= 0)
				{
					return;
				}

				targetStream.Write(buf,
				                   0,
				                   len);
			}
		}

		/// <summary>
		/// Resets stream position to 0, if possible.
		/// </summary>
		/// <param name="stream">Stream</param>
		protected virtual void ResetStreamPosition(Stream stream)
		{
			Assert.IsNotNull(stream,
			                 "stream");

			if (stream.CanSeek && stream.Position != 0)
			{
				stream.Position = 0;
			}
		}

		/// <summary>
		/// Gets the number of files in a directory, 0 if the directory does not exist
		/// </summary>
		/// <param name="directoryPath"></param>
		/// <returns></returns>
		public virtual int GetFileCount(string directoryPath)
		{
			if (DirectoryExists(directoryPath))
			{
				return Directory.GetFiles(directoryPath).Length;
			}

			return 0;
		}

		/// <summary>
		/// If the directory does not exist, will return null
		/// </summary>
		/// <param name="directoryPath"></param>
		/// <returns></returns>
		public virtual FileInfo[] GetFiles(string directoryPath)
		{
			if (!DirectoryExists(directoryPath))
			{
				return null;
			}

			DirectoryInfo directoryInfo = new DirectoryInfo(directoryPath);

			return directoryInfo.GetFiles();
		}

		/// <summary>
		/// If the directory does not exist, will return null
		/// </summary>
		/// <param name="directoryPath"></param>
		/// <param name="searchPattern"></param>
		/// <returns></returns>
		public virtual string[] GetDirectories(string directoryPath,
		                                       string searchPattern = "*")
		{
			if (!DirectoryExists(directoryPath))
			{
				return null;
			}

			return Directory.GetDirectories(directoryPath,
			                                searchPattern);
		}

		#endregion

		#region Constructors

		#endregion

		#region Destructors

		#endregion

		#region Instance Properties

		#endregion

		#region Instance Fields

		private static readonly ILog logger = LogManager.GetLogger(typeof (FileHelperCF));

		#endregion
	}
}
