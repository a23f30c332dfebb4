namespace Core.Api.CrossReference
{
	/// <summary>
	/// Holds the rebinders and finds the one that can rebind a reference.
	/// </summary>
	public interface ICrossReferenceRebinderService
	{
		void AddRebinder(ICrossReferenceRebinder rebinder);

		/// <summary>
		/// The rebinder that can rebind item of the category, or null.
		/// </summary>
		ICrossReferenceRebinder GetRebinder(ICrossReferenceItem item, string category);
	}
}
