namespace Peldevio.ApplicationFramework.Interfaces.OpcUaClient.Dotnet
{
    /// <summary>
    /// An address given by the node id: its type (string or numeric) and its value.
    /// </summary>
    public class NodeIdAddressDescriptor : OpcUaAddressDescriptor
    {
        public NodeIdAddressDescriptor(bool isValid, string namespaceValue, NodeIdType nodeIdType, Opc.Ua.Variant nodeIdValue)
            : base(isValid, namespaceValue)
        {
            NodeIdType = nodeIdType;
            NodeIdValue = nodeIdValue;
        }

        public NodeIdType NodeIdType { get; }

        public Opc.Ua.Variant NodeIdValue { get; }
    }
}
