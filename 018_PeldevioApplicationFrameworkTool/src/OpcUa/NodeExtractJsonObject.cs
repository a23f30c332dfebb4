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

        /// <summary>The browsed node when it is a variable type held in the session's node cache.</summary>
        public VariableTypeNode Node { get; set; }
    }
}
