namespace Core.Api.CrossReference
{
	/// <summary>
	/// Changes the name a cross reference points at in its target.
	/// </summary>
	public interface ICrossReferenceRebinder
	{
		bool CanRebind(ICrossReferenceItem item, string crossReferenceType);

		/// <summary>
		/// Points the reference item of target at newName; true when it was changed.
		/// </summary>
		bool Rebind(object target, ICrossReferenceItem item, string crossReferenceType, string newName);
	}
}
