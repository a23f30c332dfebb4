using System.Collections.Generic;
using System.Linq;
using Core.Controls.Api.Bindings.DataSources;
using global::DevExpress.XtraEditors.Repository;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DataSourcesObservers;

namespace Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DevExpress
{
    /// <summary>
    /// The grid cell editor of a data connection: its drop-down lists the data items (tags) of the
    /// sources its DataSourcesObserver hands on, filtered by the text typed in the cell; with
    /// IsAddSupported a typed name that matches no item can be added as a new item.
    /// </summary>
    public class DataConnectionGridCombobox : RepositoryItemPopupContainerEdit
    {
        public DataSourcesObserverBase DataSourcesObserver { get; set; }

        public bool IsAddSupported { get; set; }

        /// <summary>
        /// The data items the drop-down shows for the typed <paramref name="text"/>.
        /// </summary>
        public IEnumerable<BindingSourceDescription> GetDataItems(string text)
        {
            return DataSourcesObserver == null ? Enumerable.Empty<BindingSourceDescription>() : DataSourcesObserver.GetDataItems(text);
        }

        /// <summary>
        /// The item named <paramref name="name"/>; a new one from the default source that supports
        /// adding when none is named so and IsAddSupported; else null.
        /// </summary>
        public BindingSourceDescription GetOrAddDataItem(string name)
        {
            if (string.IsNullOrEmpty(name) || DataSourcesObserver == null)
                return null;

            var item = DataSourcesObserver.GetDataItems(name).FirstOrDefault(i => i.FullName == name || i.Name == name);
            if (item != null || !IsAddSupported)
                return item;

            var source = DataSourcesObserver.DataSources.Where(s => s.IsAddSupported).OrderByDescending(s => s.IsDefault).FirstOrDefault();
            return source?.AddNew(name);
        }
    }
}
