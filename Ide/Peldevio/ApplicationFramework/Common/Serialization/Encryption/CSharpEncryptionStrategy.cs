/*
 * Stores C# script files encrypted with TripleDES as "<name>.cs.enc" beside where the plain
 * "<name>.cs" would be, and falls back to the plain file wherever no encrypted copy exists. Reads,
 * writes and existence checks map each script name to its ".enc" path first. For a build,
 * DecryptFilesForBuild writes decrypted copies next to the encrypted files and records them in a
 * shared list. DeleteUnencryptedBuildFiles should be called afterwards to remove those copies and
 * empty the list.
 */
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace Peldevio.ApplicationFramework.Common.Serialization.Encryption
{
	public class CSharpEncryptionStrategy : ICSharpSerializationEncryptionStrategy, IEncryptionStrategyBase
	{
		/// <summary>
		/// Every encryptor and decryptor comes from this one static instance, so all instances
		/// share its key and settings.
		/// </summary>
		private static readonly TripleDES s_SymmetricAlgorithm;

		/// <summary>
		/// Plaintext files written by DecryptFile; DeleteUnencryptedBuildFiles deletes these and
		/// only these.
		/// </summary>
		private readonly IList<string> _buildFilePaths;

		private readonly FileHelper _fileHelper;

		private readonly DirectoryHelper _directoryHelper;

		private readonly Func<string, FileMode, FileAccess, System.IO.Stream> _fileStreamProvider;

		private FileHelper FileHelper => _fileHelper;

		private DirectoryHelper DirectoryHelper => _directoryHelper;

		private Func<string, FileMode, FileAccess, System.IO.Stream> FileStreamProvider => _fileStreamProvider;

		/// <summary>
		/// Appends rather than replaces the extension, e.g. "Foo.cs" becomes "Foo.cs.enc".
		/// </summary>
		private string NormalizeEncryptedScriptFilePath(string csFilename)
		{
			return csFilename + ".enc";
		}

		// The integrator tools create the strategy without arguments: the plain file and directory helpers and file streams.
		public CSharpEncryptionStrategy()
			: this(new FileHelper(), new DirectoryHelper(), (path, mode, access) => new FileStream(path, mode, access))
		{
		}

		/// <summary>
		/// All encrypted reads and writes go through the stream provider, while existence checks,
		/// plain reads, timestamps and deletes go through the helpers.
		/// </summary>
		public CSharpEncryptionStrategy(FileHelper file, DirectoryHelper directory, Func<string, FileMode, FileAccess, System.IO.Stream> fileStreamProvider)
		{
			_fileHelper = file;
			_buildFilePaths = new List<string>();
			_directoryHelper = directory;
			_fileStreamProvider = fileStreamProvider;
		}

		/// <summary>
		/// Streams file bytes through the decryptor and reads the result as text; a missing file or
		/// bad cipher text surfaces as an exception to the caller.
		/// </summary>
		protected string DecryptFileData(string encryptedFilename)
		{
			using (ICryptoTransform cryptoTransform = s_SymmetricAlgorithm.CreateDecryptor())
			{
				using (System.IO.Stream pInStream = FileStreamProvider(encryptedFilename, FileMode.Open, FileAccess.Read))
				{
					using (CryptoStream pInStreamCS = new CryptoStream(pInStream, cryptoTransform, CryptoStreamMode.Read))
					{
						using (System.IO.StreamReader streamReader = new System.IO.StreamReader(pInStreamCS))
						{
							return streamReader.ReadToEnd();
						}
					}
				}
			}
		}

		protected void DecryptFile(string encryptedFilename)
		{
			try
			{
				// Drops only the last extension, e.g. "src/Foo.cs.enc" becomes "src/Foo.cs",
				// overwriting any plain file already there.
				string path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(encryptedFilename), System.IO.Path.GetFileNameWithoutExtension(encryptedFilename));
				string path2 = DecryptFileData(encryptedFilename);
				FileHelper.WriteAllText(path, path2);
				// Recorded only after the write succeeds, so a file that fails to decrypt is
				// neither written nor tracked.
				_buildFilePaths.Add(path);
			}
			catch (CryptographicException)
			{
			}
		}

		public void SaveScriptFile(string csFilename, string fileContents)
		{
			// An empty script is stored as a single newline, so loading it back yields "\n" rather
			// than "".
			if (fileContents == "")
			{
				fileContents = "\n";
			}
			string path = NormalizeEncryptedScriptFilePath(csFilename);
			using (ICryptoTransform cryptoTransform = s_SymmetricAlgorithm.CreateEncryptor())
			{
				using (System.IO.Stream pInStream = FileStreamProvider(path, FileMode.Create, FileAccess.Write))
				{
					using (CryptoStream pInStreamCS = new CryptoStream(pInStream, cryptoTransform, CryptoStreamMode.Write))
					{
						using (System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(pInStreamCS))
						{
							streamWriter.Write(fileContents);
						}
					}
				}
			}
		}

		public void SaveScriptFile(string csFilename, string fileContents, Encoding encoding)
		{
			SaveScriptFile(csFilename, fileContents);
		}

		public string LoadScriptFile(string csFilename)
		{
			// Falls back in order: the encrypted copy, then the plain file, then an empty string
			// if both reads fail for any reason.
			string path = NormalizeEncryptedScriptFilePath(csFilename);
			try
			{
				return DecryptFileData(path);
			}
			catch
			{
				try
				{
					return FileHelper.ReadAllText(csFilename);
				}
				catch
				{
					return string.Empty;
				}
			}
		}

		public System.IO.Stream GetScriptReadStream(string csFilename)
		{
			string encryptedFilePath = NormalizeEncryptedScriptFilePath(csFilename);
			// The check is on the ".enc" path only; if it is absent the plain file is opened and
			// may throw if that is missing too.
			if (!FileHelper.Exists(encryptedFilePath))
			{
				return FileHelper.Open(csFilename, FileMode.Open, FileAccess.Read);
			}
			System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
			// The writer is flushed but not disposed, because disposing it would close the memory
			// stream being returned; the position is rewound so callers read from the start.
			System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(memoryStream);
			streamWriter.Write(DecryptFileData(encryptedFilePath));
			streamWriter.Flush();
			memoryStream.Position = 0L;
			return memoryStream;
		}

		public bool DoesScriptExist(string csFilename)
		{
			if (!FileHelper.Exists(NormalizeEncryptedScriptFilePath(csFilename)))
			{
				return FileHelper.Exists(csFilename);
			}
			return true;
		}

		public void DeleteUnencryptedBuildFiles()
		{
			// Files that were already removed depend on FileHelper.Delete's behaviour; the list is
			// cleared either way, so a second call does nothing.
			foreach (string buildFilePath in _buildFilePaths)
			{
				FileHelper.Delete(buildFilePath);
			}
			_buildFilePaths.Clear();
		}

		private static string EncryptedFileSearchPattern => "*.cs.enc";

		/// <summary>
		/// Searches only the top level of each given directory, as far as DirectoryHelper.GetFiles
		/// does; undecryptable files are skipped silently.
		/// </summary>
		public void DecryptFilesForBuild(params string[] paths)
		{
			string encryptedFileSearchPattern = EncryptedFileSearchPattern;
			foreach (string path in paths)
			{
				string[] files = DirectoryHelper.GetFiles(path, encryptedFileSearchPattern);
				int index = 0;
				while (index < files.Length)
				{
					DecryptFile(files[index]);
					index++;
				}
			}
		}

		public DateTime GetScriptLastWriteTime(string csFilename)
		{
			string path = NormalizeEncryptedScriptFilePath(csFilename);
			// Uses the encrypted file's timestamp when it exists, otherwise the plain file's.
			return FileHelper.GetLastWriteTime(FileHelper.Exists(path) ? path : csFilename);
		}

		public bool StrategyIsEncrypted => true;

		public IEnumerable<string> GetScriptsFromDirectory(string directoryName)
		{
			string encryptedScriptFileSearchPattern = EncryptedFileSearchPattern;
			// Stripping ".enc" turns "Foo.cs.enc" back into "Foo.cs", so results are script names
			// in the same form callers pass in.
			IEnumerable<string> encryptedScripts = DirectoryHelper.GetFiles(directoryName, encryptedScriptFileSearchPattern).Select(o => Path.ChangeExtension(o, null));
			// A plain file with an encrypted sibling is left out, so each script appears once and
			// the encrypted copy wins.
			IEnumerable<string> unencryptedScripts = from o in DirectoryHelper.GetFiles(directoryName, "*.cs")
				where FileHelper.Exists(o + ".enc") == false
				select o;
			return encryptedScripts.Concat(unencryptedScripts);
		}
	}
}
