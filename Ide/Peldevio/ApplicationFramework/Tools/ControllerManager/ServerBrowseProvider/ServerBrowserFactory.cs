/*
 * Builds a server browser for a data source container, choosing the implementation by its data
 * source type. For OPC UA sources it builds a node extractor over a new server connection made
 * from the container's credentials and security settings. It then puts that extractor, a node
 * selector, a type converter and two validators into one browser. Every other type gets the older
 * OPC client browser, which uses the tag import service.
 */
using Core.Api.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.OpcUa;
using Peldevio.ApplicationFramework.Tools.OpcUaCommon;
using Peldevio.ApplicationFramework.Tools.OpcUa.Validators;

namespace Peldevio.ApplicationFramework.Tools.ControllerManager.ServerBrowseProvider
{
    public class ServerBrowserFactory : IServerBrowserFactory
    {
        #region #attributes#

        /// <summary>
        /// Passed on only to the browser for non-OPC UA sources.
        /// </summary>
        private readonly ILazy<ITagImportService> _tagImportService;
        /// <summary>
        /// Passed on only to each OPC UA server connection, never used by the factory itself.
        /// </summary>
        private readonly ILazy<IMessageBoxServiceIde> _messageBoxService;

        #endregion // #attributes#

        #region #constructors#

        public ServerBrowserFactory(ILazy<ITagImportService> tagImportService, ILazy<IMessageBoxServiceIde> messageBoxService)
        {
            // Both services are checked here, before they are stored, rather than when a browser
            // is first created.
            Assert.IsNotNull(tagImportService, ResourceHelper.GetDefaultResourceValue("Tools_Controllers_ArgumentNull"));
            Assert.IsNotNull(messageBoxService, ResourceHelper.GetDefaultResourceValue("Tools_Controllers_ArgumentNull"));

            _tagImportService = tagImportService;
            _messageBoxService = messageBoxService;
        }

        #endregion // #constructors#

        #region #methods#

        public IServerBrowser CreateServerBrowser(IDataSourceContainer controller, bool performSynchronization = false, bool keepStructure = false)
        {
            if (controller.DataSourceType == DataSourceType.OpcUa)
            {
                // Security mode and policy are read from the container on each call, so every
                // browser uses the container's current settings.
                var securityOptions = new OpcUaConnectionSecurityOptions(controller.OpcUaMessageSecurityMode, controller.OpcUaSecurityPolicy);
                var extractor = new OpcFoundationUaNodeExtractor(
                    new OpcUaServerConnection(controller.UserName, controller.Password, securityOptions, _messageBoxService),
                    controller.Name, controller.ID, keepStructure: keepStructure);

                // When performSynchronization is true the synchronization selector is used, and it
                // takes no keepStructure flag; the UI selector does take it. The extractor gets
                // keepStructure in both cases. The casts give both branches of the conditional a
                // common type.
                var selector = performSynchronization ?
                    new Synchronization.OpcUaNodeSynchSelector(controller, extractor) as OpcUaNodeSelector :
                    new OpcUaNodeUISelector(controller, extractor, keepStructure) as OpcUaNodeSelector;

                // Each call creates a new converter, new validators and a new selector, so
                // browsers share only the container and the injected services.
                return new ServerBrowserOpcUa(controller,
                    new OpcUaNodeToStructuredTypeConverter(),
                    new IOpcUaValidator[]
                    {
                        new OpcUaNodeValidator(),
                        new LeafNodeValidator(),
                    },
                    selector);
            }

            // Create implementation with old Opc Client Technology
            return new ServerBrowserOpc(controller, _tagImportService);
        }
        #endregion // #methods#
    }
}
