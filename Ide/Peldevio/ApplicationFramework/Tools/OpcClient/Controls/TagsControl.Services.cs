using Core.Api.Feature;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.OpcUa;
using Peldevio.ApplicationFramework.Tools.OpcUaServer;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    public partial class TagsControl
    {
        /// <summary>
        /// The designer view creates the tags page without arguments: the services come from the
        /// service container, resolved on first use.
        /// </summary>
        public TagsControl()
            : this(ServiceContainerCF.GetServiceLazy<IProtectableItemServiceIde>(),
                ServiceContainerCF.GetServiceLazy<IPollGroupServiceIde>(),
                ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>(),
                ServiceContainerCF.GetServiceLazy<IOpcUaServerServiceIde>(),
                ServiceContainerCF.GetServiceLazy<IOpcUaBrowseNameResolver>(),
                ServiceContainerCF.GetServiceLazy<IProjectItemFinder>(),
                ServiceContainerCF.GetServiceLazy<IProjectManager>(),
                ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>())
        {
        }
    }
}
