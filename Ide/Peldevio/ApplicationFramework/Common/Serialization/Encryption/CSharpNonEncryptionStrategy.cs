/*
 * Reads and writes C# scripts as ordinary files through FileHelper, exposing the same interface as
 * the encrypting strategy. The build decryption steps are no-ops because nothing is ever
 * encrypted.
 */
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Peldevio.ApplicationFramework.Common.Serialization.Encryption
{
	public class CSharpNonEncryptionStrategy : ICSharpSerializationEncryptionStrategy, IEncryptionStrategyBase
	{
		private readonly FileHelper _fileHelper;

		private FileHelper FileHelper => _fileHelper;

		/// <summary>
		/// Creates its own plain FileHelper when none is given.
		/// </summary>
		public CSharpNonEncryptionStrategy()
			: this(new FileHelper())
		{
		}

		public CSharpNonEncryptionStrategy(FileHelper file)
		{
			_fileHelper = file;
		}

		public void SaveScriptFile(string csFilename, string fileContents)
		{
			FileHelper.WriteAllText(csFilename, fileContents);
		}

		public void SaveScriptFile(string csFilename, string fileContents, Encoding encoding)
		{
			FileHelper.WriteAllText(csFilename, fileContents, encoding);
		}

		public string LoadScriptFile(string csFilename)
		{
			// Loading is delegated entirely to TryReadAllText, including what it returns for a
			// missing or unreadable file.
			return FileHelper.TryReadAllText(csFilename, 3);
		}

		public Stream GetScriptReadStream(string csFilename)
		{
			return FileHelper.Open(csFilename, FileMode.Open, FileAccess.Read);
		}

		public bool DoesScriptExist(string csFilename)
		{
			return FileHelper.Exists(csFilename);
		}

		public void DeleteUnencryptedBuildFiles()
		{
		}

		public void DecryptFilesForBuild(params string[] path)
		{
		}

		public DateTime GetScriptLastWriteTime(string csFilename)
		{
			return FileHelper.GetLastWriteTime(csFilename);
		}

		public bool StrategyIsEncrypted => false;

		public IEnumerable<string> GetScriptsFromDirectory(string directoryName)
		{
			// Lists "*.cs" straight from the file system through Directory, not through the
			// injected FileHelper.
			return Directory.GetFiles(directoryName, "*.cs");
		}
	}
}
