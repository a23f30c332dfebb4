using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Opc.Ua;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    /// <summary>
    /// The browse and attribute reads of the extractor's tree walk, through the session of an
    /// <see cref="OpcUaSession"/>.
    /// </summary>
    public static class OpcUaWrapper
    {
        /// <summary>The attributes <see cref="ReadAttributes"/> reads, in read order.</summary>
        internal static readonly uint[] AttributesToRead =
        {
            Opc.Ua.Attributes.UserAccessLevel,
            Opc.Ua.Attributes.ValueRank,
            Opc.Ua.Attributes.ArrayDimensions
        };

        /// <summary>Browses the forward hierarchical references of each node; one result per node, in order.</summary>
        public static async Task<IList<NodeExtractJsonObject>> BrowseOpcStruct(OpcUaSession session, NodeIdCollection nodeIds)
        {
            var nodesToBrowse = new BrowseDescriptionCollection();

            foreach (var nodeId in nodeIds)
            {
                nodesToBrowse.Add(new BrowseDescription
                {
                    NodeId = nodeId,
                    BrowseDirection = BrowseDirection.Forward,
                    ReferenceTypeId = ReferenceTypeIds.HierarchicalReferences,
                    IncludeSubtypes = true,
                    NodeClassMask = 0,
                    ResultMask = (uint)BrowseResultMask.All
                });
            }

            var response = await session.Session.BrowseAsync(null, null, 0, nodesToBrowse, CancellationToken.None).ConfigureAwait(false);
            var results = new List<NodeExtractJsonObject>();

            for (var i = 0; i < response.Results.Count; i++)
            {
                results.Add(new NodeExtractJsonObject
                {
                    StatusCode = response.Results[i].StatusCode,
                    References = response.Results[i].References
                });
            }

            return results;
        }

        /// <summary>Reads <see cref="AttributesToRead"/> of the node; a timeout of 0 leaves the session's own.</summary>
        public static async Task<ReadResponse> ReadAttributes(OpcUaSession session, NodeId nodeId, int timeout = 0)
        {
            var nodesToRead = new ReadValueIdCollection();

            foreach (var attributeId in AttributesToRead)
            {
                nodesToRead.Add(new ReadValueId { NodeId = nodeId, AttributeId = attributeId });
            }

            var requestHeader = new RequestHeader { TimeoutHint = (uint)timeout };

            return await session.Session.ReadAsync(requestHeader, 0, TimestampsToReturn.Both, nodesToRead, CancellationToken.None).ConfigureAwait(false);
        }

        public static OpcUADataValue ToOpcUADataValue(this ReadResponse response)
        {
            return new OpcUADataValue(response.Results);
        }
    }
}
