/*
 * Pairs a node's browse info with a descriptor of its parent chain; both properties are plain
 * settable fields with no checks, so either stays null until assigned.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
	/// <inheritdoc/>
	public class OpcUaAddressAndPositionInfo:IOpcUaAddressAndPositionInfo
	{
		private IOpcUaNodeBrowseInfo _browseInfo;
		private IOpcUaParentDescriptor _parentDescriptor;

		/// <inheritdoc/>
		public IOpcUaNodeBrowseInfo BrowseInfo
		{
			get { return _browseInfo; }
			set { _browseInfo = value; }
		}

		/// <inheritdoc/>
		public IOpcUaParentDescriptor ParentDescriptor
		{
			get { return _parentDescriptor; }
			set { _parentDescriptor = value; }
		}
	}
}
