using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
	public static class LazyBrowseOpcUaNodeExtensions
	{
		/// <summary>
		/// Recursive, so the descriptor chain copies the names from this node up to the root, and
		/// the root's ParentDescriptor is null.
		/// </summary>
		public static IOpcUaParentDescriptor GetParentDescriptor(this LazyBrowseOpcUaNode opcUaNode)
		{
			return opcUaNode == null ? null : new OpcUaParentDescriptor { Name = opcUaNode.Name, ParentDescriptor = GetParentDescriptor(opcUaNode.Parent) };
		}

		/// <summary>
		/// Orders the children of the result's root and of every node below it by <c>Name</c>
		/// (CompareOrdinal), the order <see cref="LazyBrowseOpcUaNode"/> gives children it loads.
		/// </summary>
		public static void SortChildrenRecursively(this NodeExtractionResult<LazyBrowseOpcUaNode> result)
		{
			SortChildrenRecursively(result.ExtractionSource);
		}

		private static void SortChildrenRecursively(LazyBrowseOpcUaNode node)
		{
			if (node == null)
			{
				return;
			}

			var children = node.Children as System.Collections.Generic.List<LazyBrowseOpcUaNode>;
			children?.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));

			foreach (var child in node.Children)
			{
				SortChildrenRecursively(child);
			}
		}

		private class OpcUaParentDescriptor : IOpcUaParentDescriptor
		{
			private string _name;
			private IOpcUaParentDescriptor _parentDescriptor;

			public string Name
			{
				get => _name;
				set => _name = value;
			}

			public IOpcUaParentDescriptor ParentDescriptor
			{
				get => _parentDescriptor;
				set => _parentDescriptor = value;
			}
		}
	}
}
