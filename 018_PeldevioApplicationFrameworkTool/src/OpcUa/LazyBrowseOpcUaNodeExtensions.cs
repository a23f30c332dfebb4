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
