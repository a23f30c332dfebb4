namespace Core.Api.CrossReference
{
	/// <summary>
	/// Registration of cross reference providers.
	/// </summary>
	public interface ICrossReferenceServiceSignature
	{
		void RegisterCrossReferenceProvider(ICrossReferenceProvider crossReferenceProvider);
	}
}
