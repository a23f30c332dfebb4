namespace Core.Api.CrossReference
{
	/// <summary>
	/// Identifies an object the cross references are collected from (a project item); providers
	/// decide by its type whether they examine it.
	/// </summary>
	public interface ICrossReferenceItemSourceSignature
	{
	}
}
