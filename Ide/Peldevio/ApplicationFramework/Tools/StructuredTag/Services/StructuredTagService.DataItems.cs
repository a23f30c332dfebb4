namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Services {
	using System.Collections.Generic;
	using System.Linq;
	using Peldevio.ApplicationFramework.Interfaces;

	/// <summary>
	/// The service's OPC client and the removal of a tag instance's data items from a controller.
	/// </summary>
	public partial class StructuredTagService
	{
		private readonly IOpcClientServiceIde m_opcClientServiceIde;

		/// <summary>
		/// Removes the controller's data items named in <paramref name="names"/> (the access paths
		/// the instance's sub items recorded for this controller).
		/// </summary>
		private static void DeleteDataItemsFromDataSourceContainer(IEnumerable<string> names, IDataSourceContainer dataSourceContainer)
		{
			HashSet<string> namesToDelete = new HashSet<string>(names);
			foreach (IDataItemBase dataItem in dataSourceContainer.DataItemBases.Where(d => namesToDelete.Contains(d.Name)).ToArray())
			{
				dataSourceContainer.RemoveDataItem(dataItem);
			}
		}
	}
}
