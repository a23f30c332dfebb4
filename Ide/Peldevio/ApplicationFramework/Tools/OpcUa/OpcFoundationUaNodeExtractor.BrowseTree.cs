/*
 * Browses an OPC UA address space in batches and builds the root of a lazily browsed node tree.
 * BrowseTreeAsync sends browse descriptions through the session and follows continuation points
 * with BrowseNext until each node's references are complete. Requests the server rejected for lack
 * of continuation points are sent again in later rounds, with a growing delay. References are
 * collected in one dictionary keyed by the node that was browsed. ExtractRootNodes reads the
 * root's names, wraps its already fetched children in a LazyBrowseOpcUaNode, and may load all sub
 * nodes before building the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Opc.Ua;

namespace Peldevio.ApplicationFramework.Tools.OpcUa {
  public partial class OpcFoundationUaNodeExtractor : IOpcUaNodeExtractor {

    /// <summary>
    /// Any exception is wrapped in a ServiceResultException with BadNotConnected, or the method
    /// returns null when throwOnError is false.
    /// </summary>
    private async Task<Dictionary<NodeId, ReferenceDescriptionCollection>> BrowseTreeAsync (BrowseDescriptionCollection browseDescriptionCollection, bool throwOnError = true) {
      if(browseDescriptionCollection.Count == 0) {
        return new Dictionary<NodeId, ReferenceDescriptionCollection>();
      }
      try {
        var result = new Dictionary<NodeId, ReferenceDescriptionCollection>();
        var nextRoundBrowseDescriptionCollection = new BrowseDescriptionCollection();
        int retryCounter = 0;
        int amountOfNodes = 0;

        do {
          BrowseResultCollection results;
          DiagnosticInfoCollection diagnosticInfos;
          var response = await this.Session.BrowseAsync(null, null, 0, browseDescriptionCollection, CancellationToken.None).ConfigureAwait(false);

          results = response.Results;
          diagnosticInfos = response.DiagnosticInfos;

          // These checks make sure results line up with the requests, so results[ii] can be
          // matched to browseDescriptionCollection[ii] by index.
          ClientBase.ValidateResponse(results, browseDescriptionCollection);
          ClientBase.ValidateDiagnosticInfos(diagnosticInfos, browseDescriptionCollection);
          ByteStringCollection continuationPoints = new ByteStringCollection();
          var originalNodeIdList = new List<NodeId>();
          for(int ii = 0; ii < browseDescriptionCollection.Count; ii++) {
            // Only BadNoContinuationPoints is queued for another round. Other bad statuses drop
            // that node without any error.
            if(StatusCode.IsBad(results[ii].StatusCode)) {
              if(results[ii].StatusCode == StatusCodes.BadNoContinuationPoints) {
                nextRoundBrowseDescriptionCollection.Add(browseDescriptionCollection[ii]);
              }
              continue;
            }
            var originalNodeId = browseDescriptionCollection[ii].NodeId;
            if(results[ii].References.Count > 0) {
              AddReferences(result, originalNodeId, results[ii].References);
            }
            if(results[ii].ContinuationPoint != null && results[ii].ContinuationPoint.Length > 0) {
              continuationPoints.Add(results[ii].ContinuationPoint);
              // originalNodeIdList is kept parallel to continuationPoints, so each BrowseNext
              // result at index ii can be mapped back to the node it pages through.
              originalNodeIdList.Add(originalNodeId);
            }
          }

          while(continuationPoints.Count > 0) {
            var browseNextResponse = await this.Session.BrowseNextAsync(null, false, continuationPoints, CancellationToken.None).ConfigureAwait(false);
            results = browseNextResponse.Results;
            diagnosticInfos = browseNextResponse.DiagnosticInfos;

            ClientBase.ValidateResponse(results, continuationPoints);
            ClientBase.ValidateDiagnosticInfos(diagnosticInfos, continuationPoints);
            ByteStringCollection revisedContinuationPoints = new ByteStringCollection();
            var revisedOriginalNodeIdList = new List<NodeId>();
            for(int ii = 0; ii < continuationPoints.Count; ii++) {
              // A bad BrowseNext result ends paging for that node. References already added for it
              // stay in the result.
              if(!StatusCode.IsBad(results[ii].StatusCode)) {
                var originalNodeId = originalNodeIdList[ii];
                if(results[ii].References.Count > 0) {
                  AddReferences(result, originalNodeId, results[ii].References);
                }
                if(results[ii].ContinuationPoint != null && results[ii].ContinuationPoint.Length > 0) {
                  revisedContinuationPoints.Add(results[ii].ContinuationPoint);
                  revisedOriginalNodeIdList.Add(originalNodeId);
                }
              }
            }
            // The loop ends once no result hands back a new continuation point.
            continuationPoints = revisedContinuationPoints;
            originalNodeIdList = revisedOriginalNodeIdList;
          }


          browseDescriptionCollection = nextRoundBrowseDescriptionCollection;
          nextRoundBrowseDescriptionCollection = new BrowseDescriptionCollection();
          if(browseDescriptionCollection.Count > 0) {
            // The counter rises only when the retry batch did not shrink since the previous round.
            // For example, 10 nodes followed by 10 gives a counter of 1 and a 50 ms wait, while 10
            // followed by 7 resets it to 0.
            if(browseDescriptionCollection.Count >= amountOfNodes && amountOfNodes > 0) {
              retryCounter++;
              // After 51 rounds without progress, the remaining nodes are logged and left out of
              // the result.
              if(retryCounter > 50) {
                Log.Warn(string.Format("{0} nodes were retried to be request after {1} retries.", browseDescriptionCollection.Count, 50));
                break;
              }
            } else {
              retryCounter = 0;
            }
            amountOfNodes = browseDescriptionCollection.Count;
            // The wait is 0 ms after progress and grows by 50 ms for each round that makes no
            // progress.
            await Task.Delay(50 * retryCounter).ConfigureAwait(false);
          }
        } while(browseDescriptionCollection.Count > 0);
        return result;
      }
      catch(Exception ex) {
        if(throwOnError) {
          throw new ServiceResultException(ex, StatusCodes.BadNotConnected);
        }
        return null;
      }
    }

    private async Task<NodeExtractionResult<LazyBrowseOpcUaNode>> ExtractRootNodes (NodeId objectsFolderNodeId, bool isRootNode) {
      string rootNodeDisplayName = await this.GetCachedNodeAttributeAsync<string>(objectsFolderNodeId, this.ExtractDisplayName).ConfigureAwait(false);
      string rootNodeBrowseName = await this.GetCachedNodeAttributeAsync<string>(objectsFolderNodeId, this.ExtractBrowseName).ConfigureAwait(false);
      IList<LazyBrowseOpcUaNode> rootChildNodes = await this.GetLazyStructureAsync(objectsFolderNodeId, isRootNode).ConfigureAwait(false);

      // The closure returns the child list fetched above, and ChildrenLoaded marks it as already
      // present.
      LazyBrowseOpcUaNode rootNodeInternal = new LazyBrowseOpcUaNode(() => rootChildNodes, new OpcUaNodeBrowseInfo(objectsFolderNodeId.Identifier, rootNodeBrowseName, objectsFolderNodeId.NamespaceIndex, objectsFolderNodeId.IdType.ToString(), rootNodeDisplayName)) {
        ChildrenLoaded = true,
      };

      // A full sub-node load runs only when attributeNamesCache has entries. That cache is then
      // passed into the result along with the ignored nodes.
      if(this.attributeNamesCache.Any()) {
        await this.LoadAllSubNodes().ConfigureAwait(false);
      }

      return new NodeExtractionResult<LazyBrowseOpcUaNode>(rootNodeInternal, this.attributeNamesCache, this.IgnoredNodesInfoToArray());
    }
  }
}
