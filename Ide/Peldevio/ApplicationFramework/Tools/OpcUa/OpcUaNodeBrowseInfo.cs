/*
 * Carries one browsed node's identifier, names, namespace index and id type, all fixed at
 * construction; only the namespace prefix can change afterwards.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
	/// <inheritdoc/>
	public class OpcUaNodeBrowseInfo:IOpcUaNodeBrowseInfo
	{
		/// <summary>
		/// Held as object; readers such as the browse name resolver use its ToString form.
		/// </summary>
		private readonly object _identifier;
		private readonly string _displayName;
		private readonly string _browseName;
		private readonly ushort _namespaceIndex;
		/// <summary>
		/// Not set by the constructor, so it stays null until a caller assigns it.
		/// </summary>
		private string _namespacePrefix;
		private readonly string _idType; 
		/// <summary>
		/// DisplayName defaults to an empty string when omitted, while browse name and id type are
		/// stored as given, null included.
		/// </summary>
		public OpcUaNodeBrowseInfo(object identifier, string browseName, ushort namespaceIndex, string idType, string displayName = "")
		{
			_identifier = identifier;
			_displayName = displayName;
			_browseName = browseName;
			_namespaceIndex = namespaceIndex;
			_idType = idType;
		}
		
		/// <inheritdoc/>
		public object Identifier
		{
			get { return _identifier; }
		}

		/// <inheritdoc/>
		public string DisplayName
		{
			get { return _displayName; }
		}

		/// <inheritdoc/>
		public string BrowseName
		{
			get { return _browseName; }
		}

		/// <inheritdoc/>
		public ushort NamespaceIndex
		{
			get { return _namespaceIndex; }
		}

		/// <inheritdoc/>
		public string NamespacePrefix
		{
			get { return _namespacePrefix; }
			set { _namespacePrefix = value; }
		}

		/// <inheritdoc/>
		public string IdType
		{
			get
			{
				return _idType;
			}
		}
	}
}
