using System.Diagnostics.CodeAnalysis;

namespace Core.Api.CrossReference
{
	/// <summary>
	/// Used for identifying the type.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1716", Justification = "Another namespace implements a class with the same name, hence the prefix")]
	public interface ICrossReferenceContainer : ICrossReferenceContainerSignature
	{
		/// <summary>
		/// Gets the name of the category.
		/// </summary>
		/// <value>The name of the category.</value>
		string CategoryName { get; }

		/// <summary>
		/// Clears the references.
		/// </summary>
		void ClearReferences();

		/// <summary>
		/// Gets the <see cref="ICrossReferenceItem"/> at the specified index.
		/// </summary>
		ICrossReferenceItem this[int index] { get; }

		/// <summary>
		/// Gets the count.
		/// </summary>
		/// <returns>The count of the underlying collection of cross reference items.</returns>
		int Count();
	}
}
