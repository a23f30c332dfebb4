using System.Collections.Generic;

namespace Core.Api.CrossReference
{
	/// <summary>
	/// Supplies the item sources of the project.
	/// </summary>
	public interface ICrossReferenceItemSourceProvider
	{
		IEnumerable<ICrossReferenceItemSource> GetItemSources();
	}
}
