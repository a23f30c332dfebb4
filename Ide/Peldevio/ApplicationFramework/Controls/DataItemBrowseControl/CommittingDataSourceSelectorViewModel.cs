using System;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DataSourcesObservers;

namespace Peldevio.ApplicationFramework.Controls.DataItemBrowseControl
{
    /// <summary>
    /// A data source selector of the active designer that binds the chosen data item at once to
    /// the property of every target (clears the binding when the choice is cleared).
    /// </summary>
    public class CommittingDataSourceSelectorViewModel : DataSourceSelectorViewModelBase
    {
        public CommittingDataSourceSelectorViewModel()
            : base(new ActiveDesignerDataSourcesObserver(), null)
        {
        }

        protected override void OnSelectedBindingSourceDescriptionChanged(BindingSourceDescriptionViewModel selected)
        {
            var propertyName = PrimaryTargetPropertyName;
            foreach (var target in Targets)
            {
                var binder = GetPropertyBinder(target);
                if (binder == null)
                    continue;
                var targetPropertyName = propertyName ?? target.GetDefaultProperty();
                if (selected == null)
                    binder.ClearBinding(target, targetPropertyName, true);
                else
                    binder.BindToDataItem(target, selected.FullName, targetPropertyName);
            }
        }
    }
}
