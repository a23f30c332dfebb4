/*
 * Turns a non-leaf OPC UA node into a structured type description. It then walks the node's
 * children and the reference's members in step, attaching node ids built from the matching
 * properties of the base node.
 */
using System;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    public class OpcUaNodeToStructuredTypeConverter : OpcUaNodeConverterBase, IOpcUaNodeToStructuredTypeConverter
    {
        public IStructuredTypeInfo Convert(IOpcUaNode nonLeafNode)
        {
            // Primitive nodes have no structure to describe, so they are rejected before any
            // conversion starts.
            if (nonLeafNode.IsSupportedPrimitiveType)
                throw new log4net.Util.TypeConverters.ConversionNotSupportedException("");
            return CreateStructuredReference(nonLeafNode).ReferenceType;
        }

        protected override void UpdateAddress(IOpcUaNode baseNode, IOpcUaNode child, ITagImportReference tagImportReference)
        {
            if (baseNode == null || child == null)
                return;

            // Matching is by name and takes the first property found. With no match, the reference
            // keeps its current address and its members are skipped.
            IOpcUaNode property = baseNode.AllProperties.FirstOrDefault(x => x.Name == child.Name);
            if (property == null)
                return;

            tagImportReference.AddressDescriptor = OpcUaNodeUtility.CreateNodeId(property);

            IStructuredReference structuredReference = tagImportReference as IStructuredReference;
            if (structuredReference == null)
                return;

            foreach (IOpcUaNode childNode in child.Children)
            {
                ITagImportReference member = structuredReference.ReferenceType.Members.FirstOrDefault(m => m.Name == childNode.Name);
                if (member != null)
                    UpdateAddress(property, childNode, member);
            }
        }
    }
}
