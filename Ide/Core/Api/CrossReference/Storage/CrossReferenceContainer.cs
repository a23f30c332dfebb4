using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace Core.Api.CrossReference.Storage
{
	/// <summary>
	/// Contains the list of references for a given category.
	/// </summary>
	public sealed class CrossReferenceContainer : ICrossReferenceContainer
	{
		/// <summary>
		/// Items are held as object so the XML serializer can write every mapped type.
		/// GetReferences returns only the items that are ICrossReferenceItem.
		/// </summary>
		private readonly ReferenceCollection m_CrossReferenceItems;

		/// <summary>
		/// Used for serialization.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "This is a serialization constructor")]
		internal CrossReferenceContainer()
		{
			// XmlSerializer calls this constructor, and the collection must exist before it fills
			// References in place.
			m_CrossReferenceItems = new ReferenceCollection();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CrossReferenceContainer"/> class.
		/// </summary>
		/// <param name="categoryName">Name of the category.</param>
		public CrossReferenceContainer(string categoryName) : this()
		{
			CategoryName = categoryName;
		}

		/// <summary>
		/// Gets the cross reference item at the specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>A <see cref="ICrossReferenceItem"/>.</returns>
		[XmlIgnore]
		private ICrossReferenceItem this[int index]
		{
			get
			{
				// The cast throws if the stored item is not an ICrossReferenceItem; an index
				// outside 0 to Count-1 throws ArgumentOutOfRangeException.
				return (ICrossReferenceItem)References[index];
			}
		}

		/// <summary>
		/// Gets the name of the category.
		/// </summary>
		/// <value>The name of the category.</value>
		[XmlAttribute(AttributeName = "Name")]
		public string CategoryName { get; set; }

		private void ClearReferences()
		{
			m_CrossReferenceItems.Clear();
		}

		/// <summary>
		/// Gets the references.
		/// </summary>
		/// <value>The references.</value>
		public ReferenceCollection References
		{
			// There is no setter. XmlSerializer adds deserialized items to this same instance, so
			// the field can stay readonly.
			get { return m_CrossReferenceItems; }
		}

		/// <summary>
		/// Adds the reference.
		/// </summary>
		/// <param name="item">The item.</param>
		public void AddReference(ICrossReferenceItem item)
		{
			m_CrossReferenceItems.Add(item);
		}

		#region ICrossReferenceContainer implementation

		string ICrossReferenceContainer.CategoryName
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return CategoryName;
			}
		}

		[System.Diagnostics.DebuggerStepThrough]
		void ICrossReferenceContainer.ClearReferences()
		{
			ClearReferences();
		}
		[System.Diagnostics.DebuggerStepThrough]
		void ICrossReferenceContainerSignature.AddReference(ICrossReferenceItem item)
		{
			AddReference(item);
		}
		int ICrossReferenceContainer.Count()
		{
			return m_CrossReferenceItems.Count;
		}
		ICrossReferenceItem ICrossReferenceContainer.this[int index]
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this[index];
			}
		}

		#endregion ICrossReferenceContainer implementation
	}
}
