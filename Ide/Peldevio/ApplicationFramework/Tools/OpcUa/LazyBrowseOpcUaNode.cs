using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
	/// <summary>
	/// A node of a lazily browsed OPC UA address space
	/// </summary>
	public class LazyBrowseOpcUaNode : ITreeNode<LazyBrowseOpcUaNode>
	{
		private readonly Lazy<IList<LazyBrowseOpcUaNode>> _lazyChildren;
		private bool _childrenLoaded;
		private LazyBrowseOpcUaNode _parent;

		private readonly IOpcUaNodeBrowseInfo _opcUaNodeBrowseInfo;

		public LazyBrowseOpcUaNode(Func<IList<LazyBrowseOpcUaNode>> createChildDelegate,
			IOpcUaNodeBrowseInfo opcUaNodeBrowseInfo)
		{
			_opcUaNodeBrowseInfo = opcUaNodeBrowseInfo;
			// Children are fetched at most once, on first access to Children; the parent links and
			// the sort run only at that point.
			_lazyChildren = new Lazy<IList<LazyBrowseOpcUaNode>>(() => SetParentOnChildren(createChildDelegate()));
		}

		/// <summary>
		/// Not set by this class; reading Children does not change this flag.
		/// </summary>
		public bool ChildrenLoaded
		{
			get { return _childrenLoaded; }
			set { _childrenLoaded = value; }
		}
		/// <summary>
		/// Sets this node as parent of each child and returns the children sorted by
		/// <c>Name</c> (CompareOrdinal). A <see cref="List{T}"/> is sorted in place,
		/// any other list is copied first.
		/// </summary>
		private IList<LazyBrowseOpcUaNode> SetParentOnChildren(IList<LazyBrowseOpcUaNode> children)
		{
			children.Each(child => child.Parent = this);

			// A delegate that returns a List gets that same instance sorted, so the caller's list
			// is changed as well.
			var sortable = children as List<LazyBrowseOpcUaNode> ?? new List<LazyBrowseOpcUaNode>(children);
			sortable.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));

			return sortable;
		}



		public LazyBrowseOpcUaNode Parent
		{
			get
			{
				return _parent;
			}
			private set
			{
				_parent = value;
			}
		}

		public IList<LazyBrowseOpcUaNode> Children
		{
			get
			{
				return _lazyChildren.Value;
			}
		}

		public IOpcUaNodeBrowseInfo NodeInfo { get { return _opcUaNodeBrowseInfo; } }


		public bool IsLeaf
		{
			get
			{
				// Reads Children, so asking whether a node is a leaf triggers the child load.
				return Children.Any() == false;
			}
		}

		/// <summary>
		/// The tree orders and names nodes by DisplayName, not BrowseName, and reads NodeInfo
		/// without a null check.
		/// </summary>
		public string Name
		{
			get
			{
				return NodeInfo.DisplayName;
			}
		}
	}
}
