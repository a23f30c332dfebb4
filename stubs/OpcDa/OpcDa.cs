// Stand-in for the OPC classic .NET API's namespace Opc.Da (IServer, Server, PropertyID, ItemProperty, ItemPropertyCollection, BrowseElement, BrowseFilters, BrowsePosition).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Opc.Da
{
    /// <summary>An item property's id; 1 is the item's canonical data type.</summary>
    public struct PropertyID
    {
        public PropertyID(int code)
        {
            Code = code;
        }

        public int Code { get; }
    }

    public static class Property
    {
        public static readonly PropertyID DATATYPE = new PropertyID(1);
    }

    public class ItemProperty
    {
        public PropertyID ID { get; }
        public object Value { get; }
        public string ItemName { get; }
    }

    /// <summary>The properties read for one item; ResultID tells why none were read.</summary>
    public class ItemPropertyCollection : ICollection, IEnumerable<ItemProperty>
    {
        private readonly List<ItemProperty> properties = new List<ItemProperty>();

        public ItemPropertyCollection(ItemIdentifier itemId)
        {
            ItemName = itemId == null ? null : itemId.ItemName;
            ItemPath = itemId == null ? null : itemId.ItemPath;
        }

        public string ItemName { get; }
        public string ItemPath { get; }
        public string ResultID { get; }

        public ItemProperty this[int index] => properties[index];
        public int Count => properties.Count;

        object ICollection.SyncRoot => this;
        bool ICollection.IsSynchronized => false;
        void ICollection.CopyTo(Array array, int index) => ((ICollection)properties).CopyTo(array, index);
        public IEnumerator<ItemProperty> GetEnumerator() => properties.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => properties.GetEnumerator();
    }

    public interface IServer : Opc.IServer
    {
        ItemPropertyCollection[] GetProperties(ItemIdentifier[] itemIds, PropertyID[] propertyIDs, bool returnValues);

        BrowseElement[] Browse(ItemIdentifier itemID, BrowseFilters filters, out BrowsePosition position);
    }

    /// <summary>One element a browse finds: a branch or an item.</summary>
    public class BrowseElement
    {
        public string Name { get; }
        public string ItemName { get; }
        public bool IsItem { get; }
        public bool HasChildren { get; }
    }

    /// <summary>The browse's filters; this stand-in filters nothing.</summary>
    public class BrowseFilters
    {
    }

    /// <summary>Where a browse left off; this stand-in hands back every element at once, so it is always null.</summary>
    public class BrowsePosition
    {
    }

    /// <summary>A DA server a client connects to; the calls go to the server the factory created.</summary>
    public class Server : Opc.Server, IServer
    {
        public Server(IFactory factory, URL url) : base(factory, url)
        {
        }

        public ItemPropertyCollection[] GetProperties(ItemIdentifier[] itemIds, PropertyID[] propertyIDs, bool returnValues)
        {
            var server = ConnectedServer as IServer;
            if (server == null) throw new InvalidOperationException("The server is not connected.");
            return server.GetProperties(itemIds, propertyIDs, returnValues);
        }

        public BrowseElement[] Browse(ItemIdentifier itemID, BrowseFilters filters, out BrowsePosition position)
        {
            var server = ConnectedServer as IServer;
            if (server == null) throw new InvalidOperationException("The server is not connected.");
            return server.Browse(itemID, filters, out position);
        }
    }
}
