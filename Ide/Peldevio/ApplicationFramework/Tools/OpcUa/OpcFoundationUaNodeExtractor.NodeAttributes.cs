/*
 * Turns OPC UA attribute read results held per node into strings, a value rank and a .NET type,
 * and merges browse reference lists keyed by node. The attribute helpers look values up by
 * attribute id. The type lookup walks read results in step with the requested attributes. Reading
 * the Value of the namespace array node also replaces the cached attribute-name array.
 */
using log4net.Util.TypeConverters;
using Peldevio.ApplicationFramework.Common.Extensions;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.PropertySheet;
using Opc.Ua;
using Opc.Ua.Client;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
	public partial class OpcFoundationUaNodeExtractor : IOpcUaNodeExtractor
	{
		private partial class NodeIdAttributeEntry
		{
			private readonly ReadValueIdCollection attributesToRead;

			private readonly DataValueCollection dataValues;

			private readonly Dictionary<uint, DataValue> nodeAttributes;
		}

		private string ExtractDisplayName(NodeIdAttributeEntry a)
		{
			return ExtractValueFromDataValue(a, Opc.Ua.Attributes.DisplayName);
		}

		private string ExtractBrowseName(NodeIdAttributeEntry a)
		{
			return ExtractValueFromDataValue(a, Opc.Ua.Attributes.BrowseName);
		}

		private string ExtractNodeClass(NodeIdAttributeEntry a)
		{
			return ExtractValueFromDataValue(a, Opc.Ua.Attributes.NodeClass);
		}

		private int ParseValueRank(NodeIdAttributeEntry a)
		{
			// A missing attribute gives an empty string and fails the parse, so a missing or
			// non-numeric rank falls back to -1.
			if (int.TryParse(ExtractValueFromDataValue(a, Opc.Ua.Attributes.ValueRank), out int result))
			{
				return result;
			}
			return -1;
		}

		private string ExtractValueFromDataValue(NodeIdAttributeEntry attributes, uint attributeId)
		{
			// A missing attribute and a present attribute with a null value both yield an empty
			// string.
			if (!attributes.AttributeDataValues.TryGetValue(attributeId, out DataValue value) || value.Value == null)
			{
				return string.Empty;
			}
			return value.Value.ToString();
		}

		private static void AddReferences(Dictionary<NodeId, ReferenceDescriptionCollection> nodesOut, NodeId referenceNode, ReferenceDescriptionCollection newReferences)
		{
			// An existing list is extended in place; a new node gets its own copy of
			// newReferences.
			if (nodesOut.TryGetValue(referenceNode, out ReferenceDescriptionCollection value))
			{
				value.AddRange(newReferences);
			}
			else
			{
				nodesOut[referenceNode] = new ReferenceDescriptionCollection(newReferences);
			}
		}

		private Type ExtractDataTypeFromDataValue(NodeIdAttributeEntry nodeIdData)
		{
			BEDATATYPE dataType = default(BEDATATYPE);
			DataValueCollection dataValues = nodeIdData.DataValueCollection;
			List<ReadValueId> attributesToRead = nodeIdData.ReadValueIdCollection;
			int attributeCount = attributesToRead.Count;
			Type result = null;
			// Result i belongs to request i, so surplus results and results without a Good status
			// are skipped.
			for (int i = 0; i < dataValues.Count; i++)
			{
				if (i >= attributeCount || dataValues[i].StatusCode != StatusCodes.Good)
				{
					continue;
				}
				string browseName = Opc.Ua.Attributes.GetBrowseName(attributesToRead[i].AttributeId);
				if (browseName.Equals("DataType"))
				{
					if (!(dataValues[i].Value is NodeId nodeId))
					{
						continue;
					}
					Type systemType = DataTypes.GetSystemType(nodeId, EncodeableFactory.Create());
					// The converted value in dataType is not used afterwards; the conversion only
					// decides whether systemType is accepted.
					if (BEDATATYPEConverter.TryConvertFromType(systemType, out dataType))
					{
						result = systemType;
					}
				}
				else if (browseName.Equals("Value"))
				{
					TypeInfo typeInfo = TypeInfo.Construct(dataValues[i].Value);
					// The Value's type is only a fallback, and a later convertible DataType result
					// still overwrites it.
					if (result == null)
					{
						result = GetTypeFromDataTypeTree(typeInfo);
					}
					// Only the node of the first requested attribute is checked.
					if (IsNamespaceArrayNode(attributesToRead[0].NodeId))
					{
						ProcessServerIndexValueFromService(dataValues[i].Value);
					}
				}
			}
			return result;
		}

		private Dictionary<NodeId, ReferenceDescriptionCollection> AccumulateReferences(Dictionary<NodeId, ReferenceDescriptionCollection> result, NodeId node, ReferenceDescriptionCollection childResult)
		{
			if (result.TryGetValue(node, out ReferenceDescriptionCollection value))
			{
				value.AddRange(childResult);
			}
			else
			{
				// Unlike AddReferences, the passed collection itself is stored, so later appends
				// for this node change the caller's collection.
				result[node] = childResult;
			}
			return result;
		}

		private void ProcessServerIndexValueFromService(object value)
		{
			string[] attributeNames = value as string[];
			if (attributeNames == null)
			{
				// Any value other than a string array throws ConversionNotSupportedException.
				throw new ConversionNotSupportedException("The value is not of a supported type.");
			}
			// A copy is cached, so later changes to the read array do not reach the cache.
			attributeNamesCache = new string[attributeNames.Length];
			attributeNames.CopyTo(attributeNamesCache, 0);
		}

		private bool IsNodeIdRootAtService(NodeId nodeId)
		{
			// Convert.ToInt32 maps false to 0, so this is true only when attributeCache has no
			// entry for the node.
			return Convert.ToInt32(attributeCache.ContainsKey(nodeId)) == 0;
		}
	}
}
