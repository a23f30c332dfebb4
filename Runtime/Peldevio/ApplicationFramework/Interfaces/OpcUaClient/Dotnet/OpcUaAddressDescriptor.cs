namespace Peldevio.ApplicationFramework.Interfaces.OpcUaClient.Dotnet
{
    /// <summary>
    /// The address of a tag on an OPC UA server: the namespace it is in and, in the derived classes,
    /// the node id or the browse name within it.
    /// </summary>
    public abstract class OpcUaAddressDescriptor
    {
        protected OpcUaAddressDescriptor(bool isValid, string namespaceValue)
        {
            IsValid = isValid;
            NamespaceValue = namespaceValue;
        }

        /// <summary>
        /// Gets whether the address could be parsed.
        /// </summary>
        public bool IsValid { get; }

        /// <summary>
        /// Gets the namespace: its uri, its name or its index, as the address gave it.
        /// </summary>
        public string NamespaceValue { get; }
    }
}
