using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Facades.StructuredTypesViewer.Private
{
	/// <summary>
	/// The viewer's type lookups by reference and its name filter.
	/// </summary>
	partial class StructuredTypesViewerFacade
	{
		string nameFilter;

		/// <inheritdoc />
		public event EventHandler ApplyFilter;

		/// <summary>
		/// Every type as an entity; each entity carries its structured children.
		/// </summary>
		public IEnumerable<ITypeEntity> GetTypesEntitiesWithStructuredChildren()
		{
			return ((IStructuredTypesViewerFacade)this).GetAllTypes();
		}

		/// <summary>
		/// The type the reference names, found by its type name.
		/// </summary>
		public ITypeEntity GetTypeEntityBasedOnReference(ITypeReference typeReference)
		{
			return ((IStructuredTypesViewerFacade)this).GetTypeByTypeName(typeReference);
		}

		/// <summary>
		/// A type is filtered out when a filter is set and its name does not contain it (case is ignored).
		/// </summary>
		public bool IsFiltered(string typeName)
		{
			if (string.IsNullOrEmpty(this.nameFilter))
			{
				return false;
			}
			return typeName == null || typeName.IndexOf(this.nameFilter, StringComparison.OrdinalIgnoreCase) < 0;
		}

		/// <summary>
		/// Keeps the filter and asks the viewer to apply it.
		/// </summary>
		public void SetNameFilter(string nameFilter)
		{
			this.nameFilter = nameFilter;
			this.ApplyFilter?.Invoke(this, EventArgs.Empty);
		}
	}
}
