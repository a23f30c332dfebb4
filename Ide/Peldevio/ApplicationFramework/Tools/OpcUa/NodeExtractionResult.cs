/*
 * Carries what an OPC UA node extraction produced: the server's namespace table, the nodes that
 * were skipped, and the failure details. The generic subclass also keeps the source object the
 * extraction ran against.
 */
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
	public class NodeExtractionResult<T> : NodeExtractionResult
	{
		/// <summary>
		/// Passes an empty ignored list, so IgnoredNodes is an empty array rather than null.
		/// </summary>
		public NodeExtractionResult(T extractionSource, string[] namespaceArray)
			: this(extractionSource, namespaceArray, new IgnoredNodeInfo[0])
		{
		}

		public NodeExtractionResult(T extractionSource, string[] namespaceArray, IEnumerable<IgnoredNodeInfo> ignoredNodeInfos)
			: base(namespaceArray, ignoredNodeInfos)
		{
			ExtractionSource = extractionSource;
		}

		public T ExtractionSource { get; set; }

		public override string[] NamespaceArray { get; set; }

		public override IgnoredNodeInfo[] IgnoredNodes { get; set; }
	}

	public abstract class NodeExtractionResult
	{
		public abstract string[] NamespaceArray { get; set; }

		public abstract IgnoredNodeInfo[] IgnoredNodes { get; set; }

		protected NodeExtractionResult(string[] namespaceArray, IEnumerable<IgnoredNodeInfo> ignoredNodeInfos)
		{
			NamespaceArray = namespaceArray;
			// Copies the sequence into an array, so later changes to the caller's collection are
			// not seen. A null sequence throws ArgumentNullException from ToArray.
			IgnoredNodes = ignoredNodeInfos.ToArray();
		}

		/// <summary>The status code of a browse that failed; 0 when it did not.</summary>
		public uint ErrorCode { get; set; }

		/// <summary>True when the browsed node was not found on the server.</summary>
		public bool IsNotFound { get; set; }
	}
}
