using System;
using System.Linq;
using System.Text;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.OpcUaClient.Dotnet;
using NodeIdType = Peldevio.ApplicationFramework.Interfaces.OpcUaClient.NodeIdType;
using static Peldevio.ApplicationFramework.Interfaces.OpcUaClient.NodeIdTypeExtensions;


namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
	public class OpcUaNodeNameResolver
	{
		#region Public

		#region Enums

		public enum NamespaceRepresentation
		{
			NamespacePrefix,
			NamespaceUri
		}

		#endregion Enums


		public OpcUaNodeNameResolver(IDataSourceContainer dataSourceContainer)
		{
			this.dataSourceContainer = dataSourceContainer ?? throw new ArgumentNullException(nameof(dataSourceContainer));
		}


		/// <summary>
		///     <para>
		///         Builds a new <see cref="OpcUaAddressDescriptor" /> from the OPC UA address in value, using the
		///         namespace inside value.
		///     </para>
		///     <para>
		///         <see cref="GetAddressDescriptor" /> should be used in most cases, this method only if namespace inside value
		///         should be used instead of project information.
		///     </para>
		/// </summary>
		public OpcUaAddressDescriptor GetAddressDescriptorRuntime(string value,
			NamespaceRepresentation namespaceRepresentation)
		{
			return BuildOpcUaAddressDescriptor(value, namespaceRepresentation);
		}

		/// <summary>
		///     This Get method is for configuration use. Depending on the value string value will
		///     create a <see cref="OpcUaAddressDescriptor" /> from value or project information. 
		///     Runtime related code: use the <see cref="GetValidDataItemId" /> instead.
		/// </summary>
		/// <param name="value">Tag name, full OPC UA address or just part of it</param>
		/// <param name="namespaceRepresentation">If NamespaceUri is used tags may break due to version update of the server</param>
		/// <returns>
		///     <para>
		///         Returns configured tag info <see cref="OpcUaAddressDescriptor" /> for configuration tags.
		///         Tags are referenced with namespace Uri.
		///         Opc Ua specification use this kind of identifier whenever possible:
		///         "Object Identifier (OID) that identifies a particular abstract or physical resource",
		///         i.e. namespace uri
		///     </para>
		///     <para>
		///         Example: http://device.example/path/to/specific/config/version.xml#mynamespace
		///     </para>
		///     <para>
		///         Note: one namespace uri can serve several address spaces. Even if not used
		///         in most cases, it enables access to other address spaces without changing the
		///         namespace uri. On the other hand, it can be more complicated to resolve
		///         the tags.
		///     </para>
		///     <para>
		///         As that is normally not used in UA namespace prefix is also supported by some
		///         methods.
		///     </para>
		/// </returns>
		public OpcUaAddressDescriptor GetAddressDescriptor(string value, NamespaceRepresentation namespaceRepresentation)
		{
			if (IsOpcUaAddress(value))
				return BuildOpcUaAddressDescriptor(value, namespaceRepresentation);

			return BuildAddressDescriptorFromProject(value, namespaceRepresentation);
		}

		  public string GetNameSpaceUriFromNamespaceName(string namespaceName)
		  {
			  var namespaceInfo = DataSourceContainer.OpcUaNamespaceInfos.FirstOrDefault(nsInfo => String.Compare(nsInfo.Name, namespaceName) == 0);
			  var namespaceUri = namespaceInfo == null ? String.Empty : namespaceInfo.Uri;
			  return namespaceUri;
		  }

		  /// <summary>
		/// Returns the text shown for the given address, optionally with default namespace and type.
		/// </summary>
		public string GetDisplayText(string value, bool showDefaultNamespaceAndType)
		{
			return AddressDisplayFormatter.GetDisplayText(value, showDefaultNamespaceAndType);
		}

		public string GetValidDataItemId(string value)
		{
			if (IsValidOpcUaAddress(value))
				return value;

			if (IsValidNamespaceWithTag(value))
				return value;

			if (IsValidNamespaceWithPrefix(value))
				return ConvertPrefixToUriDataItemId(value);

			return BuildDataItemIdWithDefaultAndTag(value);
		}

		/// <summary>
		/// Removes the namespace from an address, i.e returns the BrowseName only 
		/// </summary>
		public string RemoveNamespace(string value)
		{
			if (!IsValidNamespaceWithPrefix(value))
				return value;
			
			var idx = FindNamespaceNameSeparatorIndex(value);
			if (idx == -1)
				return value;

			var sb = new StringBuilder(value);
			sb.Remove(0, idx + 1);
			return sb.ToString();
		}

		#endregion Public

		#region Internal

		internal string GetAddressValueString(string value)
		{
			var descriptor = GetAddressDescriptor(value, NamespaceRepresentation.NamespacePrefix);
			string addressStr;
			if (descriptor is NodeIdAddressDescriptor nodeId)
				addressStr = nodeId.NodeIdValue.ToString();
			else if (descriptor is BrowseNameAddressDescriptor bn)
				addressStr = bn.BrowseName;
			else
				throw new InvalidOperationException("Invalid descriptor type for OPC UA tag address");

			return addressStr;
		}

		#endregion Internal

		#region Private

		private OpcUaAddressDisplayFormatter addressDisplayFormatter;
		private readonly IDataSourceContainer dataSourceContainer;

		private IDataSourceContainer DataSourceContainer => dataSourceContainer;

		private OpcUaAddressDisplayFormatter AddressDisplayFormatter =>
			addressDisplayFormatter ?? (addressDisplayFormatter = new OpcUaAddressDisplayFormatter(this, DataSourceContainer));
		
		private static readonly string[] PossibleTypes =
			NodeIdType.String.GetPossibleNodeTypesDisplayNames().Select(item => item.ToLower()).ToArray();
		
		/// <summary>
		/// If identified as NodeId the type is removed
		/// </summary>
		private static (NodeIdType, string typeRemoved) ExtractNodeIdType(string value, bool containsNamespace, int startIndexOfNamespace, int indexOfNamespaceSeparator)
		{
			var type = NodeIdType.String; // default type returned if no type is found
			if (indexOfNamespaceSeparator < 0)
				return (type, value); // namespace separator is not found, not a NodeId - definitely

			var typeString = value.Substring(0, indexOfNamespaceSeparator);
			var typeIndex = Array.IndexOf(PossibleTypes, typeString.ToLower());
			if (typeIndex >= 0)
				return ((NodeIdType)typeIndex, value.Substring(indexOfNamespaceSeparator + 1)); // Has a NodeId type because any valid type has been found before any separator

			if (indexOfNamespaceSeparator > startIndexOfNamespace) // there must be a separator between ns and the type
			{
				var type2Index = Array.IndexOf(PossibleTypes, value.Substring(startIndexOfNamespace + 1, indexOfNamespaceSeparator - startIndexOfNamespace - 1).ToLower());
				if (type2Index >= 0)
				{
					return ((NodeIdType)type2Index, value.Substring(indexOfNamespaceSeparator + 1)); // Has a NodeId type because it is after the namespace index
				}
			}

			// Maybe the type starts the string, or is not known - in that case nothing can be resolved
			// If ns was given, known or not, return what follows as browse name, otherwise return full string as browse name
			return containsNamespace ? (type, value.Substring(startIndexOfNamespace + 1)) : (type, value);
		}

		private static (bool success, Opc.Ua.Variant value) GetValueOfNodeId(string value, NodeIdType type)
		{
			if (type == NodeIdType.String)
				return (true, new Opc.Ua.Variant(value));

			if (uint.TryParse(value, out var uintValue))
				return (true, new Opc.Ua.Variant(uintValue));

			return (false, default(Opc.Ua.Variant));
		}

		private OpcUaAddressDescriptor BuildAddressDescriptorFromProject(string value,
			NamespaceRepresentation namespaceRepresentation)
		{
			var namespaceFromTag = FindFirstNamespaceWith(value, StringComparison.InvariantCultureIgnoreCase);

			// Find namespace uri if exist in tag and add it into value or else
			// take namespace from project
			bool containsNamespace = !string.IsNullOrEmpty(namespaceFromTag);
			var nsSeparatorIndex = containsNamespace ? FindNamespaceNameSeparatorIndex(value) : -1;
			string namespaceString = GetNamespaceOrDefaultString(namespaceFromTag, containsNamespace, namespaceRepresentation);

			if (containsNamespace)
				value = value.Substring(nsSeparatorIndex + 1);

			return new BrowseNameAddressDescriptor(namespaceString, value);
		}

		private OpcUaAddressDescriptor BuildOpcUaAddressDescriptor(string value,
			NamespaceRepresentation namespaceRepresentation)
		{
			value = value.Substring(NetworkPrefixes.OpcUa.Length);
			var namespaceFromTag = FindFirstNamespaceWith(value, StringComparison.InvariantCultureIgnoreCase);
			bool containsNamespace = !string.IsNullOrEmpty(namespaceFromTag);
			var nsSeparatorIndex = containsNamespace ? FindFirstNamespaceSeparatorIndex(value) : -1;
			var namespaceString = GetNamespaceOrDefaultString(namespaceFromTag, containsNamespace, namespaceRepresentation);

			var (nodeIdType, nodeIdValue) = ExtractNodeIdType(value, containsNamespace, nsSeparatorIndex, FindFirstNamespaceSeparatorIndex(value, containsNamespace));
			var (success, opcUaValue) = GetValueOfNodeId(nodeIdValue, nodeIdType);

			return new NodeIdAddressDescriptor(success, namespaceString, nodeIdType, opcUaValue);
		}

		/// <summary>
		/// Returns namespaceName or namespaceUri, default or if not found in project default 
		/// </summary>
		/// <param name="namespaceRepresentation">Controls what we will return</param>
		/// <returns>namespaceName or namespaceUri</returns>
		private string GetNamespaceOrDefaultString(string namespaceName, bool foundNamespaceSeparatorIndex, NamespaceRepresentation namespaceRepresentation)
		{
			var namespaceRepresentationString = foundNamespaceSeparatorIndex
				? namespaceName 
				: DataSourceContainer.OpcUaDefaultNamespaceName;

			if (namespaceRepresentation == NamespaceRepresentation.NamespaceUri)
				namespaceRepresentationString = GetNameSpaceUriFromNamespaceName(namespaceRepresentationString);

			return namespaceRepresentationString;
		}

		private int FindFirstNamespaceSeparatorIndex(string value)
		{
			return value.IndexOf(DataSourceContainer.OpcUaNamespaceNameBrowseNameSeparator.ToString(), StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Finds the position of the first separator, or, when findIndexOfNamespace is set,
		/// the position of the separator that follows it
		/// </summary>
		private int FindFirstNamespaceSeparatorIndex(string value, bool findIndexOfNamespace)
		{
			var firstSeparator = FindFirstNamespaceSeparatorIndex(value);
			return findIndexOfNamespace
				? firstSeparator + 1 + FindFirstNamespaceSeparatorIndex(value.Substring(firstSeparator + 1)) // search for ns separator from start of ns, i.e. from after the first separator
				: firstSeparator;
		}

		private int FindNamespaceNameSeparatorIndex(string value)
		{
			return value.IndexOf(DataSourceContainer.OpcUaNamespaceNameBrowseNameSeparator.ToString(), StringComparison.Ordinal);
		}

		/// <summary>
		/// Check if the given address has a known namespace
		/// </summary>
		/// <param name="comparison">comparison used for the namespace name</param>
		/// <returns>known namespace name or empty string</returns>
		private string FindFirstNamespaceWith(string value, StringComparison comparison)
		{
			var namespaceFromTag = GetNamespaceNameFromTag(value);
			return DataSourceContainer.OpcUaNamespaceInfos
				.Select(namespaceInfo => namespaceInfo.Name)
				.FirstOrDefault(name => string.Compare(name, namespaceFromTag, comparison) == 0) ?? string.Empty;
		}

		private bool IsOpcUaAddress(string value)
		{
			return value.StartsWith(NetworkPrefixes.OpcUa);
		}

		private bool IsValidOpcUaAddress(string value)
		{
			var isValidAddress = IsOpcUaAddress(value);
			if (isValidAddress)
			{
				var opcUaConfig = value.Substring(NetworkPrefixes.OpcUa.Length);
				isValidAddress = IsValidNamespaceWithTag(opcUaConfig); // the address must be known in any case
			}
			return isValidAddress;
		}

		private bool IsValidNamespaceWithTag(string value)
		{
			return FindFirstNamespaceWith(value, StringComparison.Ordinal) != String.Empty;
		}

		private bool IsValidNamespaceWithPrefix(string value)
		{
			return FindFirstNamespaceWith(value, StringComparison.OrdinalIgnoreCase) != String.Empty;
		}

		private string GetNamespaceNameFromTag(string value)
		{
			var separatorIndex = FindNamespaceNameSeparatorIndex(value);
			if (separatorIndex == -1)
				return string.Empty;

			return value.Substring(0, separatorIndex);
		}

		private string ConvertPrefixToUriDataItemId(string value)
		{
			var foundNamespaceName =
				FindFirstNamespaceWith(value, StringComparison.OrdinalIgnoreCase);
			var namespaceNameFromTag =
				    GetNamespaceNameFromTag(value);
			return foundNamespaceName + value.Substring(namespaceNameFromTag.Length);
		}

		private string BuildDataItemIdWithDefaultAndTag(string value)
		{
			return $"{DataSourceContainer.OpcUaDefaultNamespaceName}{DataSourceContainer.OpcUaNamespaceNameBrowseNameSeparator}{value}";
		}

		#endregion Private
	}
}
