/*
 * Represents one OPC UA node as a tree element that holds its metadata, its direct children and an
 * optional base-type node. AllProperties walks up the BaseType chain and merges inherited and own
 * children by name. IsFullyDescribedByBase compares the node's own children against that merged
 * set to decide whether the node adds anything beyond its base. Name uses NodeInfo's display name
 * when it is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
	public class OpcUaNode : IOpcUaNode, ITreeNode<IOpcUaNode>
	{
		private readonly IList<IOpcUaNode> children = new List<IOpcUaNode>();
		public IList<IOpcUaNode>           Children => children;
		public IOpcUaParentDescriptor      ParentDescriptor { get; set; }
		public IOpcUaNode                  BaseType     { get; set; }
		public NodeRepresentation          NodeRepresentation { get; set; }
		public IOpcUaNodeInfo              NodeInfo           { get; set; }
		public OpcUaNodeDescriptor         Descriptor         { get; set; }
		IOpcUaParentDescriptor IOpcUaNode.Descriptor => Descriptor;
		public uint                        ErrorCode          { get; set; }
		public bool                        HasChildren        { get; set; }
		public bool                        HasRef             { get; set; }
		public bool                        IsFile             { get; set; }

		public bool IsSupportedPrimitiveType => OpcUaNodeUtility.IsOfSupportedPrimitiveType(NodeInfo);

		/// <summary>
		/// A ValueRank of zero or more counts as an array. Negative ranks and a missing NodeInfo
		/// give false.
		/// </summary>
		public bool IsArray => NodeInfo != null && NodeInfo.ValueRank >= 0;

		public bool IsLeaf => !Children.Any();


		/// <summary>
		/// Without NodeInfo this falls back to object.ToString, which is the type's full name, so
		/// ToString cannot recurse into itself.
		/// </summary>
		public string Name => NodeInfo == null ? base.ToString() : NodeInfo.DisplayName;

		public override string ToString()
		{
			return Name;
		}


		/// <summary>
		/// Retrieves all children, both inherited and directly referenced, of this node and all its base types, distinct by name.
		/// </summary>
		public IEnumerable<IOpcUaNode> AllProperties
		{
			get
			{
				IList<IOpcUaNode> properties = new List<IOpcUaNode>();

				if (BaseType != null)
				{
					properties.AddRange(BaseType.AllProperties);
				}

				properties.AddRange(Children);

				// The recursion adds the base chain's members before the node's own. For example,
				// a base with A,B and a node with B,C yield A, B and C once each. Names compare
				// with string.Equals, which is case-sensitive, and a null Name throws.
				return properties.Distinct((a, b) => a.Name.Equals(b.Name), it => it.Name.GetHashCode());
			}
		}

		/// <summary>
		/// Calculates if the base type describes all properties of this node.
		/// </summary>
		public bool IsFullyDescribedByBase
		{
			get
			{
				if(BaseType == null)
				{
					return false;
				}
				var allChildren = Children;
				var allInheritedChildren = BaseType.AllProperties;
				// Returns false as soon as any own child's name is missing from the inherited set.
				// Children {A,B} against inherited {A,B,C} give true; adding D gives false. A node
				// with a base and no children counts as fully described.
				if (allChildren.Except(allInheritedChildren, (a, b) => a.Name.Equals(b.Name), it => it.Name.GetHashCode()).Any())
				{
					return false;
				}
				return true;
			}
		}
	}
}
