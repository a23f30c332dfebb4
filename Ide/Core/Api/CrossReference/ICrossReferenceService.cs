using System;
using System.Collections.Generic;

namespace Core.Api.CrossReference
{
	/// <summary>
	/// The project's cross references: the registered providers, their categories, the finders for
	/// an item source and the stored references.
	/// </summary>
	public interface ICrossReferenceService
	{
		/// <summary>
		/// The references of the given categories (all categories when none is given) in every item source.
		/// </summary>
		IEnumerable<T> GetReferences<T>(params string[] categoryFilter) where T : class, ICrossReferenceItem;

		IEnumerable<ICrossReferenceFinder> CreateSupportedFinders(ICrossReferenceItemSource itemSource);

		IEnumerable<ICrossReferenceProvider> GetAllProviders(Func<ICrossReferenceProvider, bool> predicate);

		IEnumerable<string> GetCategoryNames(Func<ICrossReferenceProvider, bool> filter);

		IEnumerable<string> GetCategoryNames();
	}
}
