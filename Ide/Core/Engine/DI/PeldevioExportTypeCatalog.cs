/*
 * A MEF type catalog whose array constructor passes its types on to the class's sequence-taking
 * constructor.
 */
using System;
using System.Runtime.CompilerServices;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;

namespace Core.Engine.DI
{
	public partial class PeldevioExportTypeCatalog : TypeCatalog
	{

		

		/// <summary>
		/// With no arguments, callers pass an empty array.
		/// </summary>
		public PeldevioExportTypeCatalog(params Type[] types)
			: this(types.AsEnumerable<Type>())
		{ }

	}
}
