/*
 * Turns an OPC UA node tree into tag import references. Nodes of supported primitive types become
 * primitive references with a data type and access rights, and other nodes become structured
 * references whose type info follows the base-type chain. ConvertImpl is both the entry point and
 * the recursion step: CreateStructuredReference builds the type info and sends each child back
 * through ConvertImpl. Each converted child is first passed to the subclass's UpdateAddress, then
 * attached to the type in the chain whose base declares a member of that name.
 */
using Core.Api.DataSource;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.OpcUaClient;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Tools.StructuredType.LightweightRepresentation.Implementation;
using System;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Tools.StructuredType.LightweightRepresentation;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
	public abstract class OpcUaNodeConverterBase
	{
		/// <summary>
		/// Receives the parent's BaseType, which is null when the parent has no base, so
		/// implementations must accept a null baseNode.
		/// </summary>
		protected abstract void UpdateAddress(IOpcUaNode baseNode, IOpcUaNode child, ITagImportReference tagImportReference);

		protected virtual IStructuredReference CreateStructuredReference(IOpcUaNode node)
		{
			var typeInfo = GetStructuredTypeInfo(node);
			var result = new StructuredReference()
						 {
							 Name = node.NodeInfo.DisplayName,
							 ReferenceType = typeInfo,
							 SourceType = StructuredSourceType.OPCUA,
							 AddressDescriptor = OpcUaNodeUtility.CreateNodeId(node)
						 };
			// Members are added to typeInfo, the same object the result exposes as ReferenceType.
			AddChildrenRecursively(typeInfo, node, node.Children);
			return result;
		}

		protected ITagImportReference ConvertImpl(IOpcUaNode node)
		{
			// Unsupported primitive type => exit.
			if (OpcUaNodeUtility.IsOfUnsupportedPrimitiveType(node.NodeInfo)) return null;

			// Unsupported primitive types are filtered out first, so only non-primitive nodes
			// reach the structured branch.
			if(!node.IsSupportedPrimitiveType) //!primitive
			{
				var structRef = CreateStructuredReference(node);
				return structRef;
			}

			return CreatePrimitiveReference(node);
		}

		/// <summary>
		/// Chooses one of three shapes. A node without a base gets its own type with an artificial
		/// id. A node fully described by its base reuses the base's name and real id. Otherwise the
		/// node gets its own type with an artificial id, linked to the base only when every base
		/// child name reappears among its own children.
		/// </summary>
		private StructuredTypeInfo GetStructuredTypeInfo(IOpcUaNode node)
		{
			if (node.BaseType == null)
			{
				return new StructuredTypeInfo
					   {
						   SourceType = StructuredSourceType.OPCUA,
						   TypeName = node.Name,
						   AddressDescriptor = OpcUaNodeUtility.CreateArtificialNodeId(node)
					   };
			}
			else
			{
				if (node.IsFullyDescribedByBase)
				{
					StructuredTypeInfo combinedStructType = new StructuredTypeInfo()
						{
							SourceType = StructuredSourceType.OPCUA,
							TypeName = node.BaseType.Name,
							AddressDescriptor = OpcUaNodeUtility.CreateNodeId(node.BaseType)
						};

					if (node.BaseType.BaseType != null)
					{
						// Recursing on the grandbase lets a chain of fully described bases
						// collapse one level at a time, each level getting the same three-way
						// choice.
						combinedStructType.BaseType = GetStructuredTypeInfo(node.BaseType.BaseType);
					}

					return combinedStructType;
				}
				else
				{
					StructuredTypeInfo typeInfo = new StructuredTypeInfo()
					{
						SourceType = StructuredSourceType.OPCUA,
						TypeName = node.Name,
						AddressDescriptor = OpcUaNodeUtility.CreateArtificialNodeId(node)
					};

					IList<IOpcUaNode> baseNodeChildren = node.BaseType.Children;
					IList<IOpcUaNode> childrenOfB = node.Children;

					// If base children are {A,B} and the node's are {A,B,C}, nothing is left, so
					// the base is linked. With base {A,D}, D remains and no base is set. The
					// linked base type has no BaseType of its own.
					if (!baseNodeChildren.Except(childrenOfB, (left, right) => left.Name == right.Name, it => it.Name.GetHashCode()).Any())
					{
						StructuredTypeInfo baseType = new StructuredTypeInfo()
						{
							SourceType = StructuredSourceType.OPCUA,
							TypeName = node.BaseType.Name,
							AddressDescriptor = OpcUaNodeUtility.CreateNodeId(node.BaseType)
						};
						typeInfo.BaseType = baseType;
					}

					return typeInfo;
				}
			}
		}

		private void AddChildrenRecursively(StructuredTypeInfo rootType, IOpcUaNode root, IEnumerable<IOpcUaNode> children)
		{
			foreach (var child in children)
			{
				var tagImportReference = ConvertImpl(child);
				if (tagImportReference != null)
				{
					// UpdateAddress runs before the member is attached, so the subclass can adjust
					// the reference first.
					UpdateAddress(root.BaseType, child, tagImportReference);
					GetCorrectBaseTypeInfo(rootType, root, tagImportReference).AddMember(tagImportReference);
				}
			}
		}

		/// <summary>
		/// Walks the type chain and the node chain together and returns the BaseType of the first
		/// level whose node's base has a child with the reference's name. If no level matches, the
		/// member stays on rootType.
		/// </summary>
		private IStructuredTypeInfo GetCorrectBaseTypeInfo(IStructuredTypeInfo rootType, IOpcUaNode rootNode, ITagImportReference tagReference)
		{
			var curType = rootType;
			var curNode = TypeNodeOf(rootNode);
			do
			{
				if (CheckIfTagBelongsToBaseType(curType, curNode, tagReference))
				{
					return curType.BaseType;
				}
				curType = curType.BaseType;
				// Stepping through TypeNodeOf keeps the node chain aligned with the type chain,
				// because a fully described node's type info is its base's.
				curNode = TypeNodeOf(curNode.BaseType);
			} while (curType != null);
			return rootType;
		}

		private static IOpcUaNode TypeNodeOf(IOpcUaNode node)
		{
			// A node fully described by its base is represented by its base's type.
			return node != null && node.BaseType != null && node.IsFullyDescribedByBase ? node.BaseType : node;
		}

		/// <summary>
		/// Returns true only when the type has a base and the node's base has a direct child whose
		/// name matches exactly, including case.
		/// </summary>
		private bool CheckIfTagBelongsToBaseType(IStructuredTypeInfo currentType, IOpcUaNode currentNode, ITagImportReference structuredReference)
		{
			if (currentType.BaseType == null)
			{
				return false;
			}

			var baseChildren = currentNode.BaseType.Children;
			if (baseChildren.Any(child => child.Name == structuredReference.Name))
			{
				return true;
			}

			return false;
		}

		protected ITagImportReference CreatePrimitiveReference(IOpcUaNode node)
		{
			BEDATATYPE bedatatype = default(BEDATATYPE);
			var type = node.NodeInfo.Type;
			// A type with no mapping throws InvalidCastException, which propagates out of the
			// recursive conversion instead of skipping the node.
			if (!BEDATATYPEConverter.TryConvertFromType(type, out bedatatype))
			{
				throw new InvalidCastException("No corresponding BEDATATYPE found for CLR-Type" + type.FullName);
			}

			return new PrimitiveReference(node.Name, bedatatype, OpcUaNodeUtility.CreateNodeId(node),
					StructuredSourceType.OPCUA, ConvertAccessLevel(node));
		}

		private AccessRights ConvertAccessLevel(IOpcUaNode node)
		{
			switch(node.NodeInfo.UserAccessLevel)
			{
				case AccessLevel.Read:
					return AccessRights.READ_ONLY;

				case AccessLevel.Write:
					return AccessRights.WRITE_ONLY;

				case AccessLevel.ReadWrite:
					return AccessRights.READ_WRITE;

				case AccessLevel.None:
					return AccessRights.NONE;

				// Any value outside the four listed cases falls back to READ_WRITE.
				default:
					return AccessRights.READ_WRITE;
			}
		}
	}
}
