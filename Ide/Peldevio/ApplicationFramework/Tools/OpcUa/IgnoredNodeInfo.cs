using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
	/// <summary>
	/// Contains the information about ignored <see cref="IOpcUaNode"/>
	/// </summary>
	public class IgnoredNodeInfo
	{
		/// <summary>
		/// The ctor
		/// </summary>
		public IgnoredNodeInfo(IOpcUaNode ignoredNode)
			:this(ignoredNode, default(IgnoredReason))
		{
		}

		/// <summary>
		/// The ctor
		/// </summary>
		public IgnoredNodeInfo(IOpcUaNode ignoredNode, IgnoredReason reasonMessage)
		{
			IgnoreReason = reasonMessage;
			IgnoredNode = ignoredNode;
		}

		/// <summary>
		/// The ignored opc ua node
		/// </summary>
		public IOpcUaNode IgnoredNode { get; set; }

		/// <summary>
		/// The ignored reason
		/// </summary>
		public IgnoredReason IgnoreReason { get; set; }

		/// <summary>
		/// Returns the ignore message
		/// </summary>
		public string GetIgnoreMessage()
		{
			// The message is built from the import result label, the node name with its identifier
			// in quotes and parentheses, the reason, and any extra text for that reason.
			var message =  TextsIde.ImportResult + Constants.Colon + Constants.WhiteSpace;
			var ignoredInfoMessage = string.Empty;

			// The extra browse name text is added only for an empty browse name; every other
			// reason gets only the general line.
			if (IgnoreReason == IgnoredReason.EmptyBrowseName)
			{
				// Throws if IgnoredNode or its NodeInfo is null; the same holds for the line
				// below.
				ignoredInfoMessage = string.Format(TextsIde.NodeWasIgnoredBecauseBrowseName, IgnoredNode.NodeInfo.IdType);
			}
			var ignoredNodeMessage = string.Format(TextsIde.NodesIgnoredReason, string.Format("\"{0}\" ({1})", IgnoredNode.Name, IgnoredNode.NodeInfo.Identifier), IgnoreReason);
			return  message + ignoredNodeMessage + ignoredInfoMessage;
		}
	}
}
