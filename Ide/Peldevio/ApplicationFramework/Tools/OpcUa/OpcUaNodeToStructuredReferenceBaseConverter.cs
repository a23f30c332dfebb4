/*
 * Converts a non-leaf OPC UA node into a tag import reference by handing it to the shared base
 * conversion.
 */
namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    public class OpcUaNodeToStructuredReferenceBaseConverter : OpcUaNodeConverterBase, IOpcUaNodeToStructuredReferenceBaseConverter
    {
        public Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation.ITagImportReference Convert(Peldevio.ApplicationFramework.Interfaces.IOpcUaNode nonLeafNode)
        {
            return ConvertImpl(nonLeafNode);
        }

        /// <summary>
        /// Left empty, so this converter attaches no address descriptors to the reference or to its
        /// members.
        /// </summary>
        protected override void UpdateAddress(Peldevio.ApplicationFramework.Interfaces.IOpcUaNode baseNode, Peldevio.ApplicationFramework.Interfaces.IOpcUaNode child, Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation.ITagImportReference tagImportReference)
        {
        }
    }
}
