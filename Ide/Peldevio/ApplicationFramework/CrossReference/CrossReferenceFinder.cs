using Core.Api.CrossReference;
using Core.Api.Service;
using System;
using System.Diagnostics;

namespace Peldevio.ApplicationFramework.CrossReference
{
	/// <summary>
	/// Abstract base class for the broad range of cross reference finders. The cross reference finders are expected to be installed with the Service Locator DI container.
	/// </summary>
	public abstract class CrossReferenceFinder : ICrossReferenceFinder
	{
		/// <inheritdoc/>
		string ICrossReferenceFinder.CategoryName
		{
			// DebuggerStepThrough makes the debugger step over this accessor.
			[DebuggerStepThrough]
			get { return CategoryName; }
		}

		/// <summary>
		/// Category name string for the cross reference feature.
		/// </summary>
		public string CategoryName { get; private set; }

		/// <inheritdoc/>
		[DebuggerStepThrough]
		void ICrossReferenceFinder.FindReferences<TTarget, TSource>
		(
			ICrossReferenceContainerSignature storageContainer,
			object target,
			Action<TTarget, string, TSource> actionToPerform
		)
		{
			// Forwards to the public abstract method, so derived classes implement the search only
			// once.
			FindReferences(storageContainer, target, actionToPerform);
		}

		/// <inheritdoc/>
		public abstract void FindReferences<TTarget, TSource>
		(
			ICrossReferenceContainerSignature storageContainer,
			object target,
			Action<TTarget, string, TSource> actionToPerform
		);

		/// <summary>
		/// CategoryNameConstructor
		/// </summary>
		/// <param name="categoryName">
		/// string represents the name of the category.
		/// </param>
		protected CrossReferenceFinder(string categoryName)
		{
			// Any string is stored as given, including null or empty; it is fixed after
			// construction because the setter is private.
			CategoryName = categoryName;
		}
	}
}
