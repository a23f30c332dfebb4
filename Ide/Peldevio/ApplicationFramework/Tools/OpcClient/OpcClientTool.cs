/*
 * Extends the base OPC client tool so that, once its own services are registered, WPF property
 * bindings can describe tag sources through a provider built on the shared data item proxy
 * factory.
 */
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Tools.OpcClient.Bindings;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public sealed class OpcClientTool : OpcClientToolCF
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();
            DependencyObjectPropertyBinder.RegisterBindingSourceDescriptionProvider(
                new TagBindingSourceDescriptionProviderWpf(DataItemProxyFactory.Instance));
        }
    }
}
