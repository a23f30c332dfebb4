using System.Windows.Controls;
using System.Windows.Data;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl;

namespace Peldevio.ApplicationFramework.Controls.Ribbon.Controls
{
    /// <summary>
    /// Picks a data item (tag) for a property: a combo box over the data source selector view
    /// model given as DataContext (its items, its selected item, its drop-down state).
    /// </summary>
    public class DataSourceSelector : ComboBox
    {
        public DataSourceSelector()
        {
            DisplayMemberPath = nameof(BindingSourceDescriptionViewModel.DisplayName);
            IsTextSearchEnabled = true;
            SetBinding(ItemsSourceProperty, new Binding(nameof(DataSourceSelectorViewModelBase.BindingSourceDescriptions)));
            SetBinding(SelectedItemProperty, new Binding(nameof(DataSourceSelectorViewModelBase.SelectedBindingSourceDescription)) { Mode = BindingMode.TwoWay });
            SetBinding(IsDropDownOpenProperty, new Binding(nameof(DataSourceSelectorViewModelBase.IsDropDownOpen)) { Mode = BindingMode.TwoWay });
        }
    }
}
