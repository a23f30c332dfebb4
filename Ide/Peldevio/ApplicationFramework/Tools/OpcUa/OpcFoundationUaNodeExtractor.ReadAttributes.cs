/*
 * Reads OPC UA attributes for batches of node ids with one session read per batch and stores the
 * results per node in attributeCache. ReadAttributes builds one request entry for each selected
 * node and each attribute in the static attribute list, sends them in a single ReadAsync, and then
 * walks the results in request order. It groups consecutive entries that share a node id.
 * DownloadRemainingReferences splits reference node ids with TakeMany(1000) and reads each group
 * under its own progress task. GetNodesReferences starts node building at the Objects folder.
 */
using log4net;
using Peldevio.ApplicationFramework.Common.Constants;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Opc.Ua;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    public partial class OpcFoundationUaNodeExtractor : IOpcUaNodeExtractor
    {
    private async Task<bool> ReadAttributes(IEnumerable<NodeId> nodeIds)
    {
        var attributesToRead = new ReadValueIdCollection();

        // Each node passing IsNodeToRead gets its attributes added back to back in the same order,
        // so one node's entries are contiguous. For example, 2 nodes with 3 attributes give 6
        // entries: indexes 0-2 for the first node and 3-5 for the second.
        foreach (var nodeId in nodeIds.Where(IsNodeToRead))
        {
            foreach (uint attribute in OpcFoundationUaNodeExtractor.attributesToRead)
            {
                ReadValueId attributeToRead = new ReadValueId()
                {
                    NodeId = nodeId,
                    AttributeId = attribute
                };

                attributesToRead.Add(attributeToRead);
            }
        }

        // If no entries were built, the method reports success without calling the server.
        if (attributesToRead.Count == 0)
        {
            return true;
        }

        DataValueCollection readResults;
        DiagnosticInfoCollection diagnosticInfos;

        try
        {
            var readResponse = await Session.ReadAsync(
                null,
                0,
                TimestampsToReturn.Both,
                attributesToRead,
                CancellationToken.None).ConfigureAwait(false);

            readResults = readResponse.Results;
            diagnosticInfos = readResponse.DiagnosticInfos;
        }
        catch (ServiceResultException ex)
        {
            // A service failure is logged at debug level and returns false, and nothing is cached.
            Log.Debug(string.Format(TextsIde.UnableToRead, TextsIde.Attribute), ex);
            return false;
        }

        // The grouping below pairs result i with request i, so both collections must line up by
        // index.
        ClientBase.ValidateResponse(readResults, attributesToRead); // index num has to technically be the same for nodeid and attribute to be correct at the end
        Assert.IsTrue(readResults.Count() == attributesToRead.Count());

        NodeIdAttributeEntry jobData;
        NodeId currentNodeId = null;
        DataValueCollection nodeAttributes = new DataValueCollection();
        int start = 0;

        ClientBase.ValidateDiagnosticInfos(diagnosticInfos, attributesToRead);

        // When the node id changes, the previous node's range [start, index) is stored with its
        // gathered results. In the 6-entry example, index 3 stores entries 0-2 and sets start to
        // 3.
        for (int index = 0; index < attributesToRead.Count; index++)
        {
            if ((currentNodeId != null && currentNodeId.Equals(attributesToRead[index].NodeId)))
            {
                nodeAttributes.Add(readResults[index]);
                continue;
            }

            if (currentNodeId != null)
            {
                // Copy only the current node id
                var nodeAttributesToUpdate = new ReadValueIdCollection(index - start);
                for (int i = start; i < index; i++)
                {
                    nodeAttributesToUpdate.Add(attributesToRead[i]);
                }

                jobData = new NodeIdAttributeEntry(nodeAttributesToUpdate, nodeAttributes);

                attributeCache.TryAdd(currentNodeId, jobData);

                // A fresh collection is needed because the previous one now belongs to the cached
                // entry.
                nodeAttributes = new DataValueCollection();
                start = index;
            }

            currentNodeId = attributesToRead[index].NodeId;
            nodeAttributes.Add(readResults[index]);
        }

        // The last node has no following change of id, so its range is stored here. In the
        // example, that range is entries 3-5.
        if (currentNodeId != null && nodeAttributes.Count > 0)
        {
            var nodeAttributesToUpdate = new ReadValueIdCollection(attributesToRead.Count - start);
            for (int i = start; i < attributesToRead.Count; i++)
            {
                nodeAttributesToUpdate.Add(attributesToRead[i]);
            }

             jobData = new NodeIdAttributeEntry(nodeAttributesToUpdate, nodeAttributes);
            attributeCache.TryAdd(currentNodeId, jobData);
        }

        return true;
    }

    // Downloads all references
    private async Task DownloadRemainingReferences(ReferenceDescriptionCollection references,
        IOpcUaNode opcServerNode)
    {
        // 1000 is the limited amount of nodes we can send to Session Read Async
        var groups = references.Select(r => OpcUaNodeUtility.GetNodeId(r.NodeId)).TakeMany(1000).ToArray();
        for (int i = 0; i < groups.Length; i++)
        {
            var additionalInfo = string.Empty;
            // The range label is shown only when there are several groups. For example, the second
            // of several groups for 2500 references shows "[1000-2500]".
            if (groups.Length > 1)
            {
                additionalInfo = "[" + (i * 1000) + "-" + references.Count + "]";
            }

            using var task = progressService.BeginTask(
                            string.Format(
                                "Importing tags for {0} {1} {2}",
                                opcServerNode.Name,
                                TextsIde.ImportingTags,
                                additionalInfo),
                            true,
                            isCancelable: true);

            // The boolean result is not checked, so later groups are still read. The progress task
            // is disposed at the end of each iteration.
            await ReadAttributes(groups[i]);
        }
    }

    public async Task GetNodesReferences()
    {
        await BuildOpcUaNode(new NodeId(Objects.ObjectsFolder), null).ConfigureAwait(false);
    }
    }
}
