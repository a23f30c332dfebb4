/*
 * Collects translatable system texts from the resources embedded in the assemblies loaded into the
 * current application domain. An assembly is scanned only if it carries a system-texts attribute
 * that the target allows. In each such assembly, every .resources file not on the file blacklist
 * is read, and each non-empty string value whose key passes the key filter becomes a resource
 * item. An optional XML file in the configurations folder, read once at construction, supplies
 * both blacklists. The collected list is sorted by Category, descending, before it is returned.
 */
using log4net;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Xml.Linq;
using Core.Api.ProjectTarget;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
	public class AssemblyResourceReader
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(AssemblyResourceReader));
		private const string SYSTEM_TEXTS_BLACKLIST_FILE = "SystemTextsBlacklist.xml";
		/// <summary>
		/// Both blacklists stay null when the blacklist file does not exist, and the filters treat
		/// null as an empty list.
		/// </summary>
		private List<string> systemItemKeysBlacklist;
		private List<string> assemblyResourceFilesBlacklist;
		private readonly ITarget target;

		public AssemblyResourceReader(ITarget target)
		{
			this.target = target;
			InitializeBlacklists();
		}

		private bool IsResourceFileCandidate(string resourceName)
		{
			if (Path.GetExtension(resourceName) == ".resources")
			{
				// When no blacklist file exists this list stays null and every resource file is
				// accepted.
				if (assemblyResourceFilesBlacklist == null || !assemblyResourceFilesBlacklist.Contains(resourceName))
				{
					return true;
				}
			}

			return false;
		}

		private bool IsNonEmptyString(object value)
		{
			if (value == null) return false;
			if (!(value is string)) return false;
			return !string.IsNullOrEmpty((string)value);
		}

		private bool IsCommonPeldevioString(object value)
		{
			if (!(value is string)) return false;
			if (string.IsNullOrEmpty((string)value)) return false;
			// Keys on the blacklist are skipped, and so are keys that start with "Peldevio." (case
			// sensitive).
			if (systemItemKeysBlacklist != null && systemItemKeysBlacklist.Contains((string)value)) return false;
			return !((string)value).StartsWith("Peldevio.");
		}

		/// <summary>
		/// Returns null, after logging, when the stream cannot be read as a resources file; Extract
		/// then skips that file.
		/// </summary>
		private ResourceReader GetResourceReader(Stream unmanagedResourceStream)
		{
			try
			{
				return new ResourceReader(unmanagedResourceStream);
			}
			catch (Exception ex)
			{
				logger.Error("GetResourceReader-Exception: \n", ex);
			}
			return null;
		}

		private bool IsAssemblyContainsSystemTexts(Assembly assembly)
		{
			bool returnValue;

			// Reading attributes can fail when a dependent assembly or type cannot be loaded; such
			// assemblies are logged and treated as having no texts.
			try
			{
				// The CF attribute qualifies an assembly for every target, while the other
				// attribute counts only when the target is not WPForms. The non-short-circuit |
				// still evaluates both operands.
				returnValue = (assembly.GetCustomAttributes(typeof(AssemblyContainsSystemTextsCFAttribute), false).Length > 0) |
				              ((target.Id != Core.Api.ProjectTarget.TargetIdConst.WPForms) &&
				               (assembly.GetCustomAttributes(typeof(AssemblyContainsSystemTextsAttribute), false).Length > 0));
			}
			catch (FileNotFoundException ex)
			{
				logger.Error(string.Format("IsAssemblyContainsSystemTexts failed for: {0}", assembly.CodeBase), ex);
				return false;
			}
			catch (TypeLoadException ex)
			{
				logger.Error(string.Format("IsAssemblyContainsSystemTexts failed for: {0}", assembly.CodeBase), ex);
				return false;
			}

			return returnValue;
		}

		private void Extract(Assembly assembly, IResourceItemList<IResourceItem> resourceItemList)
		{
			string[] manifestResourceFiles = assembly.GetManifestResourceNames();
			for (int j = 0; j < manifestResourceFiles.Length; j++)
			{
				if (IsResourceFileCandidate(manifestResourceFiles[j]))
				{
					ResourceReader resourceReader = GetResourceReader(assembly.GetManifestResourceStream(manifestResourceFiles[j]));
					// using accepts a null reader, in which case disposal is simply skipped.
					using (resourceReader)
					{
						if (resourceReader != null)
						{
							IDictionaryEnumerator resourceEnumerator = resourceReader.GetEnumerator();
							using (resourceEnumerator as IDisposable)
							{
								while (resourceEnumerator.MoveNext())
								{
									DictionaryEntry resourceItem = (DictionaryEntry) resourceEnumerator.Current;
									if (IsNonEmptyString(resourceItem.Value))
									{
										if (IsCommonPeldevioString(resourceItem.Key))
										{
											// The value is passed as both arguments, so the
											// resource key only decides whether the entry is
											// taken. Duplicate values are handed to AddUnique.
											var item = new ResourceItem((string) resourceItem.Value, resourceItem.Value);
											resourceItemList.AddUnique(item);
										}
									}
								}
							}
						}
					}
				}
			}
		}

		public IResourceItemList<IResourceItem> GetSystemResourceItems()
		{
			IResourceItemList<IResourceItem> resourceItemList = new ResourceItemList<ResourceItem, IResourceItem>();
			Assembly[] assemblyArray = AppDomain.CurrentDomain.GetAssemblies();
			// Any exception stops the scan and is swallowed, so the caller gets whatever was
			// collected up to that point, possibly unsorted.
			try
			{
				for (int i = 0; i < assemblyArray.Length; i++)
				{
					Assembly currentAssembly = assemblyArray[i];
					if (IsAssemblyContainsSystemTexts(currentAssembly))
					{
						Extract(currentAssembly, resourceItemList);
					}
				}

				resourceItemList.ApplySort(TypeDescriptor.GetProperties(typeof(IResourceItem))["Category"], ListSortDirection.Descending);
			}
			catch (Exception)
			{
			}

			return resourceItemList;
		}

		private void InitializeBlacklists()
		{
			string userConfigPath = Path.Combine(PeldevioApplication.ConfigurationsPath, SYSTEM_TEXTS_BLACKLIST_FILE);
			// With no file, both blacklists remain null. When the file exists it must contain both
			// sections, because a missing element or attribute makes this throw out of the
			// constructor.
			if (!File.Exists(userConfigPath)) return;

			var doc = XElement.Load(userConfigPath);
			var resourceElementKeysBlacklist = doc.Element("ResourceElementKeysBlacklist").Elements("ResourceElementKey");
			systemItemKeysBlacklist = resourceElementKeysBlacklist.Select(key => key.Attribute("Key").Value).ToList();

			var resourceFilesBlacklist = doc.Element("ResourceFilesBlacklist").Elements("ResourceFile");
			assemblyResourceFilesBlacklist = resourceFilesBlacklist.Select(key => key.Attribute("Name").Value).ToList();
		}
	}
}
