using System.Collections.ObjectModel;

namespace Core.Api.CrossReference.Storage
{
	/// <summary>
	/// Collection of references.
	/// </summary>
	public sealed class ReferenceCollection : Collection<object>
	{
	}
}
