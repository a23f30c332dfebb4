/*
 * Declares how a tag attaches to and detaches from data items, lists its connected items by access
 * right, and reads or writes through them.
 */
using System.Collections.Generic;
using Core.Api.DataSource;

namespace Peldevio.ApplicationFramework.Interfaces.Tag
{
    /// <summary>
    /// Allows a tag to be connected by specifying the controller name and item name.
    /// </summary>
    public interface IConnectableTag
    {
        /// <summary>
        /// Connect and disconnect take the same two lookups: data items keyed by one string and
        /// then another (controller name, then item name, per the parameter name), plus override
        /// info keyed by string.
        /// </summary>
        void ConnectToDataItems(IDictionary<string, IDictionary<string, IDataItem>> dataItemsByControllerNameAndItemNameLookup,
                                IDictionary<string, TagOverrideInfo> tagOverridesLookup);

        void DisconnectDataItems(IDictionary<string, IDictionary<string, IDataItem>> dataItemsByControllerNameAndItemNameLookup,
                                IDictionary<string, TagOverrideInfo> tagOverridesLookup);

        IEnumerable<IDataItem> GetConnectedDataItems(Core.Api.DataSource.AccessRights accessRight);
        
        void Read();

        void BatchRead();

        bool BatchWrite(object value);
    }
}
