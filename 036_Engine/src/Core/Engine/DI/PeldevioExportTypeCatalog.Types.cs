using System;
using System.Collections.Generic;

namespace Core.Engine.DI
{
	public partial class PeldevioExportTypeCatalog
	{
		/// <summary>
		/// A catalog of the parts among <paramref name="types"/>.
		/// </summary>
		public PeldevioExportTypeCatalog(IEnumerable<Type> types)
			: base(types)
		{
		}
	}
}
