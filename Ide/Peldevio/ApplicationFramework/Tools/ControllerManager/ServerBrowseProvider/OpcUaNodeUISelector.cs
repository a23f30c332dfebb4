/*
 * Lets a user pick OPC UA nodes from a tree dialog unless an observer has already supplied them.
 * NodeSelectionAsync first runs the base extraction against m_Controller. It returns early when an
 * observer is set and gave a non-empty result. Otherwise it shows SelectNode's dialog on the UI
 * thread. On cancel it disconnects the extractor and returns null. On confirm it records each
 * node's address and parent, then builds instance nodes. keepStructure is only passed on to the
 * tree view model.
 */
using Peldevio.ApplicationFramework.Tools.OpcUa;
using Peldevio.ApplicationFramework.Controls.ControllerManager.OpcUa;
using System.Linq;
using Peldevio.ApplicationFramework.Tools.ObjectNotification;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Peldevio.ApplicationFramework.Common;
using System;
using System.Windows;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities;
using log4net;
using Peldevio.ApplicationFramework.Tools.Event;
using Peldevio.ApplicationFramework.Controls.TreeViews;
using Peldevio.ApplicationFramework.Tools.OpcUa.ViewModels;

using Core.Api.Service;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using ILog = log4net.ILog;

namespace Peldevio.ApplicationFramework.Tools.ControllerManager.ServerBrowseProvider
{
    public partial class OpcUaNodeUISelector : OpcUaNodeSelector
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(OpcUaNodeUISelector));

        private readonly bool keepStructure;

        public OpcUaNodeUISelector(IDataSourceContainer controller, IOpcUaNodeExtractor opcUaNodeExtractor, bool keepStructure = false) 
            : base(controller, opcUaNodeExtractor)
        {
            this.keepStructure = keepStructure;
        }

        public override async Task<IList<IOpcUaNode>> NodeSelectionAsync(bool multiSelect)
        {
            // Without a registered tag import service the method returns null before any
            // extraction or connection happens.
            if (ServiceContainerCF.GetServiceSafe<ITagImportService>() == null)
                return null;

            var selectionResult = await NodeExtractionAsync<IEnumerable<IOpcUaNode>>(m_Controller);

            // An empty observer result does not end the method; it falls through to the
            // interactive browse below.
            if (selectionResult.ObserverIsSet && selectionResult.Result.Any())
            {
                return selectionResult.Result.ToArray();
            }

            var lazyBrowseOpcUaNode = selectionResult.Node;

            // WPF windows must be created and shown on the dispatcher's thread, and this method
            // can resume elsewhere after the awaits above.
            var extractSelectedItems = await System.Windows.Application.Current.Dispatcher.InvokeAsync(() => SelectNode(lazyBrowseOpcUaNode, multiSelect)).Task;

            if (!extractSelectedItems.IsConfirmed)
            {
                // Only the cancel path disconnects here; the confirmed path leaves the connection
                // to CreateInstanceNodes and whatever follows it.
                await m_OpcUaNodeExtractor.DisconnectAsync();
                return null;
            }

            // Each selected node's browse info is stored with its parent's descriptor before the
            // instance nodes are created from the same selection.
            AddToTagDescriptors(extractSelectedItems.SelectedItems.Select(extractSelectedItem => new OpcUaAddressAndPositionInfo
            {
                BrowseInfo = extractSelectedItem.NodeInfo,
                ParentDescriptor = extractSelectedItem.Parent.GetParentDescriptor()
            }));

            return await CreateInstanceNodes(extractSelectedItems.SelectedItems, multiSelect, selectionResult.Node);
        }

        public override IEnumerable<IStructuredTagInstance> GetTagInstancesToBeDeleted()
        {
            // This selector never reports any instances for deletion.
            return Enumerable.Empty<IStructuredTagInstance>();
        }

        private (IEnumerable<LazyBrowseOpcUaNode> SelectedItems, bool IsConfirmed) SelectNode(LazyBrowseOpcUaNode lazyBrowseOpcUaNode, bool multiSelect)
        {
            var itemsViewModel = new OpcUaNodeTreeViewItemsViewModel(lazyBrowseOpcUaNode, keepStructure);

            var tool = new global::Peldevio.ApplicationFramework.Controls.TreeViews.SimpleTreeViewViewModel(itemsViewModel, new SimpleTreeViewSelectedItemsStrategy()) { MultiSelect = multiSelect };

            bool? result = new OpcUaBrowseDialogWindow(tool).ShowDialog();

            // A null dialog result counts as cancelled, the same as false.
            if (!(result ?? false))
            {
                return (Enumerable.Empty<LazyBrowseOpcUaNode>(), false);
            }

            // Items whose view model is not OpcUaNodeTreeViewItemsViewModel are dropped. The query
            // is deferred, so GetSelectedItems runs only when the caller enumerates the result.
            var selectedItems = tool.GetSelectedItems().OfType<OpcUaNodeTreeViewItemsViewModel>().Select(item => item.Node);

            return (selectedItems, true);
        }
    }
}
