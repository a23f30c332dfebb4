/*
 * Names a column's index direction; None, Asc and Desc are the distinct values, and every other
 * member is an alias of Asc or Desc.
 */
using System.Diagnostics.CodeAnalysis;

namespace Peldevio.ApplicationFramework.Storage.Common
{
	public enum IndexDirection
	{
		None,

		[SuppressMessage( "Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Asc" )]
		Asc,

		[SuppressMessage( "Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Desc" )]
		Desc,
		Ascending = Asc,
		Descending = Desc,
		DESCENDING = Desc
	}
}
