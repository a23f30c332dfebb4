using System.Collections.Generic;
using Core.Api.CrossReference.Storage;

namespace Core.Api.CrossReference
{
	/// <summary>
	/// Provides the cross references of one category: creates the finders that collect them and the
	/// rebinder that renames them.
	/// </summary>
	public interface ICrossReferenceProvider
	{
		/// <summary>
		/// The name of the category of the references.
		/// </summary>
		string CategoryName { get; }

		/// <summary>
		/// True when the provider creates finders.
		/// </summary>
		bool SupportsFinding { get; }

		/// <summary>
		/// True when the provider creates a rebinder.
		/// </summary>
		bool SupportsRebinding { get; }

		/// <summary>
		/// True when the references can be validated while the source is not persisted.
		/// </summary>
		bool SupportsUnpersistedValidation { get; }

		/// <summary>
		/// The storage mappings of the item types the provider adds to the stored references.
		/// </summary>
		IEnumerable<XmlStorageMapping> AdditionalXmlStorageMapping { get; }

		bool SupportsCreatingFinderFor(ICrossReferenceItemSourceSignature crossReferenceItemSource);

		ICrossReferenceFinder CreateFinder(ICrossReferenceItemSourceSignature crossReferenceItemSource);

		ICrossReferenceRebinder CreateCrossReferenceRebinder();
	}
}
