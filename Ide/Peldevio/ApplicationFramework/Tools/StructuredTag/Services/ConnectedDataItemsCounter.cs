/*
 * Keeps the data item counting service in step with a structured tag instance mapping and all its
 * nested mappings. A mapping's count is the number of its global data item mappings plus,
 * recursively, the counts of its nested structured tag mappings. Callers add or remove a whole
 * tree's count explicitly. SetupListChangedEvent subscribes to the lists at every level, so later
 * additions and deletions adjust the count by the size of the affected item.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities;

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Services
{
    internal class ConnectedDataItemsCounter
    {
        private readonly IDataItemCountingService m_DataItemCountingService;

        public ConnectedDataItemsCounter()
        {
            m_DataItemCountingService = Core.Api.Service.ServiceContainerCF.GetService<IDataItemCountingService>();
        }

        public void SetupListChangedEvent(IStructuredTagInstanceMapping structuredTagsInstanceMapping)
        {
            // Handlers are attached without removing earlier ones, so subscribing one mapping
            // twice makes each of its changes count twice.
            structuredTagsInstanceMapping.GlobalDataItemMappings.ListChanged += InstanceMappingListChanged;
            structuredTagsInstanceMapping.StructuredTagMappings.ListChanged += StructuredTagsListChanged;
            structuredTagsInstanceMapping.StructuredTagMappings.ItemDeleting += StructuredTagsMappingsOnItemDeleting;

            // Recursion subscribes every nested level, so changes deep in the tree reach these
            // same handlers.
            foreach (var structuredTagInstanceMapping in structuredTagsInstanceMapping.StructuredTagMappings)
                SetupListChangedEvent(structuredTagInstanceMapping);
        }

        private void StructuredTagsMappingsOnItemDeleting(object sender,
            ItemEventArgs<IStructuredTagInstanceMapping> e)
        {
            var item = e.Item;
            // Subtracts the whole subtree of the mapping being deleted, counted before it leaves
            // the list.
            m_DataItemCountingService.RemoveConnectedDataItems(GetConnectedDataItemsCount(item));
        }

        public void AddAllConnectedDataItems(IStructuredTagInstanceMapping structuredTagsInstanceMapping)
        {
            if (structuredTagsInstanceMapping == null)
                return;
            m_DataItemCountingService.AddConnectedDataItems(GetConnectedDataItemsCount(structuredTagsInstanceMapping));
        }

        public void RemoveConnectedDataItems(IStructuredTagInstanceMapping structuredTagsInstanceMapping)
        {
            if (structuredTagsInstanceMapping == null)
                return;
            m_DataItemCountingService.RemoveConnectedDataItems(GetConnectedDataItemsCount(structuredTagsInstanceMapping));
        }

        private int GetConnectedDataItemsCount(IStructuredTagInstanceMapping mapping)
        {
            // Example: a mapping with 3 global items and one nested mapping that holds 2 items and
            // has no nested mappings gives 3 + (2 + 0) = 5.
            return mapping.GlobalDataItemMappings.Count() + mapping.StructuredTagMappings.Sum(mapping1 => GetConnectedDataItemsCount(mapping1));
        }

        private void StructuredTagsListChanged(object sender, ListChangedEventArgs eventArgs)
        {
            // A newly added nested mapping gets handlers, and its existing items are added to
            // the count.
            if (eventArgs.ListChangedType == ListChangedType.ItemAdded)
            {
                // The sender is the nested mapping list, and NewIndex locates the added entry.
                var item = ((IExtendedBindingList<IStructuredTagInstanceMapping>)sender)[eventArgs.NewIndex];
                SetupListChangedEvent(item);
                m_DataItemCountingService.AddConnectedDataItems(GetConnectedDataItemsCount(item));
            }
        }

        private void InstanceMappingListChanged(object sender, ListChangedEventArgs e)
        {
            // Each global data item mapping counts as one, so an add or a delete moves the count
            // by 1. Other change types, such as ItemChanged, leave it alone, and Reset throws
            // NotSupportedException.
            if (e.ListChangedType == ListChangedType.ItemAdded)
                m_DataItemCountingService.AddConnectedDataItems(1);
            else if (e.ListChangedType == ListChangedType.ItemDeleted)
                m_DataItemCountingService.RemoveConnectedDataItems(1);
            else if (e.ListChangedType == ListChangedType.Reset)
                throw new NotSupportedException("ListChangedType is not supported.");
        }
    }
}
