using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace Core.Api.CrossReference.Storage
{
	/// <summary>
	/// Manages an instance of <see cref="CrossReferenceContainer"/>. 
	/// </summary>
	[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Instanced by the serializer")]
	[SuppressMessage("Microsoft.Design", "CA1058", Justification = "This type is passed to a serializer")]
	[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "This type is passed to a serializer")]
	[XmlRoot("CrossReferences")]
	public class CrossReferenceContainerStorage
	{
		/// <summary>
		/// The minimum version required for the storage.
		/// </summary>
		public static readonly Version MinimumVersionRequired = new Version("1.30.330.0");

		private Collection<CrossReferenceContainer> m_CrossReferenceContainers;

		/// <summary>
		/// Initializes a new instance of the <see cref="CrossReferenceContainerStorage"/> class.
		/// </summary>
		public CrossReferenceContainerStorage()
		{
			m_CrossReferenceContainers = new Collection<CrossReferenceContainer>();
			// The version is stamped at construction. It is written as the Version attribute, and
			// on load it is compared with MinimumVersionRequired to decide whether the file is
			// rebuilt.
			SetCurrentVersion();
		}

		/// <summary>
		/// Gets the version.
		/// </summary>
		[XmlAttribute(AttributeName = "Version")]
		public string Version { get; set; }

		/// <summary>
		/// Gets the cross reference containers.
		/// </summary>
		/// <value>The cross reference containers.</value>
		[XmlArray(ElementName = "Categories")]
		[XmlArrayItem(ElementName = "Category")]
		public Collection<CrossReferenceContainer> CrossReferenceContainers
		{
			// There is no setter; the serializer fills this collection in place.
			get { return m_CrossReferenceContainers; }
		}

		internal CrossReferenceContainer InitCrossReferenceContainerForCategoryName(string categoryName)
		{
			// An existing container is returned, so each category name maps to at most one
			// container.
			CrossReferenceContainer result = this[categoryName];
			if (result != null)
			{
				return result;
			}

			result = new CrossReferenceContainer(categoryName);
			CrossReferenceContainers.Add(result);
			return result;
		}

		/// <summary>
		/// Gets the <see cref="CrossReferenceContainer"/> with the specified container name.
		/// </summary>
		[XmlIgnore]
		internal CrossReferenceContainer this[string containerName]  
		{
			get
			{
				// Returns the first container with an exactly equal name, or null when there is
				// none.
				return CrossReferenceContainers.FirstOrDefault(container => container.CategoryName == containerName);
			}
		}

		/// <summary>
		/// Clears the containers.
		/// </summary>
		public void Clear()
		{
			CrossReferenceContainers.Clear();
		}

		private void SetCurrentVersion()
		{
			// GetEntryAssembly returns null when no managed entry assembly exists. The minimum
			// version is used then, so a file saved there still passes the version check.
			Assembly entryAssembly = Assembly.GetEntryAssembly();
			if (entryAssembly == null)
			{
				Version = MinimumVersionRequired.ToString();
				return;
			}
	
			Version version = entryAssembly.GetName().Version;
			Version = version.ToString();
		}
	}
}
