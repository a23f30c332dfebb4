namespace Core.Api.CrossReference
{
	/// <summary>
	/// What a cross reference finder sees of the container it stores its findings in.
	/// </summary>
	public interface ICrossReferenceContainerSignature
	{
		/// <summary>
		/// Adds a found reference to the container.
		/// </summary>
		void AddReference(ICrossReferenceItem item);
	}
}
