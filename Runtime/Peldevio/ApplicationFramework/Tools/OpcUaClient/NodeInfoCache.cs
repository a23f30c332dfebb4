namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Threading;
	using System.Threading.Tasks;
	using log4net;
	using Peldevio.ApplicationFramework.Interfaces.OpcUaClient.Dotnet;
	using NodeIdType = Peldevio.ApplicationFramework.Interfaces.OpcUaClient.NodeIdType;
	using Peldevio.ApplicationFramework.Interop.DataSource;
	using Opc.Ua;
	using Opc.Ua.Client;

	#pragma warning disable CA1848 // Use the LoggerMessage delegates
	#pragma warning disable CA1849 // Call async methods when in an async method
	#pragma warning disable CA2000 // Dispose objects before losing scope

	internal class NodeInfoCache
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof(NodeInfoCache));

		private readonly Action<IReadOnlyList<DataValue>, IReadOnlyList<ReadValueId>> m_ValidateResponse;

		private const int CookieNotSet = 0;

		private const int ErrorFail = unchecked((int)0x80004005);

		private const uint Iec61131DateId = 3010;

		private const uint Iec61131TimeOfDayId = 3013;

		private ConcurrentDictionary<int, NodeInfo> m_NodeInfoByCookieDictionary;

		private ConcurrentDictionary<string, ushort> m_NamespaceIndexDictionary;

		private ISession m_Session;

		private int m_NextCookie;

		#region Construction and Destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="NodeInfoCache"/> class.
		/// </summary>
		public NodeInfoCache(ISession session)
		{
			m_Session = session;
			m_NextCookie = 1;

			CreateDictionaries();

			m_ValidateResponse = ClientBase.ValidateResponse;
		}

		public void Dispose()
		{
			Clear();
		}

		#endregion

		/// <summary>
		/// Clears cache
		/// </summary>
		internal void Clear()
		{
			m_NodeInfoByCookieDictionary.Clear();
			m_NamespaceIndexDictionary.Clear();
		}

		/// <summary>
		/// Updates session
		/// </summary>
		internal void UpdateSession(ISession session)
		{
			m_Session = session;
		}

		/// <summary>
		/// Attempts to add data items to the cache and set cookies accordingly.
		/// </summary>
		internal async Task<(int[] Cookies, int Result)> AddDataItemsAsync(OpcUaAddressDescriptor[] addresses, uint count)
		{
			return await AddDataItemsToCacheAndSetCookiesAsync(addresses, count).ConfigureAwait(false);
		}

		/// <summary>
		/// Gets NodeId from cookie, if a node does not exist, null will be returned
		/// </summary>
		internal NodeId GetNodeId(int cookie)
		{
			if (!m_NodeInfoByCookieDictionary.TryGetValue(cookie, out NodeInfo nodeInfo))
			{
				return null;
			}

			return nodeInfo.m_NodeId;
		}

		/// <summary>
		/// Gets the BE data type from cookie, if a node does not exist, BEDATATYPE_NONE will be returned
		/// </summary>
		internal BEDATATYPE GetBeDataType(int cookie)
		{
			if (!m_NodeInfoByCookieDictionary.TryGetValue(cookie, out NodeInfo nodeInfo))
			{
				return BEDATATYPE.None;
			}

			return nodeInfo.m_DataType;
		}

		private class NodeInfo
		{
			public NodeId m_NodeId;

			public BEDATATYPE m_DataType;
		}

		private void CreateDictionaries()
		{
			m_NodeInfoByCookieDictionary = new ConcurrentDictionary<int, NodeInfo>();
			m_NamespaceIndexDictionary = new ConcurrentDictionary<string, ushort>();
		}

		/// <summary>
		/// Attempts to add data items to this cache and set cookies accordingly
		/// </summary>
		/// <param name="addresses">The addresses</param>
		/// <param name="count">The number of addresses</param>
		/// <param name="ct">The cancellation token</param>
		/// <returns>A tuple containing the Cookies and Result</returns>
		private async Task<(int[] Cookies, int Result)> AddDataItemsToCacheAndSetCookiesAsync(OpcUaAddressDescriptor[] addresses, uint count, CancellationToken ct = default)
		{
			int[] cookies = new int[count];
			m_NamespaceIndexDictionary.Clear();
			for (int i = 0; i < count; i++)
			{
				cookies[i] = CookieNotSet;

				// set all nodes with variable type ids
				if (addresses[i]?.IsValid == true)
				{
					var namespaceIndex = await GetNamespaceIndexAsync(addresses[i].NamespaceValue, ct).ConfigureAwait(false);
					if (namespaceIndex.Result == ResultErrorCode.Okay)
					{
						if (addresses[i] is NodeIdAddressDescriptor nodeIdAddress)
						{
							AddNodeIdToCacheAndSetCookie(nodeIdAddress, namespaceIndex.NamespaceIndex, cookies, i);
						}
						else
						{
							Log.Error("Unknown address type: " + addresses[i]?.GetType().Name);
							throw new Exception("Unknown address type");
						}
					}
				}

			}

			var result = await BrowseServerForVariablesAndAddMatchesToCacheAsync(cookies, count, ct).ConfigureAwait(false);

			return (cookies, result);
		}

		/// <summary>
		/// Determines whether the node id status is OK
		/// </summary>
		/// <param name="code">The code</param>
		/// <returns></returns>
		private bool NodeIdStatusOk(StatusCode code)
		{
			if (code == StatusCodes.BadNodeIdExists)
			{
				return false;
			}
			if (code == StatusCodes.BadNodeIdInvalid)
			{
				return false;
			}
			if (code == StatusCodes.BadNodeIdRejected)
			{
				return false;
			}
			if (code == StatusCodes.BadNodeIdUnknown)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Attempts to get the data type of nodes from their cookies, then add them to their nodeinfos
		/// </summary>
		/// <param name="cookies">The cookies</param>
		/// <param name="count">the number of cookies</param>
		/// <param name="ct">The cancellation token</param>
		/// <returns></returns>
		private async Task<int> AddBeDataTypesToCachedNodeInfosAsync(int[] cookies, int count, CancellationToken ct = default)
		{
			// read all the data types for added cookies
			var readValues = new ReadValueIdCollection();
			var cookiesAdded = new List<int>();
			for (int i = 0; i < count; ++i)
			{
				// combine them into an array to make one request
				if (m_NodeInfoByCookieDictionary.TryGetValue(cookies[i], out var nodeInfo))
				{
					readValues.Add(new ReadValueId
					{
						NodeId = (NodeId)nodeInfo.m_NodeId.Clone(),
						AttributeId = Attributes.DataType
					});
					cookiesAdded.Add(cookies[i]);
				}

			}

			if (readValues.Count == 0)
			{
				return ResultErrorCode.Okay;
			}

			var readResult = await m_Session.ReadAsync(null, 0, TimestampsToReturn.Both, readValues, ct).ConfigureAwait(false);

			var nodeIdDatas = readResult.Results;

			m_ValidateResponse(nodeIdDatas, readValues);

			for (int i = 0; i < nodeIdDatas.Count; ++i)
			{
				// get the response for this item.
				DataValue dataValue = nodeIdDatas[i];
				int cookie = cookiesAdded[i];

				// remove node if it was not found
				if (!NodeIdStatusOk(dataValue.StatusCode))
				{
					m_NodeInfoByCookieDictionary.TryRemove(cookie, out _);

					for (int j = 0; j < count; ++j)
					{
						if (cookies[j] == cookie)
						{
							// reset so it is stale
							cookies[j] = CookieNotSet;
							break;
						}
					}

					continue;
				}

				//if the variant is missing or invalid, don't try updating
				if (StatusCode.IsNotGood(dataValue.StatusCode))
				{
					continue;
				}

				// get the node info for this cookie
				if (m_NodeInfoByCookieDictionary.TryGetValue(cookie, out var nodeInfo))
				{
					NodeId dataTypeNodeId = (NodeId)dataValue.Value;
					var typetable = m_Session.NodeCache?.TypeTree?.AsTypeTable();

					var builtInType =
						await TypeInfo.GetBuiltInTypeAsync(dataTypeNodeId, typetable, ct).ConfigureAwait(false);

					// if getting the built in type fails and the data type node id is 0 (invalid), try setting it by the node id
					// workaround for DI DataTypes bad BuiltInType exposure in DataTypeDefinition
					// DI DataTypes have BuiltInType 0 in their structure definitions, which makes sense since they are structures composed of other structures
					// in this case we can just use their literal NodeIds to correctly identify their BuiltInType, since we know what they are - bad implementation from OPC Foundation using this GetBuiltInType function
					if (builtInType == BuiltInType.Null)
					{
						builtInType = GetBuiltInTypeFromKnownIec61131Ids(dataTypeNodeId);
					}

					nodeInfo.m_DataType = ConvertToBeDataType(builtInType);
				}

			}

			return ResultErrorCode.Okay;
		}

		/// <summary>
		/// Converts the BuiltInType to a BE data type
		/// BuiltInType Table: https://reference.opcfoundation.org/Core/Part6/v105/docs/5.1.2
		/// </summary>
		/// <param name="dataType">The data type of the node</param>
		/// <returns>A BE data type</returns>
		private BEDATATYPE ConvertToBeDataType(BuiltInType dataType)
		{
			switch (dataType)
			{
				case BuiltInType.Boolean:
					return BEDATATYPE.BOOL;
				case BuiltInType.Byte:
				case BuiltInType.Int16:
					return BEDATATYPE.INT;
				case BuiltInType.UInt16:
					return BEDATATYPE.UINT;
				case BuiltInType.Int32:
				case BuiltInType.Integer:
					return BEDATATYPE.DINT;
				case BuiltInType.UInt32:
				case BuiltInType.UInteger:
					return BEDATATYPE.UDINT;
				case BuiltInType.Float:
					return BEDATATYPE.REAL4;
				case BuiltInType.Double:
					return BEDATATYPE.REAL8;
				case BuiltInType.String:
					return BEDATATYPE.STRING;
				case BuiltInType.DateTime:
					return BEDATATYPE.TII_1588_1;
				case BuiltInType.SByte:
				case BuiltInType.Int64:
				case BuiltInType.UInt64:
					return BEDATATYPE.None;
				default:
					return BEDATATYPE.None;
			}
		}

		/// <summary>
		/// Gets built-in type from the NodeID if BuiltInType GetTypeAsync fails due to ID being 0 on a native 61131 type
		/// Check NodeID matching: http://www.opcfoundation.org/UA/schemas/IEC61131-3/NodeIds.csv
		/// </summary>
		/// <param name="dataTypeNodeId">The NodeId of the variables data type</param>
		/// <returns>A BuiltInType</returns>
		private static BuiltInType GetBuiltInTypeFromKnownIec61131Ids(NodeId dataTypeNodeId)
		{
			if (dataTypeNodeId == null || dataTypeNodeId.NamespaceIndex != 0 || dataTypeNodeId.IdType != IdType.Numeric)
			{
				return BuiltInType.Null;
			}

			uint dataTypeId = Convert.ToUInt32(dataTypeNodeId.Identifier);
			switch (dataTypeId)
			{
				case Iec61131DateId:
					return BuiltInType.DateTime;
				case Iec61131TimeOfDayId:
					return BuiltInType.String;
				default:
					return BuiltInType.Null;
			}
		}

		/// <summary>
		/// Attempts to add the node to cache and set cookie as "add". Okay even if nodeId exists already
		/// </summary>
		/// <param name="address">The address</param>
		/// <param name="namespaceIndex">The index of the namespace the address is in</param>
		/// <param name="cookies">The cookies array</param>
		/// <param name="cookieIndex">The x-coord in the cookies array to find this cookie</param>
		private void AddNodeIdToCacheAndSetCookie(NodeIdAddressDescriptor address, ushort namespaceIndex, int[] cookies, int cookieIndex)
		{
			var nodeInfo = new NodeInfo();

			if (address.NodeIdType == NodeIdType.String)
			{
				nodeInfo.m_NodeId = new NodeId((string)address.NodeIdValue.Value, namespaceIndex);
			}
			else if (address.NodeIdType == NodeIdType.Numeric)
			{
				nodeInfo.m_NodeId = new NodeId((uint)address.NodeIdValue.Value, namespaceIndex);
			}
			else
			{
				throw new Exception("Unknown address node id type");
			}

			m_NodeInfoByCookieDictionary.TryAdd(m_NextCookie, nodeInfo);
			cookies[cookieIndex] = m_NextCookie;
			m_NextCookie++;

			return;
		}

		/// <summary>
		/// Attempts to read the namespace from the server
		/// </summary>
		/// <param name="namespaceUri">The desired namespace</param>
		/// <param name="ct">The cancellation token</param>
		/// <returns>A tuple containing the NamespaceIndex and the Result</returns>
		private async Task<(ushort NamespaceIndex, int Result)> GetNamespaceIndexAsync(string namespaceUri, CancellationToken ct = default)
		{
			if (m_NamespaceIndexDictionary.TryGetValue(namespaceUri, out var index))
			{
				return (index, ResultErrorCode.Okay);
			}

			var result = await GetNamespaceIndexFromServerAsync(namespaceUri, ct).ConfigureAwait(false);

			if (result.Result == ResultErrorCode.Okay)
			{
				var namespaceIndex = (ushort)result.NamespaceIndex;

				m_NamespaceIndexDictionary.TryAdd(namespaceUri, namespaceIndex);
				return (namespaceIndex, ResultErrorCode.Okay);
			}
			else
			{
				return (0, result.Result);
			}
		}

		/// <summary>
		/// Attempts to read the namespace from the server without checking this object's cache
		/// </summary>
		/// <param name="namespaceUri">The desired namespace</param>
		/// <param name="ct">The cancellation token</param>
		/// <returns>A tuple containing the NamespaceIndex and the Result</returns>
		private async Task<(int NamespaceIndex, int Result)> GetNamespaceIndexFromServerAsync(string namespaceUri, CancellationToken ct = default)
		{
			var readResponse = await m_Session.ReadValueAsync(Variables.Server_NamespaceArray, ct).ConfigureAwait(false);
			var namespaceArray = readResponse.Value as string[];

			for (int i = 0; i < namespaceArray.Length; ++i)
			{
				if (namespaceUri.CompareTo(namespaceArray[i]) == 0)
				{
					return (i, ResultErrorCode.Okay);
				}
			}

			return (0, ErrorFail);
		}

		/// <summary>
		/// Attempts to add the data types of the cached nodes for the cookies
		/// </summary>
		/// <param name="cookies">The cookies array</param>
		/// <param name="count">The number of cookies</param>
		/// <param name="ct">The cancellation token</param>
		/// <returns>The fail code if no session, otherwise the result of adding the data types</returns>
		private async Task<int> BrowseServerForVariablesAndAddMatchesToCacheAsync(int[] cookies, uint count, CancellationToken ct = default)
		{
			if (m_Session == null)
			{
				return ErrorFail;
			}

			return await AddBeDataTypesToCachedNodeInfosAsync(cookies, (int)count, ct).ConfigureAwait(false);
		}
	}
}
