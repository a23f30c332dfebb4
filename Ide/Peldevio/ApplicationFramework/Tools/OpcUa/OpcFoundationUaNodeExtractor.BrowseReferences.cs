/*
 * Browses the references of a batch of OPC UA nodes through the client session, gathering them
 * with AccumulateReferences into a dictionary keyed by NodeId. It follows continuation points with
 * BrowseNext and re-browses nodes the server turned away for lack of continuation points, backing
 * off between rounds. NodeIdAttributeEntry pairs an attribute read request with its returned
 * values, indexed by attribute id. AddIgnoredNodeAsync records a node as skipped because of a loop
 * or a failed browse.
 */
namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
	using log4net;

	using Peldevio.ApplicationFramework.Common;
	using Peldevio.ApplicationFramework.Common.Utilities;
	using global::Core.Utilities.Assertion;
	using Peldevio.ApplicationFramework.Interfaces;
	using Peldevio.ApplicationFramework.Tools.Properties;

	using Opc.Ua;
	using Opc.Ua.Client;

	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;

	public partial class OpcFoundationUaNodeExtractor : IOpcUaNodeExtractor
	{
		// The browse's retry limits, as the tree browse (BrowseTreeAsync) spells them out: 50 rounds, 50 ms.
		private const int MaxBrowseRetries = 50;

		private const int BrowseRetryDelayMilliseconds = 50;

		private partial class NodeIdAttributeEntry
		{
			/// <summary>
			/// Value i answers request i, which is why the counts must match before the two
			/// collections are walked together by index.
			/// </summary>
			public NodeIdAttributeEntry(ReadValueIdCollection idCollection, DataValueCollection values)
			{
				Assert.IsNotNull(idCollection, AssertionMessage.NullArgument);
				Assert.IsNotNull(values, AssertionMessage.NullArgument);
				Assert.IsTrue(idCollection.Count == values.Count, AssertionMessage.CountMismatch);

				this.attributesToRead = idCollection;
				this.dataValues = values;

				this.nodeAttributes = new Dictionary<UInt32, DataValue>(idCollection.Count);
				for (int index = 0; index < idCollection.Count; index++)
				{
					// Attributes the node lacks come back as BadAttributeIdInvalid and are left
					// out, so a missing key means unsupported; other bad statuses are still
					// stored, and a repeated attribute id keeps its last value.
					if (values[index].StatusCode != StatusCodes.BadAttributeIdInvalid)
					{
						this.AttributeDataValues[idCollection[index].AttributeId] = values[index];
					}
				}
			}

			public ReadValueIdCollection ReadValueIdCollection
			{
				get { return this.attributesToRead; }
			}

			public DataValueCollection DataValueCollection
			{
				get { return this.dataValues; }
			}

			public Dictionary<UInt32, DataValue> AttributeDataValues
			{
				get { return this.nodeAttributes; }
			}
		}

		private async Task AddIgnoredNodeAsync(NodeId nodeId, bool isLoop)
		{
			// Name and description come through the cached attribute getter.
			string displayName = await this.GetCachedNodeAttributeAsync<string>(nodeId, this.ExtractDisplayName).ConfigureAwait(false);
			string description = await this.GetCachedNodeAttributeAsync<string>(nodeId, this.ExtractDescription).ConfigureAwait(false);

			IOpcUaNode node = OpcUaNodeUtility.CreateOpcUaNode(nodeId, displayName, description, out OpcUaNodeInfo nodeInfo, null);

			if (isLoop)
			{
				this.AddIgnoredNodes(new IgnoredNodeInfo(node, IgnoredReason.Loop));
			}
			else
			{
				this.AddIgnoredNodes(new IgnoredNodeInfo(node, IgnoredReason.BrowseFailed));
			}
		}

		/// <summary>
		/// When throwOnError is false, any exception yields null rather than a partial dictionary;
		/// when true it is rethrown wrapped with BadUnexpectedError.
		/// </summary>
		private async Task<Dictionary<NodeId, ReferenceDescriptionCollection>> BrowseReferencesAsync(BrowseDescriptionCollection nodesToBrowse, bool throwOnError)
		{
			try
			{
				var browsedReferences = new Dictionary<NodeId, ReferenceDescriptionCollection>();
				var unprocessedOperations = new BrowseDescriptionCollection();
				int retryCount = 0;
				// With previousCount at zero, the first retry round never counts toward
				// retryCount.
				int previousCount = 0;

				while (nodesToBrowse.Count > 0)
				{
					BrowseResultCollection results = null;
					DiagnosticInfoCollection diagnosticInfos = null;

					BrowseResponse response = await this.Session.BrowseAsync(
						null,
						null,
						0,
						nodesToBrowse,
						CancellationToken.None).ConfigureAwait(false);

					results = response.Results;
					diagnosticInfos = response.DiagnosticInfos;
					// These checks make sure results and diagnostics line up one-to-one with the
					// requests, so results[index] answers nodesToBrowse[index].
					ClientBase.ValidateResponse<BrowseDescription, BrowseResult>(results, nodesToBrowse);
					ClientBase.ValidateDiagnosticInfos<BrowseDescription>(diagnosticInfos, nodesToBrowse);

					ByteStringCollection continuationPoints = new ByteStringCollection();

					for (int index = 0; index < nodesToBrowse.Count; index++)
					{
						// Bad statuses other than BadNoContinuationPoints drop the node without a
						// retry; a good result with no references adds nothing and its
						// continuation point is not followed.
						if (StatusCode.IsBad(results[index].StatusCode))
						{
							// The server ran out of continuation points, so this node is browsed again later.
							if (results[index].StatusCode == StatusCodes.BadNoContinuationPoints)
							{
								unprocessedOperations.Add(nodesToBrowse[index]);
							}
						}
						else if (results[index].References.Count != 0)
						{
							this.AccumulateReferences(browsedReferences, nodesToBrowse[index].ReferenceTypeId, results[index].References);

							if (results[index].ContinuationPoint != null)
							{
								continuationPoints.Add(results[index].ContinuationPoint);
							}
						}
					}

					while (continuationPoints.Count > 0)
					{
						// Passing false asks the server for the next page rather than releasing
						// the points; the loop ends once no result hands back a new point.
						BrowseNextResponse nextResponse = await this.Session.BrowseNextAsync(
							null,
							false,
							continuationPoints,
							CancellationToken.None).ConfigureAwait(false);

						results = nextResponse.Results;
						diagnosticInfos = nextResponse.DiagnosticInfos;
						ClientBase.ValidateResponse<byte[], BrowseResult>(nextResponse.Results, continuationPoints);
						ClientBase.ValidateDiagnosticInfos<byte[]>(diagnosticInfos, continuationPoints);

						ByteStringCollection revisedContinuationPoints = new ByteStringCollection();
						bool browseFailed = false;

						for (int index = 0; index < continuationPoints.Count; index++)
						{
							if (StatusCode.IsBad(results[index].StatusCode) || results[index].References.Count == 0)
							{
								browseFailed = true;
							}
							else
							{
								this.AccumulateReferences(browsedReferences, nodesToBrowse[index].ReferenceTypeId, results[index].References);

								if (results[index].ContinuationPoint != null)
								{
									revisedContinuationPoints.Add(results[index].ContinuationPoint);
								}
							}
						}

						// One bad or empty page ends the whole call, returning what was gathered
						// so far and skipping any re-queued nodes.
						if (browseFailed)
						{
							return browsedReferences;
						}

						continuationPoints = revisedContinuationPoints;
					}

					// The re-queued nodes become the next batch, and a fresh collection keeps this
					// round's failures apart from the next.
					nodesToBrowse = unprocessedOperations;
					unprocessedOperations = new BrowseDescriptionCollection();

					if (nodesToBrowse.Count > 0)
					{
						// Example: 10 nodes re-queued first gives retryCount 0 and a 50 ms wait;
						// 10 again gives retryCount 1 and 100 ms; 6 resets it to 0. After 51
						// rounds in a row that fail to shrink, retryCount reaches 51 and browsing
						// stops.
						if (nodesToBrowse.Count >= previousCount && previousCount > 0)
						{
							retryCount++;
							if (retryCount > MaxBrowseRetries)
							{
								Log.Warn(string.Format("Browsing stopped with {0} nodes left unbrowsed after {1} retries.", nodesToBrowse.Count, MaxBrowseRetries));
								break;
							}
						}
						else
						{
							retryCount = 0;
						}

						previousCount = nodesToBrowse.Count;

						// The wait grows linearly, 50 ms times (retryCount + 1), reaching 2550 ms
						// at the fiftieth retry.
						await Task.Delay(BrowseRetryDelayMilliseconds * (retryCount + 1)).ConfigureAwait(false);
					}
				}

				return browsedReferences;
			}
			catch (Exception exception)
			{
				if (throwOnError)
				{
					throw new ServiceResultException(exception, StatusCodes.BadUnexpectedError);
				}

				return null;
			}
		}
	}
}
