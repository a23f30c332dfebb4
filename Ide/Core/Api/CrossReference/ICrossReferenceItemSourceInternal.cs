using Core.Api.CrossReference.Storage;
namespace Core.Api.CrossReference
{
	/// <summary>
	/// An item source that decides which providers examine it.
	/// </summary>
	public interface ICrossReferenceItemSourceInternal
	{
		bool AllowExaminationBy(ICrossReferenceProvider crossReferenceProvider);

	    bool AllowExaminationBy(IDetailedCrossReferenceTargetProvider crossReferenceProvider);
	}
}
