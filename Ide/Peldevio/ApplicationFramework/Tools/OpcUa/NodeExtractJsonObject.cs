using Opc.Ua;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    /// <summary>
    /// The browse result of one node from <see cref="OpcUaWrapper.BrowseOpcStruct"/>.
    /// </summary>
    public class NodeExtractJsonObject
    {
        public StatusCode StatusCode { get; set; }

        public ReferenceDescriptionCollection References { get; set; } = new ReferenceDescriptionCollection();

        /// <summary>
        /// The browsed node as a variable type: a browse gives references only, so it stays null (the
        /// extractor reads it only for a type definition the session's node cache did not hold).
        /// </summary>
        public VariableTypeNode Node { get; set; }
    }
}
