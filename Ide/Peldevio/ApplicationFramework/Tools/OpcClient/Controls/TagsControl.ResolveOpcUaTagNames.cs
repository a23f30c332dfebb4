/*
 * Resolves OPC UA browse names for the data items behind structured tags, opening one server
 * session per data source container. Grid columns carry containers in their Tag. Each structured
 * tag's sub-items are matched to that container's data items, and the matches are grouped by
 * container. Each group's node IDs are then resolved against a freshly browsed Objects tree, and
 * ChangeReference receives the results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.XtraGrid.Columns;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.OpcUa;
using Peldevio.ApplicationFramework.Tools.OpcUaCommon;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
	public partial class TagsControl : MultiControllersDesignerPageControl
	{
		private enum ButtonType
		{
			New,
			Sync,
			Delete,
			StructuredTag,
			NAME_CAPTION
		}

		private async Task<string[]> ResolveOpcUaTagNamesAsync()
		{
			List<GridColumn> columns = gridColumns;
			// Keyed by FieldName; columns whose Tag is not a data source container map to null and
			// are filtered out just below.
			Dictionary<string, IDataSourceContainer> containersByName = columns.ToDictionary((GridColumn a) => a.FieldName, (GridColumn a) => a.Tag as IDataSourceContainer);

			List<(string Name, IDataSourceContainer Container)> targets = new List<(string Name, IDataSourceContainer Container)>();
			foreach ((string Name, IDataSourceContainer Container) target in containersByName
				.Where((KeyValuePair<string, IDataSourceContainer> a) => a.Value != null)
				.Select((KeyValuePair<string, IDataSourceContainer> a) => (a.Key, a.Value)))
			{
				targets.Add(target);
			}

			// With no container-bound columns there is nothing to connect to, so no server session
			// is opened at all.
			if (targets.Count == 0)
			{
				return Array.Empty<string>();
			}

			Dictionary<IDataSourceContainer, Dictionary<string, IDataItem>> dataItemsByContainer = new Dictionary<IDataSourceContainer, Dictionary<string, IDataItem>>();
			foreach ((string Name, IDataSourceContainer Container) target in targets)
			{
				IDataSourceContainer container = target.Container;
				if (!dataItemsByContainer.ContainsKey(container))
				{
					// Items sharing an ItemID collapse to the first one, so later duplicates are
					// never resolved and ToDictionary cannot throw on duplicate keys.
					dataItemsByContainer[container] = container.DataItemBases.OfType<IDataItem>().GroupBy((IDataItem a) => a.ItemID)
						.ToDictionary((IGrouping<string, IDataItem> a) => a.Key, (IGrouping<string, IDataItem> a) => a.First());
				}
			}

			IEnumerable<IGlobalDataItem> globalTags = GetStructedTagItem();
			// Crosses every structured tag with every target column, so a container bound to two
			// columns yields each matching item twice. For example, one tag with three sub-items
			// in container C, shown in columns A and B, gives six list entries for C but only
			// three node IDs below. Sub-items with no entry in the container's lookup are dropped.
			Dictionary<IDataSourceContainer, List<IDataItem>> dataItemsToResolve = globalTags
				.SelectMany((IGlobalDataItem a) => targets, (IGlobalDataItem a, (string Name, IDataSourceContainer Container) dsc) => (GlobalDataItem: a, Name: dsc.Name, Container: dsc.Container))
				.SelectMany(x => x.GlobalDataItem.GlobalDataSubItems, (x, ses) => (Container: x.Container, Name: x.Name, SubItem: ses))
				.Select(x => (Container: x.Container, DataItem: dataItemsByContainer[x.Container].TryGetValue(x.SubItem.DataItems.FirstOrDefault(d => d.DataSourceContainer == x.Container)?.ItemID ?? string.Empty, out IDataItem dataItem) ? dataItem : null))
				.Where(x => x.DataItem != null)
				.GroupBy(x => x.Container)
				.ToDictionary(x => x.Key, x => x.Select(y => y.DataItem).ToList());

			List<string> resolvedNames = new List<string>();
			foreach (KeyValuePair<IDataSourceContainer, List<IDataItem>> entry in dataItemsToResolve)
			{
				IDataSourceContainer container = entry.Key;
				List<IDataItem> dataItems = entry.Value;
				// The set removes the duplicates produced by the cross join, so each node ID is
				// resolved once per container.
				HashSet<string> nodeIds = new HashSet<string>(dataItems.Select((IDataItem a) => a.ItemID));
				OpcUaConnectionSecurityOptions securityOptions = new OpcUaConnectionSecurityOptions(container.OpcUaMessageSecurityMode, container.OpcUaSecurityPolicy);
				char separator = container.OpcUaNamespaceNameBrowseNameSeparator;

				using (OpcUaServerConnection connection = new OpcUaServerConnection(container.UserName, container.Password, securityOptions, _messageBoxService))
				{
					IOpcUaNodeExtractor extractor = new OpcFoundationUaNodeExtractor(connection, container.Name, container.ID, false);
					// Connecting happens before the try, so DisconnectAsync runs only once a
					// connection was established; the using block still disposes the connection
					// either way.
					await extractor.ConnectAsync(container.Url).ConfigureAwait(true);
					try
					{
						NodeExtractionResult<LazyBrowseOpcUaNode> extraction = await extractor.CreateOpcUaNodeFromObjectsAsync().ConfigureAwait(true);
						IDictionary<string, string> resolved = _opcUaBrowseNameResolver.Value.Resolve(extraction.ExtractionSource, nodeIds, separator, extraction.NamespaceArray, container.OpcUaNamespaceInfos);
						// resolvedNames is shared across all containers, and its contents are what
						// the method finally returns.
						ChangeReference(dataItems, resolved, resolvedNames);
					}
					finally
					{
						await extractor.DisconnectAsync().ConfigureAwait(true);
					}
				}
			}

			return resolvedNames.ToArray();
		}
	}
}
