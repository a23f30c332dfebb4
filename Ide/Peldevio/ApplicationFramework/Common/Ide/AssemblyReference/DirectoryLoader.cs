/*
 * Resolves assemblies by name against the .dll files in a probe directory and in its
 * DesignerMetaData subfolder. Setting ProbeDirectory clears the name-to-path cache and queues the
 * candidate files. A load first tries the cache. On a miss it reads queued files one at a time,
 * caching every name it reads, until one matches under AssemblyNameComparer. The matched path is
 * then loaded through the reflection-only base. Reading AssemblyCache drains the whole queue
 * first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Ide.AssemblyReference
{
	public class DirectoryLoader : ReflectionOnlyLoader
	{
		private string mProbeDirectory;
		private readonly Queue<string> mFilesToAdd;

		/// <summary>
		/// Keyed by assembly name under AssemblyNameComparer, so two names count as the same key
		/// exactly when that comparer says so.
		/// </summary>
		private readonly Dictionary<AssemblyName, string> mAssemblyCache;
		protected IEqualityComparer<AssemblyName> AssemblyNameComparer;

		private const string ProbeDirectoryMeta = "DesignerMetaData";
		private const string AssemblyMetaStuffDllName = "WindowsCE.asmmeta.dll";

		private readonly PathHelper mPathHelper;

		public DirectoryLoader()
		{
			mPathHelper = new PathHelper();
			// This must run before the dictionary below is built, because the dictionary keeps the
			// comparer it is given. The virtual call reaches a subclass override before that
			// subclass's constructor body has run.
			CreateAssemblyNameComparer();
			mFilesToAdd = new Queue<string>();
			mAssemblyCache = new Dictionary<AssemblyName, string>(AssemblyNameComparer);
		}

		public DirectoryLoader(string probeDirectory) : this()
		{
			ProbeDirectory = probeDirectory;
		}

		protected virtual void CreateAssemblyNameComparer()
		{
			AssemblyNameComparer = new AssemblyNameComparer();
		}

		public string AsmMetaProbeDirectory
		{
			get
			{
				// ProbeDirectory must be set first, because Path.Combine throws on null.
				return Path.Combine(mProbeDirectory, ProbeDirectoryMeta);
			}
		}

		public string ProbeDirectory
		{
			get
			{
				return mProbeDirectory;
			}
			set
			{
				// Setting the same path again keeps the cache and the queue as they are, so
				// nothing is probed a second time.
				if (mProbeDirectory == value)
				{
					return;
				}

				mProbeDirectory = value;
				// The cache is cleared before re-queuing, so paths from the old directory cannot
				// satisfy later loads.
				mAssemblyCache.Clear();
				EnqueueReferences();
			}
		}

		public Dictionary<AssemblyName, string> AssemblyCache
		{
			get
			{
				// ToArray forces the lazy iterator to run to its end. Without it, files still in
				// the queue would never reach the dictionary.
				EnqueueUnprobedFiles().ToArray();
				return mAssemblyCache;
			}
		}

		protected override _Assembly Load(string assemblyDisplayName)
		{
			var assemblyName = new AssemblyName(assemblyDisplayName);
			return InternalLoad(assemblyName);
		}

		protected override _Assembly LoadFrom(string assemblyFilePath)
		{
			assemblyFilePath = mPathHelper.TrimUriFilePrefix(assemblyFilePath);
			// The lookup uses the file's assembly name rather than its path. A file outside the
			// probe directory therefore resolves to the probed file with an equal name, or to null
			// if there is none.
			var assemblyName = AssemblyName.GetAssemblyName(assemblyFilePath);
			return InternalLoad(assemblyName);
		}

		private _Assembly InternalLoad(AssemblyName assemblyName)
		{
			_Assembly assembly = null;

			if (TryLoadCachedAssembly(assemblyName, out assembly))
			{
				return assembly;
			}

			if (TryLoadFromUnprobedFile(assemblyName, out assembly))
			{
				return assembly;
			}

			return null;
		}

		private bool TryLoadFromUnprobedFile(AssemblyName assemblyName, out _Assembly assembly)
		{
			assembly = null;
			// The loop stops at the first match, and later files stay queued for the next call.
			// Files read before the match stay cached even though they did not match.
			foreach (var entry in EnqueueUnprobedFiles())
			{
				if (!AssemblyNameComparer.Equals(assemblyName, entry.Key))
				{
					continue;
				}

				// If the base load returns null, the loop still stops and the method reports
				// false.
				assembly = base.LoadFrom(entry.Value);
				break;
			};

			return assembly != null;
		}

		private bool TryLoadCachedAssembly(AssemblyName assemblyName, out _Assembly assembly)
		{
			string path = string.Empty;
			// A cache hit reloads from the stored path every time; the queue is left untouched.
			if (mAssemblyCache.TryGetValue(assemblyName, out path))
			{
				assembly = base.LoadFrom(path);
			}
			else
			{
				assembly = null;
			}

			return assembly != null;
		}

		/// <summary>
		/// Lazy: each file leaves the queue as it is enumerated, and files that cannot be read as
		/// assemblies are dropped for good. A file whose assembly name is already cached under
		/// the comparer is skipped, so the first one found is kept.
		/// </summary>
		private IEnumerable<KeyValuePair<AssemblyName, string>> EnqueueUnprobedFiles()
		{
			while (mFilesToAdd.Count > 0)
			{
				var filePath = mFilesToAdd.Dequeue();

				AssemblyName assemblyName = null;

				try
				{
					assemblyName = AssemblyName.GetAssemblyName(filePath);
				}
				catch (System.Security.SecurityException)
				{
					continue;
				}
				catch (FileLoadException)
				{
					continue;
				}
				catch (BadImageFormatException)
				{
					continue;
				}

				if (mAssemblyCache.ContainsKey(assemblyName))
				{
					continue;
				}

				mAssemblyCache.Add(assemblyName, filePath);
				yield return new KeyValuePair<AssemblyName, string>(assemblyName, filePath);
			}
		}

		private void EnqueueReferences()
		{
			mFilesToAdd.Clear();

			if (!Directory.Exists(ProbeDirectory))
			{
				return;
			}

			// Only the top folder is searched; subfolders are not.
			var fileCandidates = Directory.GetFiles(ProbeDirectory, "*.dll");
			foreach (var candidate in fileCandidates)
			{
				mFilesToAdd.Enqueue(candidate);
			}

			// The metadata folder is optional. Without it, only the main folder's files are
			// queued.
			if (!Directory.Exists(AsmMetaProbeDirectory))
			{
				return;
			}

			// Metadata files are queued after the main folder's files. When both folders hold an
			// equal name, the main folder's file is read first and is the one that stays in the
			// cache.
			var metaCandidates = Directory.GetFiles(AsmMetaProbeDirectory, "*.dll");
			foreach (var metaCandidate in metaCandidates)
			{
				// This is a case-sensitive match on the end of the path.
				if (metaCandidate.EndsWith(AssemblyMetaStuffDllName))
				{
					continue;
				}

				mFilesToAdd.Enqueue(metaCandidate);
			}
		}
	}
}
