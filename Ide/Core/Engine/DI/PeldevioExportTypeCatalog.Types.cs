using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;

namespace Core.Engine.DI
{
	public partial class PeldevioExportTypeCatalog : TypeCatalog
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
