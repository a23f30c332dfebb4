using System;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DataSourcesObservers;

namespace Peldevio.ApplicationFramework.Controls.DataItemBrowseControl
{
    /// <summary>
    /// A data source selector that only keeps the chosen data item; its owner (a property page or
    /// an action editor) reads SelectedIBindingSourceDescription and stores it when it applies.
    /// </summary>
    public class NonCommittingDataSourceSelectorViewModel : DataSourceSelectorViewModelBase
    {
        public NonCommittingDataSourceSelectorViewModel(DataSourcesObserverBase dataSourcesObserver, Func<string> getPrimaryTargetPropertyName)
            : base(dataSourcesObserver, getPrimaryTargetPropertyName)
        {
        }
    }
}
