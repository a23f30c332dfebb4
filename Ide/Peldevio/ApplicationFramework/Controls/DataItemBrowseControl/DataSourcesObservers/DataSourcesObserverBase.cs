using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Core.Api.Service;
using Core.Controls.Api.Bindings;
using Core.Controls.Api.Bindings.DataSources;

namespace Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DataSourcesObservers
{
    /// <summary>
    /// Hands the data item browsers the data sources (tags, local properties, ...) of the binding
    /// service, and tells them when the sources changed.
    /// </summary>
    public abstract class DataSourcesObserverBase : Component
    {
        IBindingService bindingService;

        public event EventHandler DataSourcesChanged;

        /// <summary>
        /// The data sources; none while no binding service is registered (e.g. in a designer).
        /// </summary>
        public IEnumerable<IDataSource> DataSources
        {
            get
            {
                var service = BindingService;
                return service == null ? Enumerable.Empty<IDataSource>() : (GetDataSources(service) ?? Enumerable.Empty<IDataSource>()).Where(source => source != null);
            }
        }

        /// <summary>
        /// The items of all data sources whose name or full name holds <paramref name="filter"/>
        /// (any case), in name order; all items for an empty filter.
        /// </summary>
        public IEnumerable<BindingSourceDescription> GetDataItems(string filter)
        {
            return FilterDataItems(DataSources, filter);
        }

        public static IEnumerable<BindingSourceDescription> FilterDataItems(IEnumerable<IDataSource> dataSources, string filter)
        {
            var items = dataSources.Where(source => source.Items != null).SelectMany(source => source.Items).Where(item => item != null);
            if (!string.IsNullOrEmpty(filter))
            {
                items = items.Where(item => Contains(item.Name, filter) || Contains(item.FullName, filter) || Contains(item.DisplayName, filter));
            }
            return items.OrderBy(item => item.FullName ?? item.Name, StringComparer.OrdinalIgnoreCase).ToList();
        }

        protected abstract IEnumerable<IDataSource> GetDataSources(IBindingService service);

        protected void OnDataSourcesChanged()
        {
            DataSourcesChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && bindingService != null)
            {
                bindingService.DataSourceChanged -= OnBindingServiceDataSourceChanged;
                bindingService = null;
            }
            base.Dispose(disposing);
        }

        IBindingService BindingService
        {
            get
            {
                if (bindingService == null)
                {
                    bindingService = ServiceContainerCF.GetServiceSafe<IBindingService>();
                    if (bindingService != null)
                    {
                        bindingService.DataSourceChanged += OnBindingServiceDataSourceChanged;
                    }
                }
                return bindingService;
            }
        }

        void OnBindingServiceDataSourceChanged(object sender, EventArgs e)
        {
            OnDataSourcesChanged();
        }

        static bool Contains(string text, string filter)
        {
            return text != null && text.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
