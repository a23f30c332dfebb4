/*
 * Wraps a predicate over ITag with an on/off flag for use as an IFuncFilter, and registers two
 * binding-source description providers, one with the component property binder and one with the
 * dependency-object binder, both built on the same DataItemProxyFactory instance.
 */
namespace Peldevio.ApplicationFramework.Tools.OpcClient.Bindings
{
    using System;

    using Peldevio.ApplicationFramework.Common.Bindings;
    using Peldevio.ApplicationFramework.Common.Data;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.Bindings;

    public class DataSourceFilter : IFuncFilter<ITag>
    {
        private readonly Func<ITag, bool> filter;
        private bool isActive;

        /// <summary>
        /// The predicate is stored as given, with no null check, and the filter starts active
        /// unless the caller passes false.
        /// </summary>
        public DataSourceFilter(Func<ITag, bool> filter, bool isActive = true)
        {
            this.filter = filter;
            this.IsActive = isActive;
        }

        public Func<ITag, bool> Filter
        {
            get { return this.filter; }
        }

        public bool IsActive
        {
            get { return this.isActive; }
            set { this.isActive = value; }
        }
    }

    internal static class BindingPlugins
    {
        public static void RegisterBindings()
        {
            ComponentPropertyBinderCF.RegisterBindingSourceDescriptionProvider(
                new DataItemBindingSourceDescriptionProvider(DataItemProxyFactory.Instance));
            DependencyObjectPropertyBinder.RegisterBindingSourceDescriptionProvider(
                new TagBindingSourceDescriptionProviderWpf(DataItemProxyFactory.Instance));
        }
    }
}
