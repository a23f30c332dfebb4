/*
 * Adapts the class to the extractor contract by forwarding each interface member to a public or
 * private method, and sizes the server's address space before a lazy browse starts.
 * RetrieveOpcUaNodesLazyAsync checks the connection, probes with a bounded breadth-first traversal
 * from the Objects folder, and passes a deep-crawl flag to root extraction when the probe hit a
 * limit. The probe browses each level in batches sized from the server's operation limits and
 * counts each newly seen node once. DisconnectAsync clears Session after the server disconnect
 * completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Opc.Ua;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    public partial class OpcFoundationUaNodeExtractor : IOpcUaNodeExtractor
    {
        // The extractor contract's names for the members below and in the other parts.
        Task IOpcUaNodeExtractor.ConnectAsync(string url) => this.ConnectToServerAsync(url);

        /// <summary>
        /// The interface call passes no cancellation token, so the default one is used.
        /// </summary>
        Task<NodeExtractionResult<LazyBrowseOpcUaNode>> IOpcUaNodeExtractor.CreateOpcUaNodeFromObjectsAsync() => this.RetrieveOpcUaNodesLazyAsync();

        Task<NodeExtractionResult<IEnumerable<Interfaces.IOpcUaNode>>> IOpcUaNodeExtractor.CreateOpcUaNodeFromNodesAsync(IEnumerable<IOpcUaAddressAndPositionInfo> nodeInfos) => this.ExtractNodesAsync(nodeInfos);

        Task<string[]> IOpcUaNodeExtractor.ExtractNamespaceArrayAsync() => this.GetEndpointsAsync();

        Task<ServerProbeResult> IOpcUaNodeExtractor.ProbeServerAsync(int maxNodes, int maxDepth) => this.ProbeServerAsync(maxNodes, maxDepth);

        public async Task<NodeExtractionResult<LazyBrowseOpcUaNode>> RetrieveOpcUaNodesLazyAsync(CancellationToken cancellationToken = default)
        {
            this.EnsureConnected();
            NodeId startingNode = ObjectIds.ObjectsFolder;
            var probe = await this.ProbeServerAsync(maxNodes: 100, maxDepth: 60).ConfigureAwait(false);
            // With maxNodes 100 the probe caps as soon as the 101st new node is counted, so a deep
            // crawl is chosen for that case or for a frontier still open at level 60; a smaller
            // tree stays shallow.
            var isDeepCrawl = probe.Capped || probe.NodeCount > 100;
            return await this.ExtractRootNodes(startingNode, isDeepCrawl).ConfigureAwait(false);
        }

        public async Task DisconnectAsync()
        {
            // Session is cleared only after the disconnect finishes, so if DisconnectAsync throws,
            // Session keeps its old value.
            await this.serverConnection.DisconnectAsync();
            this.Session = null;
        }

        public async Task<string[]> GetEndpointsAsync()
        {
            this.EnsureConnected();
            // The namespace tables are fetched before the cache is read, so each call refreshes
            // them first.
            await this.FetchNamespaceTablesAsync().ConfigureAwait(false);
            return this.attributeNamesCache;
        }

        /// <summary>
        /// Performs a bounded breadth-first traversal from the Objects folder to estimate the size of the
        /// server's address space. Stops at <paramref name="maxNodes"/> unique nodes or <paramref name="maxDepth"/>
        /// hops, whichever comes first, and reports <see cref="ServerProbeResult.Capped"/> when either limit
        /// is hit. Inverse references are ignored and each node is counted once.
        /// </summary>
        private async Task<ServerProbeResult> ProbeServerAsync(int maxNodes, int maxDepth)
        {
            // Session is read here without a connection check, so callers need an open session
            // before probing.
            var session = this.Session;
            uint serverBatchLimit = session.OperationLimits?.MaxNodesPerBrowse ?? 0u;
            // A missing or zero server limit gives batches of 256; otherwise the batch is the
            // smaller of the limit and 128, e.g. a limit of 1000 gives 128 and a limit of 50 gives
            // 50.
            uint effectiveBatch = serverBatchLimit == 0 ? 256u : Math.Min(serverBatchLimit, 128u);
            int batchSize = (int)effectiveBatch;

            // Seeding the visited set with the root stops references back to the Objects folder
            // from being counted; the root itself is never counted in nodeCount.
            var visited = new HashSet<NodeId> { ObjectIds.ObjectsFolder };
            var currentLevel = new List<NodeId>() { ObjectIds.ObjectsFolder };
            var nodeCount = 0;
            var depthReached = 0;
            var capped = false;
            while (currentLevel.Count > 0 && depthReached < maxDepth)
            {
                var nextLevel = new List<NodeId>();
                var cursor = 0;
                while (cursor < currentLevel.Count)
                {
                    var size = Math.Min(batchSize, currentLevel.Count - cursor);
                    var nodesToBrowse = new BrowseDescriptionCollection(size);
                    for (var i = cursor; i < cursor + size; i++)
                    {
                        // Zero masks accept every node class and ask for no optional fields, since
                        // only the target ids are used.
                        nodesToBrowse.Add(new BrowseDescription
                        {
                            NodeId = currentLevel[i],
                            BrowseDirection = BrowseDirection.Forward,
                            ReferenceTypeId = ReferenceTypeIds.HierarchicalReferences,
                            IncludeSubtypes = true,
                            NodeClassMask = 0,
                            ResultMask = 0
                        });
                    }
                    cursor += size;

                    var browseResult = await this.BrowseTreeAsync(nodesToBrowse, true).ConfigureAwait(false);
                    foreach (var references in browseResult.Values)
                    {
                        foreach (var reference in references)
                        {
                            // References whose target id cannot be resolved are skipped and do not
                            // count toward the limit.
                            var id = OpcUaNodeUtility.GetNodeId(reference.NodeId);
                            if (id == null)
                            {
                                continue;
                            }

                            // A node reached by several references or on several levels is counted
                            // and queued only the first time.
                            if (!visited.Add(id))
                            {
                                continue;
                            }

                            nodeCount++;
                            nextLevel.Add(id);
                            // The node that crosses the limit is still counted, so a capped result
                            // reports maxNodes + 1.
                            if (nodeCount > maxNodes)
                            {
                                capped = true;
                                break;
                            }
                        }

                        // This break and the ones after it unwind the batch, level and outer loops
                        // once the cap is hit.
                        if (capped)
                        {
                            break;
                        }
                    }

                    if (capped)
                    {
                        break;
                    }
                }

                // A level that was cut short by the cap still counts toward depthReached.
                depthReached++;
                currentLevel = nextLevel;
                if (capped)
                {
                    break;
                }
            }

            if (!capped && currentLevel.Count > 0)
            {
                // Reached maxDepth with frontier still populated; treat as a potential truncation.
                capped = true;
            }

            // A frontier that empties before maxDepth leaves Capped false, which means the whole
            // hierarchy below Objects was counted.
            var result = new ServerProbeResult
            {
                NodeCount = nodeCount,
                DepthReached = depthReached,
                Capped = capped,
                EffectiveBatchSize = batchSize
            };
            Log.Debug($"Probe: NodeCount={result.NodeCount} DepthReached={result.DepthReached} Capped={result.Capped} EffectiveBatchSize={result.EffectiveBatchSize}");
            return result;
        }
    }
}
