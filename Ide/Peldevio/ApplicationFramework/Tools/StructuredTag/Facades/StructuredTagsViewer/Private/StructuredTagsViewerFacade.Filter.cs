using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Facades.StructuredTagsViewer.Private
{
	/// <summary>
	/// The viewer's OPC client and its name filter, as the structured types viewer's.
	/// </summary>
	partial class StructuredTagsViewerFacade
	{
		readonly IOpcClientServiceIde opcClientServiceIde;

		string nameFilter;

		/// <inheritdoc />
		public event EventHandler ApplyFilter;

		/// <summary>
		/// Keeps the filter and asks the viewer to apply it.
		/// </summary>
		public void SetNameFilter(string nameFilter)
		{
			this.nameFilter = nameFilter;
			this.ApplyFilter?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// A tag is filtered out when a filter is given and its name does not contain it (case is ignored).
		/// </summary>
		public bool IsFiltered(string tagName, string filter)
		{
			if (string.IsNullOrEmpty(filter))
			{
				return false;
			}
			return tagName == null || tagName.IndexOf(filter, StringComparison.OrdinalIgnoreCase) < 0;
		}
	}
}
