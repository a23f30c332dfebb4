using Core.Controls.Api.Bindings.DataSources;

namespace Peldevio.ApplicationFramework.Controls.DataItemBrowseControl
{
    /// <summary>
    /// One data item of a data source selector's list: the item and the name of its source.
    /// </summary>
    public class BindingSourceDescriptionViewModel
    {
        public BindingSourceDescriptionViewModel(BindingSourceDescription bindingSourceDescription, string dataSourceName)
        {
            BindingSourceDescription = bindingSourceDescription;
            DataSourceName = dataSourceName;
        }

        public BindingSourceDescription BindingSourceDescription { get; }

        public string DataSourceName { get; }

        public string Name => BindingSourceDescription.Name;

        public string DisplayName => BindingSourceDescription.DisplayName ?? BindingSourceDescription.Name;

        public string FullName => BindingSourceDescription.FullName;

        public override string ToString() => DisplayName;
    }
}
