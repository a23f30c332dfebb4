/*
 * Looks up a localized string by trying resource managers in order, first the overridable
 * GetResourceManager and then one built from the given type. If neither finds it, the name itself
 * is returned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using log4net;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public class LocalizationHelperCF
    {
		private static readonly ILog log = LogManager.GetLogger(typeof(LocalizationHelperCF));

		private IEnumerable<ResourceManager> GetResourceManagers(Type type)
		{
			// Yielded lazily, so the type-based ResourceManager is only created if the first
			// manager finds nothing.
			yield return GetResourceManager(type);
			yield return new ResourceManager(type);
		}

		[DebuggerStepThrough]
		public string LookupLocalizedResourceName(Type type, string resourceName)
        {
			foreach(var resourceManager in GetResourceManagers(type))
			{
				// Blank names skip every manager and are returned unchanged.
				if (resourceName.Trim() == "")
					continue;

				try
				{
					var localizedResourceName = resourceManager.GetString(resourceName);
					// An empty localized value counts as a miss, so the loop moves on to the next
					// manager.
					if (!string.IsNullOrEmpty(localizedResourceName))
						return localizedResourceName;
				}
				catch (MissingManifestResourceException ex)
				{
					log.Error(string.Format("MissingManifestResourceException during identifying a string with name {0} in type {1} was thrown.", type.FullName, resourceName), ex);
				}
			}

			//If no resource name was found, use the real resource name instead
			return resourceName;
		}

		protected virtual ResourceManager GetResourceManager(Type type)
		{
			return TextsCF.ResourceManager;
		}
    }
}
