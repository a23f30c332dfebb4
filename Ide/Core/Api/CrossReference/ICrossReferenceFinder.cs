using System;

namespace Core.Api.CrossReference
{
	/// <summary>
	/// Finds the references of one category in a target object and stores them in a container.
	/// </summary>
	public interface ICrossReferenceFinder
	{
		/// <summary>
		/// The name of the category the finder's references belong to.
		/// </summary>
		string CategoryName { get; }

		/// <summary>
		/// Adds the references found in target to storageContainer; actionToPerform is called for each
		/// reference found.
		/// </summary>
		void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, object target, Action<TTarget, string, TSource> actionToPerform);
	}
}
