/*
 * Browses a classic OPC server for data items and turns each into a primitive tag reference, then
 * hands chosen references to the tag import service. BrowseAsync returns an empty list when the
 * OPC DA controller manager service is missing or the browse yields no items. Import resolves the
 * lazily supplied service only when it is called.
 */
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation;
using Peldevio.ApplicationFramework.Tools.StructuredType.LightweightRepresentation.Implementation;
using Core.Api.DataSource;
using Core.Api.Service;
using Core.Api.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.ControllerManager.ServerBrowseProvider
{
    public class ServerBrowserOpc : IServerBrowser
    {
        private readonly IDataSourceContainer controller;
        private readonly ILazy<OpcClient.ITagImportService> tagImportService;

        public ServerBrowserOpc(IDataSourceContainer controller, ILazy<OpcClient.ITagImportService> tagImportService)
        {
            this.controller = controller;
            this.tagImportService = tagImportService;
        }

        public async Task<IEnumerable<ITagImportReference>> BrowseAsync(bool multiSelect)
        {
            // There are no other awaits, so the whole browse runs synchronously on the caller's
            // thread.
            await Task.CompletedTask;

            var nodes = new List<ITagImportReference>();

            var controllerManagerService = ServiceContainerCF.GetServiceSafe<IControllerManagerServiceOpcDa>();
            if (controllerManagerService == null)
                return nodes;

            var opcDataItems = controllerManagerService.GetOpcServerDataItemsByBrowse(controller, multiSelect);
            if (opcDataItems.Count == 0)
                return nodes;

            // This lookup happens only after at least one item was returned.
            var nameCreationService = ServiceContainerCF.GetService<INameCreationService>();

            // The raw item name serves as the OPC address, while a valid name derived from it
            // becomes the tag name. Every reference gets Engine as source type and the same access
            // rights.
            nodes.AddRange(opcDataItems.Select(opcDataItem => new PrimitiveReference(nameCreationService.GetValidName(opcDataItem.Name), opcDataItem.Type, new OpcClassicAddress(opcDataItem.Name), StructuredSourceType.Engine, AccessRights())));

            return nodes;
        }

        public void Import(ITagImportReference[] nodes)
        {
            // The lazy service's Value is read here, so it is resolved only when an import
            // actually takes place.
            tagImportService.Value.CreateTags(nodes, controller.Name, false);
        }

        /// <summary>
        /// Returns ScMonitor, the fixed access right given to every browsed reference.
        /// </summary>
        private static AccessRights AccessRights() => global::Core.Api.DataSource.AccessRights.ScMonitor;
    }
}
