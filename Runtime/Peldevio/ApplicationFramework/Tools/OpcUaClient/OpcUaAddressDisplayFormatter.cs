using System;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.OpcUaClient.Dotnet;
using NodeIdType = Peldevio.ApplicationFramework.Interfaces.OpcUaClient.NodeIdType;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    /// <summary>
    /// Produces the display text for an OPC UA data source item name, using the
    /// data source's <see cref="IDataSourceContainer"/> settings to decide which
    /// parts of the address to keep.
    /// </summary>
    public class OpcUaAddressDisplayFormatter
    {
        private readonly OpcUaNodeNameResolver _nodeNameResolver;
        private readonly IDataSourceContainer _dataSourceContainer;

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaAddressDisplayFormatter"/> class.
        /// </summary>
        /// <param name="nodeNameResolver">The resolver that turns the raw item-name string into a typed
        /// <see cref="OpcUaAddressDescriptor"/>.</param>
        /// <param name="dataSourceContainer">The data source container whose settings drive the
        /// shortening decisions (default namespace name and the namespace/browse-name separator).</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="nodeNameResolver"/> or
        /// <paramref name="dataSourceContainer"/> is <see langword="null"/>.</exception>
        public OpcUaAddressDisplayFormatter(OpcUaNodeNameResolver nodeNameResolver, IDataSourceContainer dataSourceContainer)
        {
            _nodeNameResolver = nodeNameResolver ?? throw new ArgumentNullException(nameof(nodeNameResolver));
            _dataSourceContainer = dataSourceContainer ?? throw new ArgumentNullException(nameof(dataSourceContainer));
        }

        /// <summary>
        /// Returns the display text for <paramref name="value"/>.
        /// </summary>
        /// <param name="value">The raw item name.</param>
        /// <param name="showDefaultNamespaceAndType">
        /// <see langword="true"/> to keep the default namespace and the numeric NodeId type;
        /// <see langword="false"/> to leave them out.
        /// </param>
        /// <returns>
        /// The display text, with the data source's namespace/browse-name separator after each
        /// non-empty namespace and NodeId type piece.
        /// </returns>
        public string GetDisplayText(string value, bool showDefaultNamespaceAndType)
        {
            var hasPrefix = value.StartsWith(NetworkPrefixes.OpcUa);

            var addressDescriptor = _nodeNameResolver.GetAddressDescriptor(value, OpcUaNodeNameResolver.NamespaceRepresentation.NamespacePrefix);
            if (!addressDescriptor.IsValid)
            {
                throw new Exception("The address could not be resolved");
            }

            var namespacePart = GetNamespacePart(addressDescriptor, showDefaultNamespaceAndType);
            var nodeIdSuffixPart = GetNodeIdSuffixPart(addressDescriptor, hasPrefix, showDefaultNamespaceAndType);
            var browseNamePart = GetBrowseNamePart(addressDescriptor, hasPrefix);
            var prefixPart = hasPrefix ? NetworkPrefixes.OpcUa : string.Empty;

            namespacePart = AppendSeparatorIfNotEmpty(namespacePart);
            nodeIdSuffixPart = AppendSeparatorIfNotEmpty(nodeIdSuffixPart);

            return prefixPart + namespacePart + nodeIdSuffixPart + browseNamePart;
        }

        /// <summary>
        /// Returns the namespace value when the flag is set or when the namespace is not the
        /// data source's default namespace; otherwise <see cref="string.Empty"/>.
        /// </summary>
        private string GetNamespacePart(OpcUaAddressDescriptor addressDescriptor, bool showDefaultNamespaceAndType)
        {
            var isDefaultNamespaceName = string.Equals(addressDescriptor.NamespaceValue, _dataSourceContainer.OpcUaDefaultNamespaceName, StringComparison.Ordinal);

            if (showDefaultNamespaceAndType)
            {
                return addressDescriptor.NamespaceValue;
            }

            if (!isDefaultNamespaceName)
            {
                return addressDescriptor.NamespaceValue;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the NodeId type text of a prefixed NodeId address. A numeric type is only
        /// returned when the flag is set. Otherwise <see cref="string.Empty"/>.
        /// </summary>
        private static string GetNodeIdSuffixPart(OpcUaAddressDescriptor addressDescriptor, bool hasPrefix, bool showDefaultNamespaceAndType)
        {
            if (!hasPrefix || !(addressDescriptor is NodeIdAddressDescriptor nodeIdAddressDescriptor))
            {
                return string.Empty;
            }

            var isNumericNodeIdType = nodeIdAddressDescriptor.NodeIdType == NodeIdType.Numeric;

            string nodeIdTypeText;
            switch (nodeIdAddressDescriptor.NodeIdType)
            {
                case NodeIdType.Numeric:
                    nodeIdTypeText = "i";
                    break;
                case NodeIdType.String:
                    nodeIdTypeText = "s";
                    break;
                default:
                    nodeIdTypeText = nodeIdAddressDescriptor.NodeIdType.ToString();
                    break;
            }

            if (showDefaultNamespaceAndType)
            {
                return nodeIdTypeText;
            }

            if (!isNumericNodeIdType)
            {
                return nodeIdTypeText;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the browse name of an unprefixed browse-name address, or else the NodeId value
        /// of a numeric or string NodeId address.
        /// </summary>
        private static string GetBrowseNamePart(OpcUaAddressDescriptor addressDescriptor, bool hasPrefix)
        {
            if (!hasPrefix)
            {
                if (addressDescriptor is BrowseNameAddressDescriptor browseNameAddressDescriptor)
                {
                    return browseNameAddressDescriptor.BrowseName;
                }
            }

            var nodeIdAddressDescriptor = addressDescriptor as NodeIdAddressDescriptor;
            if (nodeIdAddressDescriptor == null
                || (nodeIdAddressDescriptor.NodeIdType != NodeIdType.Numeric && nodeIdAddressDescriptor.NodeIdType != NodeIdType.String))
            {
                throw new Exception("Emitted address descriptor is neither a browse-name nor NodeId address descriptor");
            }

            var nodeIdValue = nodeIdAddressDescriptor.NodeIdValue;
            return nodeIdValue.ToString();
        }

        /// <summary>
        /// Appends <see cref="IDataSourceContainer.OpcUaNamespaceNameBrowseNameSeparator"/> to a
        /// non-empty piece; returns the piece unchanged when it is empty.
        /// </summary>
        private string AppendSeparatorIfNotEmpty(string part)
        {
            if (string.IsNullOrEmpty(part))
            {
                return part;
            }

            return part + _dataSourceContainer.OpcUaNamespaceNameBrowseNameSeparator;
        }
    }
}
