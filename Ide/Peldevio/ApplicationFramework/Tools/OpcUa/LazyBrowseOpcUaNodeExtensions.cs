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
		/// Orders the children added to the result's root by <c>Name</c> (CompareOrdinal). The nodes
		/// below sort the children they load themselves (<see cref="LazyBrowseOpcUaNode"/>), so their
		/// lazy children are not read here: each read would browse the server.
		/// </summary>
		public static void SortChildrenRecursively(this NodeExtractionResult<LazyBrowseOpcUaNode> result)
		{
			(result.ExtractionSource?.Children as System.Collections.Generic.List<LazyBrowseOpcUaNode>)?.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));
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
