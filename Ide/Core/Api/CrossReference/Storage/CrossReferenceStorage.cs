using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Core.Utilities.Assertion;
using Core.Utilities.Reflection;
using log4net;

namespace Core.Api.CrossReference.Storage
{
	/// <summary>
	/// Manages and handles cross reference storing and retrieval for all targets for a specific source provider.
	/// </summary>
	public sealed class CrossReferenceStorage
	{
		/// <summary>
		/// Used to make the linq chain a little bit cleaner in the code below (since C# doesn't support nullable boolean literals)
		/// .
		/// </summary>
		private const bool isNullable = true;

		private readonly CrossReferenceContainerStorage m_CrossReferenceContainerStorage;
		private readonly ICrossReferenceItemSource m_CrossReferenceItemSource;
		private readonly Lazy<XmlSerializer> m_XmlSerializer;
		private readonly ICrossReferenceService m_CrossReferenceService;
		private readonly ICrossReferenceFinder[] m_CrossReferenceFinders;
		private readonly IEnumerable<IDetailedCrossReferenceTargetProvider> m_DetailedCrossReferenceTargetProviders;

		/// <summary>
		/// Serializers are shared across instances and keyed by the ordered set of mappings.
		/// Building an XmlSerializer with attribute overrides generates an assembly that cannot be
		/// unloaded, so an identical set reuses the cached one.
		/// </summary>
		private static readonly Dictionary<DictonaryKey, Lazy<XmlSerializer>> CachedSerializers = new Dictionary<DictonaryKey, Lazy<XmlSerializer>>();

		private static readonly ILog m_Log = LogManager.GetLogger(typeof(CrossReferenceStorage));

		/// <summary>
		/// Initializes a new instance of the <see cref="CrossReferenceStorage"/> class.
		/// </summary>
		/// <param name="crossReferenceItemSource">The cross reference item source.</param>
		/// <param name="crossReferenceService">The cross reference service.</param>
		/// <param name="detailedCrossReferenceTargetProviders">The detailed cross reference target providers.</param>
		public CrossReferenceStorage(ICrossReferenceItemSource crossReferenceItemSource, ICrossReferenceService crossReferenceService, IEnumerable<IDetailedCrossReferenceTargetProvider> detailedCrossReferenceTargetProviders)
		{
			Assert.IsNotNull(crossReferenceItemSource, "The value cannot be null");
			Assert.IsNotNull(crossReferenceService, "The value cannot be null");
			Assert.IsNotNull(detailedCrossReferenceTargetProviders, "The value cannot be null");
			m_CrossReferenceItemSource = crossReferenceItemSource;
			m_CrossReferenceService = crossReferenceService;
			m_CrossReferenceContainerStorage = new CrossReferenceContainerStorage();
			// The serializer depends on the mappings of the providers that support this source, so
			// it is chosen before anything is loaded or saved.
			m_XmlSerializer = GetXmlSerializer();
			// Creating the finders also creates an empty container for each finder's category, so
			// later lookups by category find one.
			m_CrossReferenceFinders = GetInitializedCrossReferenceFinders(crossReferenceService, crossReferenceItemSource);

			// Only include IDTP's that explicity support this source
			var itemSourceInternal = crossReferenceItemSource as ICrossReferenceItemSourceInternal;
			// When the source exposes AllowExaminationBy, only the providers it allows are kept;
			// otherwise every provider is used.
			m_DetailedCrossReferenceTargetProviders = itemSourceInternal == null ? detailedCrossReferenceTargetProviders : detailedCrossReferenceTargetProviders.Where(itemSourceInternal.AllowExaminationBy);
		}

		private Lazy<XmlSerializer> GetXmlSerializer()
		{
			XmlStorageMapping[] xmlStorageMappings = GetXmlStorageMappings().ToArray();
			var key = new DictonaryKey(xmlStorageMappings);
			if (CachedSerializers.ContainsKey(key))
			{
				return CachedSerializers[key];
			}

			Lazy<XmlSerializer> serializer = GetXmlSerializerInternal(xmlStorageMappings);
			CachedSerializers.Add(key, serializer);
			return serializer;
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification="Extra Argument Types is a parameters array, which means it could be null but unlikely")]
		private static Lazy<XmlSerializer> GetXmlSerializerInternal(XmlStorageMapping[] xmlStorageMappings)
		{
			XmlAttributes xmlAttributes = GetXmlAttributes(xmlStorageMappings);

			// Create Xml serializer for CrossReferenceContainer with dynamic XmlAttributeOverrides
			var attrOverrides = new XmlAttributeOverrides();
			// Overrides the XML shape of CrossReferenceContainer.References so its item elements
			// follow the mappings instead of the static attributes.
			attrOverrides.Add(typeof(CrossReferenceContainer), MemberInfoSupport.ExtractPropertyName<CrossReferenceContainer, ReferenceCollection>(crc => crc.References), xmlAttributes);
			Type[] types = xmlStorageMappings.Select(item => item.TargetType).ToArray();
			// Lazy delays the costly serializer construction until the first load or save actually
			// needs it.
			return new Lazy<XmlSerializer>(() => new XmlSerializer(typeof(CrossReferenceContainerStorage), attrOverrides, types, null, null));
		}

		private static XmlAttributes GetXmlAttributes(XmlStorageMapping[] xmlStorageMappings)
		{
			var xmlAttributes = new XmlAttributes();
			xmlAttributes.XmlArray = new XmlArrayAttribute { ElementName = "Items" };
			// The ExternalItem element is always allowed, and untyped mappings share it.
			xmlAttributes.XmlArrayItems.Add(new XmlArrayItemAttribute { ElementName = XmlStorageMapping.ExternalItemConst, IsNullable = isNullable });

			// Each typed mapping binds its own element name to its target type.
			var arrayItemsTypes = xmlStorageMappings.Where(xmlMapping => xmlMapping.AssociateTypeToElementName).Select(xmlMapping => new XmlArrayItemAttribute { ElementName = xmlMapping.ElementName, IsNullable = isNullable, Type = xmlMapping.TargetType }).ToArray();
			// Two typed mappings with the same element name would be ambiguous to the serializer,
			// so element names must be distinct.
			Assert.IsTrue(arrayItemsTypes.Count() == arrayItemsTypes.Distinct((a, b) => a.ElementName.Equals(b.ElementName), a => a.ElementName.GetHashCode()).Count(), "The condition cannot be false");
			foreach (XmlArrayItemAttribute arrayItemsType in arrayItemsTypes)
			{
				xmlAttributes.XmlArrayItems.Add(arrayItemsType);
			}

			ValidateExternalItemUnique(xmlStorageMappings);
			return xmlAttributes;
		}

		private static void ValidateExternalItemUnique(IEnumerable<XmlStorageMapping> xmlStorageMappings)
		{
			// Untyped mappings may only use the shared ExternalItem element name. After removing
			// duplicates, at most that one name may remain.
			var arrayExternalItems = xmlStorageMappings.Where(xmlMapping => !xmlMapping.AssociateTypeToElementName).Distinct(
					(a, b) => a.ElementName.Equals(b.ElementName),
					a => a.ElementName.GetHashCode()).
					Select(xmlMapping =>
					    new XmlArrayItemAttribute
					    	{ElementName = xmlMapping.ElementName, IsNullable = isNullable}).ToArray();

			if (!arrayExternalItems.Any())
			{
				return;
			}

			Assert.IsTrue(arrayExternalItems.Count() == 1, "The condition cannot be false");
			Assert.IsTrue(arrayExternalItems.First().ElementName == XmlStorageMapping.ExternalItemConst, "The condition cannot be false");
		}

		private IEnumerable<XmlStorageMapping> GetXmlStorageMappings()
		{
			// Distinct relies on XmlStorageMapping.Equals, so providers that declare the same
			// mapping contribute it once.
			return m_CrossReferenceService.
					GetAllProviders(item => item.SupportsFinding && item.SupportsCreatingFinderFor(m_CrossReferenceItemSource)).
					SelectMany(item => item.AdditionalXmlStorageMapping).
					Distinct();
		}

		/// <summary>
		/// Gets all the <see cref="ICrossReferenceItem">references</see>.
		/// </summary>
		/// <param name="storageNames">All the storage names (names of the storages needed).</param>
		/// <returns>An enumerable of <see cref="ICrossReferenceItem"/>, possibly empty.</returns>
		public IEnumerable<ICrossReferenceItem> GetReferences(string[] storageNames)
		{
			return
				m_CrossReferenceContainerStorage.CrossReferenceContainers.Where(
						container => storageNames.Contains(container.CategoryName)).SelectMany(container => container.References.OfType<ICrossReferenceItem>());
		}

		/// <summary>
		/// Loads the references from the storage provided.
		/// </summary>
		/// <param name="checkXmlFileValidity">if set to <c>true</c> check XML file validity.</param>
		public void Load(bool checkXmlFileValidity = true)
		{
			XDocument document = null;
			// The file is read only when it parses and, unless the check is skipped, carries a
			// recent enough version.
			if (IsXmlFileValid(checkXmlFileValidity, CrossReferenceContainerStorage.MinimumVersionRequired, out document))
			{
				Load(document);
			}
			else
			{
				// A missing, unreadable or outdated file is rebuilt from the targets and saved,
				// but only for a persisted source.
				if (m_CrossReferenceItemSource.IsPersisted())
				{
					UpdateReferences(_ => true);
					Save();
				}
			}
		}
		
		/// <summary>
		/// Finds the references for the target object.
		/// </summary>
		/// <typeparam name="TTarget">The type of the target.</typeparam>
		/// <typeparam name="TSource">The type of the source.</typeparam>
		/// <param name="target">The target.</param>
		/// <param name="actionToPerform">The action to perform.</param>
		/// <param name="crossReferenceProviderFilter">The cross reference provider filter.</param>
		[SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
		public void FindReferences<TTarget, TSource>(object target, Action<TTarget, string, TSource> actionToPerform, Func<ICrossReferenceProvider, bool> crossReferenceProviderFilter)
		{
			var storageNames = m_CrossReferenceService.GetCategoryNames(crossReferenceProviderFilter).ToArray();
			FindReferences(target, actionToPerform, storageNames);
		}

		/// <summary>
		/// Updates the references by calling Clear and Save.
		/// </summary>
		/// <param name="categoryFilter">The category filter.</param>
		public void UpdateReferences(Func<ICrossReferenceProvider, bool> categoryFilter)
		{
			UpdateReferences<object, object>(categoryFilter, null);
		}

		/// <summary>
		/// Updates the references by calling Clear and Save.
		/// </summary>
		/// <typeparam name="TTarget">The type of the target.</typeparam>
		/// <typeparam name="TSource">The type of the source.</typeparam>
		/// <param name="categoryFilter">The category filter.</param>
		/// <param name="actionToPerform">The action to perform.</param>
		[SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
		public void UpdateReferences<TTarget, TSource>(Func<ICrossReferenceProvider, bool> categoryFilter, Action<TTarget, string, TSource> actionToPerform)
		{
			// Clearing before finding keeps references that no longer exist from surviving the
			// update.
			ClearReferences(categoryFilter);
			FindReferences(m_CrossReferenceItemSource.GetTargets(), actionToPerform, categoryFilter);
		}

		/// <summary>
		/// Saves the references.
		/// </summary>
		public void Save()
		{
			// The write stream is disposed even when serialization throws.
			using (Stream stream = m_CrossReferenceItemSource.GetStreamWrite())
			{
				Save(stream);
			}
		}

		/// <summary>
		/// Gets the <see cref="CrossReferenceContainer"/> with the specified storage name.
		/// </summary>
		public ICrossReferenceContainer this[string storageName]
		{
			get
			{
				return m_CrossReferenceContainerStorage[storageName];
			}
		}

		private void Save(Stream stream)
		{
			m_XmlSerializer.Value.Serialize(stream, m_CrossReferenceContainerStorage);
		}

		private bool IsXmlFileValid(bool checkXmlFileValidity, Version minimumVersion, out XDocument document)
		{
			document = null;
			try
			{
				using (Stream stream = m_CrossReferenceItemSource.GetStreamRead())
				{
					// A null stream means there is nothing stored, which is treated as invalid so
					// the caller rebuilds.
					if (stream == null)
					{
						return false;
					}

					document = XDocument.Load(stream);
				}
			}
			catch (XmlException e)
			{
				m_Log.Error(String.Format(CultureInfo.CurrentCulture, "Unable to load storage for designer named {0}.", m_CrossReferenceItemSource.Name), e);
				return false;
			}
			
			// With the check off, any document that parses is accepted regardless of its version.
			if (!checkXmlFileValidity)
			{
				return true;
			}
		
			XElement rootElement = document.Root;
			if (rootElement == null)
			{
				return false;
			}

			var versionAttribute = rootElement.Attribute("Version");
			if (versionAttribute == null)
			{
				return false;
			}

			return new Version(versionAttribute.Value) >= minimumVersion;
		}

		private void Load(XDocument document)
		{
			XmlReader reader = document.CreateReader();
			// The reader is created from the already parsed document, so the stream is not read a
			// second time.
			Deserialize(serializer => serializer.Deserialize(reader));
		}

		/// <summary>
		/// Finds the references for the targets.
		/// </summary>
		/// <param name="targets">The targets.</param>
		/// <param name="categoryFilter">The category filter.</param>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
		private void FindReferences(IEnumerable targets, Func<ICrossReferenceProvider, bool> categoryFilter)
		{
			FindReferences<object, object>(targets, null, categoryFilter);
		}

		/// <summary>
		/// Finds the references.
		/// </summary>
		/// <typeparam name="TTarget">The type of the target.</typeparam>
		/// <typeparam name="TSource">The type of the source.</typeparam>
		/// <param name="targets">The targets.</param>
		/// <param name="actionToPerform">The action to perform.</param>
		/// <param name="categoryFilter">The category filter.</param>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
		[SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
		public void FindReferences<TTarget, TSource>(IEnumerable targets, Action<TTarget, string, TSource> actionToPerform, Func<ICrossReferenceProvider, bool> categoryFilter)
		{
			var storageNames = m_CrossReferenceService.GetCategoryNames(categoryFilter).ToArray();
			FindReferences(targets, actionToPerform, storageNames);
		}

		/// <summary>
		/// Finds the references.
		/// </summary>
		/// <typeparam name="TTarget">The type of the target.</typeparam>
		/// <typeparam name="TSource">The type of the source.</typeparam>
		/// <param name="target">The target.</param>
		/// <param name="actionToPerform">The action to perform.</param>
		/// <param name="categoryNames">All the storage names (names of the storages needed).</param>
		private void FindReferences<TTarget, TSource> (object target, Action<TTarget, string, TSource> actionToPerform, string[] categoryNames)
		{
			// A fresh visited set per search lets targets reached through several paths be
			// processed only once.
			IDictionary<object, bool> visitedTargets = new Dictionary<object, bool>();
			FindReferences(target, actionToPerform, ref visitedTargets, categoryNames);
		}

        /// <summary>
        /// Finds the references.
        /// </summary>
        /// <typeparam name="TTarget">The type of the target.</typeparam>
        /// <typeparam name="TSource">The type of the source.</typeparam>
        /// <param name="targets">The targets.</param>
        /// <param name="actionToPerform">The action to perform.</param>
        /// <param name="categoryNames">All the storage names (names of the storages needed).</param>
        private void FindReferences<TTarget, TSource>(IEnumerable targets, Action<TTarget, string, TSource> actionToPerform, string[] categoryNames)
        {
            IDictionary<object, bool> visitedTargets = new Dictionary<object, bool>();
            FindReferences(targets, actionToPerform, ref visitedTargets, categoryNames);
        }

        /// <summary>
        /// Finds the references.
        /// </summary>
        /// <typeparam name="TTarget">The type of the target.</typeparam>
        /// <typeparam name="TSource">The type of the source.</typeparam>
        /// <param name="targets">The targets.</param>
        /// <param name="actionToPerform">The action to perform.</param>
        /// <param name="visitedTargets">The visited targets.</param>
        /// <param name="categoryNames">All the storage names (names of the storages needed).</param>
        private void FindReferences<TTarget, TSource>(IEnumerable targets, Action<TTarget, string, TSource> actionToPerform, ref IDictionary<object, bool> visitedTargets, string[] categoryNames)
        {
            foreach (object target in targets)
            {
                FindReferences(target, actionToPerform, ref visitedTargets, categoryNames);
            }
        }

	    /// <summary>
		/// Finds the references.
		/// </summary>
		/// <typeparam name="TTarget">The type of the target.</typeparam>
		/// <typeparam name="TSource">The type of the source.</typeparam>
		/// <param name="target">The target.</param>
		/// <param name="actionToPerform">The action to perform.</param>
		/// <param name="visitedTargets">The visited targets.</param>
		/// <param name="categoryNames">The finders to be used.</param>
		private void FindReferences<TTarget, TSource>(object target, Action<TTarget, string, TSource> actionToPerform, ref IDictionary<object, bool> visitedTargets, string[] categoryNames)
		{
			// A target that has already been fully processed in this search is skipped.
			if (visitedTargets.ContainsKey(target))
			{
				return;
			}

			IEnumerable<ICrossReferenceFinder> crossReferenceFinders = m_CrossReferenceFinders.Where(finder => categoryNames.Contains(finder.CategoryName));
			foreach (ICrossReferenceFinder crossReferenceFinder in crossReferenceFinders)
			{
				// Each finder's category has a container, created in the constructor or after
				// deserialization.
				crossReferenceFinder.FindReferences(m_CrossReferenceContainerStorage[crossReferenceFinder.CategoryName], target, actionToPerform);
			}

			// Detailed targets are searched with the same visited set, so shared details are
			// processed once.
			FindReferencesOnDetails(target, actionToPerform, ref visitedTargets, categoryNames);

			visitedTargets.Add(target, true);
		}

		private void FindReferencesOnDetails<TTarget, TSource>(object target, Action<TTarget, string, TSource> actionToPerform, ref IDictionary<object, bool> visitedTargets, string[] categoryNames)
		{
			foreach (IDetailedCrossReferenceTargetProvider detailedCrossReferenceTargetProvider in m_DetailedCrossReferenceTargetProviders)
			{
				IEnumerable detailedTargets = detailedCrossReferenceTargetProvider.GetDetailedTargets(target);
				foreach (object detailedComponent in detailedTargets)
				{
					FindReferences(detailedComponent, actionToPerform, ref visitedTargets, categoryNames);
				}
			}
		}

		private void ClearReferences(Func<ICrossReferenceProvider, bool> categoryFilter)
		{
			// Only containers whose category belongs to a provider accepted by the filter are
			// emptied.
			string[] storageNames = (m_CrossReferenceService.GetAllProviders(categoryFilter).Select(item => item.CategoryName)).ToArray();
			foreach (ICrossReferenceContainer container in m_CrossReferenceContainerStorage.CrossReferenceContainers)
			{
				if (storageNames.Contains(container.CategoryName))
				{
					container.ClearReferences();
				}
			}
		}

		/// <summary>
		/// Clears all references.
		/// </summary>
		public void ClearAllReferences()
		{
			ClearReferences(_ => true);
		}

		private ICrossReferenceFinder[] GetInitializedCrossReferenceFinders(ICrossReferenceService crossReferenceService, ICrossReferenceItemSource crossReferenceItemSource)
		{
			// Materialized once so the finders are created a single time and can be enumerated
			// repeatedly.
			var result = CreateSupportedCrossReferenceFinders(crossReferenceService, crossReferenceItemSource).ToArray();
			foreach (ICrossReferenceFinder crossReferenceFinder in result)
			{
				m_CrossReferenceContainerStorage.InitCrossReferenceContainerForCategoryName(crossReferenceFinder.CategoryName);
			}

			return result;
		}

		private static IEnumerable<ICrossReferenceFinder> CreateSupportedCrossReferenceFinders(ICrossReferenceService crossReferenceService, ICrossReferenceItemSource crossReferenceItemSource)
		{
			return crossReferenceService.CreateSupportedFinders(crossReferenceItemSource);
		}

		private void RelateStorageToMatchingFinder(CrossReferenceContainerStorage crossReferenceContainerStorage)
		{
			foreach (ICrossReferenceFinder crossReferenceFinder in m_CrossReferenceFinders)
			{
				crossReferenceContainerStorage.InitCrossReferenceContainerForCategoryName(crossReferenceFinder.CategoryName);
			}
		}

		private void Deserialize(Func<XmlSerializer, object> deserializer)
		{
			CrossReferenceContainerStorage crossReferenceContainerStorage = null;
			// Any result that is not a CrossReferenceContainerStorage leaves the current contents
			// untouched.
			crossReferenceContainerStorage = deserializer(m_XmlSerializer.Value) as CrossReferenceContainerStorage;
			if (crossReferenceContainerStorage == null)
			{
				return;
			}

			// Loaded containers replace the current ones rather than being merged with them.
			m_CrossReferenceContainerStorage.Clear();
			m_CrossReferenceContainerStorage.CrossReferenceContainers.AddRange(crossReferenceContainerStorage.CrossReferenceContainers);
			// Finders whose category was absent from the file still get an empty container.
			RelateStorageForCrossReferenceContainersNotDeserialized(crossReferenceContainerStorage);
			RelateStorageToMatchingFinder(crossReferenceContainerStorage);
		}

		/// <summary>
		/// Creates empty CrossReferenceContainers for CrossReferenceContainers associated with a finder, but not found in the loadedCrossReferenceContainerStorage.
		/// </summary>
		/// <param name="loadedCrossReferenceContainerStorage">The loaded cross reference container storage.</param>
		private void RelateStorageForCrossReferenceContainersNotDeserialized(CrossReferenceContainerStorage loadedCrossReferenceContainerStorage)
		{
			// Distinct before ToDictionary prevents a duplicate key exception when the file
			// repeats a category.
			Dictionary<string, string> existingCategoryNames = loadedCrossReferenceContainerStorage.CrossReferenceContainers.Select(item => item.CategoryName).Distinct().ToDictionary(name => name, name => name);
			foreach (ICrossReferenceFinder crossReferenceFinder in m_CrossReferenceFinders.Where(item => !existingCategoryNames.ContainsKey(item.CategoryName)))
			{
				m_CrossReferenceContainerStorage.InitCrossReferenceContainerForCategoryName(crossReferenceFinder.CategoryName);
			}
		}

		/// <summary>
		/// Used for the dictionary
		/// </summary>
		private sealed class DictonaryKey
		{
			[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
			public DictonaryKey(XmlStorageMapping[] xmlStorageMappings)
			{
				Assert.IsNotNull(xmlStorageMappings, "The value cannot be null");
				XmlStorageMappings = xmlStorageMappings;
			}

			public XmlStorageMapping[] XmlStorageMappings { get; private set; }

			public override int GetHashCode()
			{
				// XOR makes the hash independent of order, while Equals compares in order; equal
				// keys still hash alike.
				return XmlStorageMappings.Aggregate(0, (accumulated, t) => accumulated ^ t.GetHashCode());
			}

			public override bool Equals(object obj)
			{
				var objAsDictionaryKey = obj as DictonaryKey;
				if (objAsDictionaryKey == null)
				{
					return true;
				}

				return XmlStorageMappings.SequenceEqual(objAsDictionaryKey.XmlStorageMappings);
			}
		}
	}
}
