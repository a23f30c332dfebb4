using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;


namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
	/// <summary>Walks a browsed tree and maps item ids that address a node by its browse name to
	/// an item id built from the matching node's id type and identifier. Item ids matched by more
	/// than one node are left out of the result.</summary>
	public class OpcUaBrowseNameResolver : IOpcUaBrowseNameResolver
	{
		/// <summary>
		/// Shorthand for the namespace-aware overload with no namespace data, so any namespace
		/// prefix on an item id matches nodes in every namespace.
		/// </summary>
		public IDictionary<string, string> Resolve(LazyBrowseOpcUaNode rootNode, ISet<string> browseNameItemIds, char namespaceSeparator)
			=> Resolve(rootNode, browseNameItemIds, namespaceSeparator, null, null);

		/// <summary>
		/// Namespace-aware resolve. When <paramref name="browsedNamespaceArray"/> and
		/// <paramref name="configuredNamespaces"/> are supplied, a map from namespace name to
		/// namespace index is built once, so an item with a namespace prefix only matches nodes
		/// in the namespace whose URI belongs to that prefix.
		/// </summary>
		public IDictionary<string, string> Resolve(LazyBrowseOpcUaNode rootNode,
				ISet<string> browseNameItemIds,
				char namespaceSeparator,
				string[] browsedNamespaceArray,
				IEnumerable<IOpcUaNamespaceInfo> configuredNamespaces)
		{
			var result = new Dictionary<string, string>();

			// Null or empty input yields an empty map rather than an exception.
			if (rootNode == null || browseNameItemIds == null || browseNameItemIds.Count == 0)
			{
				return result;
			}

			var namespaceUriByName = BuildNamespaceUriByName(browsedNamespaceArray, configuredNamespaces);

			// Item ids are grouped by the part after the first separator, so "a:Temp" and "b:Temp"
			// share the bucket for "Temp" and are told apart by prefix later.
			var pending = new Dictionary<string, List<BrowseNameItemId>>(StringComparer.Ordinal);
			foreach (string itemId in browseNameItemIds)
			{
				(string prefix, string idWithoutPrefix) = SplitAtFirstUnescapedSeparator(itemId, namespaceSeparator);
				if (!pending.TryGetValue(idWithoutPrefix, out List<BrowseNameItemId> bucket))
				{
					bucket = new List<BrowseNameItemId>();
					pending[idWithoutPrefix] = bucket;
				}

				bucket.Add(new BrowseNameItemId(itemId, prefix));
			}

			var ambiguous = new HashSet<string>();
			CollectBrowseNames(rootNode, pending, namespaceSeparator, namespaceUriByName, result, ambiguous);
			// Ambiguous ids are removed only after the full walk, because a later node can make an
			// id ambiguous after it was already stored.
			foreach (string itemId in ambiguous)
			{
				result.Remove(itemId);
			}

			return result;
		}

		/// <summary>
		/// Maps each configured namespace name to the index of its URI in the browsed namespace
		/// array. A name whose URI is not in the array gets no entry, so prefixed items with that
		/// name then match no node.
		/// </summary>
		private static Dictionary<string, ushort> BuildNamespaceUriByName(
			string[] browsedNamespaceArray,
			IEnumerable<IOpcUaNamespaceInfo> configuredNamespaces)
		{
			var map = new Dictionary<string, ushort>(StringComparer.Ordinal);
			if (browsedNamespaceArray == null || configuredNamespaces == null)
			{
				return map;
			}

			foreach (IOpcUaNamespaceInfo info in configuredNamespaces)
			{
				if (info == null || string.IsNullOrEmpty(info.Name) || string.IsNullOrEmpty(info.Uri))
				{
					continue;
				}

				for (ushort i = 0; i < browsedNamespaceArray.Length; i++)
				{
					if (string.Equals(browsedNamespaceArray[i], info.Uri, StringComparison.Ordinal))
					{
						// A later configured entry with the same name overwrites the earlier
						// index.
						map[info.Name] = i;
						break;
					}
				}
			}

			return map;
		}

		private static (string Prefix, string Identifier) SplitAtFirstUnescapedSeparator(string itemId, char namespaceSeparator)
		{
			// The item id is split at the first separator character; with no separator the prefix
			// is empty and the whole id is the identifier.
			int separatorIndex = itemId.IndexOf(namespaceSeparator);
			return separatorIndex < 0
				? (string.Empty, itemId)
				: (itemId.Substring(0, separatorIndex), itemId.Substring(separatorIndex + 1));
		}

		/// <summary>
		/// Walks the tree depth-first and reads Children, so every lazily loaded level below the
		/// root gets loaded.
		/// </summary>
		private static void CollectBrowseNames(
			LazyBrowseOpcUaNode node,
			Dictionary<string, List<BrowseNameItemId>> pendingByNodeIdNumeric,
			char namespaceSeparator,
			Dictionary<string, ushort> namespaceUriByName,
			Dictionary<string, string> result,
			HashSet<string> ambiguous)
		{
			if (node?.NodeInfo == null)
			{
				return;
			}

			IOpcUaNodeBrowseInfo info = node.NodeInfo;
			string browseNameCandidate = info.BrowseName;

			// First match wins; an item matched again by another node is marked ambiguous so the
			// caller drops it from the result.
			if (!string.IsNullOrEmpty(browseNameCandidate) && info.Identifier != null && pendingByNodeIdNumeric.TryGetValue(browseNameCandidate, out List<BrowseNameItemId> bucket))
			{
				foreach (BrowseNameItemId item in bucket)
				{
					// Once an id is ambiguous it stays excluded, whatever further matches are
					// found.
					if (ambiguous.Contains(item.ItemId))
					{
						continue;
					}

					if (!IsNamespaceMatch(item, info.NamespaceIndex, namespaceUriByName))
					{
						continue;
					}

					if (result.ContainsKey(item.ItemId))
					{
						ambiguous.Add(item.ItemId);
					}
					else
					{
						// A node whose id type or identifier text is empty yields no entry, and a
						// later node can still supply one.
						string candidate = ComposeExpandedNodeId(info, namespaceSeparator, item.ItemId);
						if (candidate != null)
						{
							result[item.ItemId] = candidate;
						}
					}
				}
			}

			foreach (LazyBrowseOpcUaNode child in node.Children)
			{
				CollectBrowseNames(child, pendingByNodeIdNumeric, namespaceSeparator, namespaceUriByName, result, ambiguous);
			}
		}

		/// <summary>
		/// When the item has no namespace prefix or the namespace map is unavailable (no browsed
		/// namespaces / no mapping), the namespace is treated as unconstrained.
		/// </summary>
		private static bool IsNamespaceMatch(BrowseNameItemId item, ushort nodeNamespaceIndex, IDictionary<string, ushort> namespaceUriByName)
		{
			if (string.IsNullOrEmpty(item.NamespacePrefix))
			{
				return true;
			}

			if (namespaceUriByName == null || namespaceUriByName.Count == 0)
			{
				return true;
			}

			// A prefix that is not in a non-empty map matches no node at all.
			return namespaceUriByName.TryGetValue(item.NamespacePrefix, out ushort requiredNamespaceIndex)
				? requiredNamespaceIndex == nodeNamespaceIndex
				: false;
		}

		/// <summary>
		/// Example with separator ':', prefix "ns", id type "i" and identifier 42: "=ns:i:42". An
		/// item with no prefix gives "=:i:42".
		/// </summary>
		private static string ComposeExpandedNodeId(IOpcUaNodeBrowseInfo info, char namespaceSeparator, string currentItemId)
		{
			(string currentPrefix, _) = SplitAtFirstUnescapedSeparator(currentItemId, namespaceSeparator);
			var idType = info.IdType;
			var opN = info.Identifier?.ToString();
			return string.IsNullOrEmpty(opN) || string.IsNullOrEmpty(idType) 
				? null 
				: $"={currentPrefix}{namespaceSeparator}{idType}{namespaceSeparator}{opN}";
		}

		private class BrowseNameItemId
		{
			private readonly string _itemId;
			private readonly string _namespacePrefix;

			public BrowseNameItemId(string itemId, string namespacePrefix)
			{
				_itemId = itemId;
				_namespacePrefix = namespacePrefix;
			}

			public string ItemId => _itemId;

			public string NamespacePrefix => _namespacePrefix;
		}
	}
}
