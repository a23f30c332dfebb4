/*
 * Lets the user choose between a data-source binding and the connected tag for an action, and
 * records that choice in the action's ActionMethodInfo as ReferenceType and ObjectName. Assigning
 * Action copies that model state into the selector view model, then calls virtual hooks so
 * subclasses can show the value range and the current parameter value. Two property observers
 * carry user changes back. A new selected binding source or a toggled connected-tag flag both go
 * through UpdateDataSource, which either resets the action to a Value reference or hands the
 * chosen description to OnItemSelected.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Design;
using Core.Api.Actions.Interfaces;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Controls.Api.Bindings.DataSources;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DataSourcesObservers;
using Peldevio.ApplicationFramework.Controls.Screen.Bindings;
using Peldevio.ApplicationFramework.Controls.Commands;
using Peldevio.ApplicationFramework.Controls.Action;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Data;
using ValleNia.Wizard;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors
{
    public partial class DataItemActionEditorBase : ActionEditor
    {
        /// <summary>
        /// Both services are resolved lazily; each is only materialised when its Value is first
        /// read.
        /// </summary>
        readonly ILazy<IGlobalSelectionService> _selection;
        readonly ILazy<IPropertyBinderFactory> _propertyBinderFactory;

        readonly StackPanel _rootControl;
        readonly NonCommittingDataSourceSelectorViewModel _dataSourceSelectorViewModel;

        readonly PropertyObserver<NonCommittingDataSourceSelectorViewModel> _dataSourceSelectorObserver;
        readonly PropertyObserver<DataSourceSelectorDropDownViewModel> _dropDownMenuObserver;

        public DataItemActionEditorBase()
        {
            _selection = ServiceContainerCF.GetServiceLazy<IGlobalSelectionService>();
            _propertyBinderFactory = ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>();

            _rootControl = new StackPanel();

            // The view model receives GetDefaultProperty as a callback, which reads that view
            // model's own PrimaryTarget.
            _dataSourceSelectorViewModel = new NonCommittingDataSourceSelectorViewModel(new ActiveDesignerDataSourcesObserver(), GetDefaultProperty);
            _dataSourceSelectorViewModel.ExpressionCommand = null;

            _dataSourceSelectorObserver = new PropertyObserver<NonCommittingDataSourceSelectorViewModel>(_dataSourceSelectorViewModel);

            // Observes the DropDownViewModel instance that exists at construction time.
            _dropDownMenuObserver = new PropertyObserver<DataSourceSelectorDropDownViewModel>(_dataSourceSelectorViewModel.DropDownViewModel);

            var newConnectedTagSelector = new DataItemActionEditorConnectedTagUserControl();
            _rootControl.Children.Add(newConnectedTagSelector);
            newConnectedTagSelector.DataContext = _dataSourceSelectorViewModel;

            // Selection changes update the model and then refresh the value; connected-tag toggles
            // only update the model.
            _dataSourceSelectorObserver.RegisterHandler(vm => vm.SelectedBindingSourceDescription, OnDataSourceSelectionChanged);
            _dropDownMenuObserver.RegisterHandler(vm => vm.IsUsingConnectedTag, OnUseThisTagChanged);
        }

        public override object Control { get { return _rootControl; } }

        protected override IAction Action
        {
            get { return base.Action; }
            set
            {
                // The base setter runs first so HasAction reflects the new value. The UI is then
                // filled before SetValueRange, because SetValueRange reads the selection that
                // AssignBindingSource sets.
                base.Action = value;
                if (!this.HasAction)
                    return;
                InitializeUiFromActionModel();
                SetValueRange();
                SetValue();
            }
        }

        protected override int Height => 50;
        protected StackPanel RootControl => _rootControl;
        protected NonCommittingDataSourceSelectorViewModel DataSourceSelectorViewModel => _dataSourceSelectorViewModel;

        protected override void Dispose()
        {
            // Child controls are disposed before the view model they are bound to.
            _rootControl.Children.DisposeDisposable();
            _dataSourceSelectorObserver.UnregisterHandler(vm => vm.SelectedBindingSourceDescription);
            _dataSourceSelectorViewModel.Dispose();
            base.Dispose();
        }

        protected virtual void SetValue(object value)
        {
        }

        protected virtual void SetNullValue()
        {
        }

        protected virtual void OnItemSelected(BindingSourceDescription bindingSourceDescription)
        {
            // A LocalPropertyBindingSourceDescription maps to ReferenceType.Value; any other
            // description maps to Tag, and its FullName is stored as ObjectName.
            Action.ActionMethodInfo.ReferenceType = bindingSourceDescription is LocalPropertyBindingSourceDescription?ReferenceType.Value : ReferenceType.Tag;
            Action.ActionMethodInfo.ObjectName = bindingSourceDescription.FullName;
        }

        protected virtual void SetValueRangeForThisTag()
        {
        }

        protected virtual void SetValueRange(BindingSourceDescription bindingSourceDescription)
        {
        }

        protected BindingSourceDescription GetSelectedBindingSourceDescription()
        {
            return DataSourceSelectorViewModel.SelectedIBindingSourceDescription;
        }

        /// <summary>
        /// Depending on the reference type of the action, set the value range to either a tag value range
        /// or for this tag
        /// </summary>
        protected void SetValueRange()
        {
            if (!this.HasAction)
                return;

            // A Value reference always takes the connected-tag range. A Tag reference needs a
            // selected description on the view model, or nothing is done.
            if (Action.ActionMethodInfo.ReferenceType == ReferenceType.Value)
            {
                SetValueRangeForThisTag();
                return;
            }

            if (DataSourceSelectorViewModel.SelectedBindingSourceDescription == null)
                return;

            var selectedBindingSourceDescription = GetSelectedBindingSourceDescription();

            if (selectedBindingSourceDescription == null)
                return;

            SetValueRange(selectedBindingSourceDescription);
        }

        bool IsDataBindingSupported
        {
            get
            {
                // Support is checked against the CommandFacade primary selection, not the one held
                // by _selection.
                var primarySelection = CommandFacade.Instance.PrimarySelection;
                return _propertyBinderFactory.Value.IsDataBindingSupported(primarySelection);
            }
        }

        void DisableBindingSelector()
        {
            // The model edits happen inside a SuppressActionChangedScope created for this action.
            // Clearing ObjectName means a later lookup by GetBindingSourceDescription returns
            // null.
            using (var scope = new SuppressActionChangedScope(Action))
            {
                Action.ActionMethodInfo.ReferenceType = ReferenceType.Value;
                Action.ActionMethodInfo.ObjectName = string.Empty;
                SetValueRangeForThisTag();
            }
        }

        void InitializeUiFromActionModel()
        {
            // The connected-tag flag mirrors a Value reference type, and the option is collapsed
            // when the primary selection does not support data binding.
            _dataSourceSelectorViewModel.DropDownViewModel.IsUsingConnectedTag = Action.ActionMethodInfo.ReferenceType == ReferenceType.Value;
            _dataSourceSelectorViewModel.DropDownViewModel.IsUsingConnectedTagVisibility = IsDataBindingSupported ? Visibility.Visible : Visibility.Collapsed;
            AssignBindingSource();
        }

        void AssignBindingSource()
        {
            // Targets are refreshed first, because GetBindingSourceDescription searches the
            // BindingSourceDescriptions that the view model exposes.
            _dataSourceSelectorViewModel.UpdateTargets(_selection.Value.GetSelectedComponents(),
                _selection.Value.PrimarySelection);

            if (Action.ActionMethodInfo.ReferenceType == ReferenceType.Value)
            {
                // For a Value reference the selection is derived from the primary target rather
                // than from ObjectName.
                _dataSourceSelectorViewModel.UpdateSelectedBindingSourceDescriptionFromPrimaryTarget();
                return;
            }
            // The lookup is null when ObjectName is empty or matches no description; Text is only
            // overwritten when a match exists.
            var selectDataItemViewModelItem = GetBindingSourceDescription();
            _dataSourceSelectorViewModel.SelectedBindingSourceDescription = selectDataItemViewModelItem;
            if (selectDataItemViewModelItem != null)
                _dataSourceSelectorViewModel.Text = selectDataItemViewModelItem.DisplayName;
        }

        /// <summary>
        /// Grabs the value from the ActionMethodInfo and passes it to SetValue(object)
        /// If the value is null, use SetNullValue() instead
        /// </summary>
        protected void SetValue()
        {
            if (!this.HasAction)
                return;

            // Only the first parameter is consulted; with no parameters neither SetValue nor
            // SetNullValue is called.
            if (this.Action.ActionMethodInfo.ActionParameterInfo.Count > 0)
            {
                var value = this.Action.ActionMethodInfo.ActionParameterInfo[0].Value;
                if (value == null)
                {
                    this.SetNullValue();
                    return;
                }

                this.SetValue(value);
            }
        }

        void UpdateDataSource(bool useThisTag)
        {
            if (!this.HasAction)
                return;

            // The current flag decides the outcome before useThisTag does. A checked flag always
            // resets the action to a Value reference with an empty ObjectName.
            if (_dataSourceSelectorViewModel.DropDownViewModel.IsUsingConnectedTag)
            {
                DisableBindingSelector();
                return;
            }

            BindingSourceDescription selectedBindingSourceDescription = null;
            // useThisTag true restores the description named by ObjectName. For example, an
            // unchecked flag with ObjectName "A.B" reselects the description whose FullName is
            // "A.B". useThisTag false uses the selector's current choice instead.
            if (useThisTag)
            {
                var bindingSrcDescription = GetBindingSourceDescription();
                if(bindingSrcDescription != null)
                    selectedBindingSourceDescription = bindingSrcDescription.BindingSourceDescription;
            }
            else
            {
                selectedBindingSourceDescription = GetSelectedBindingSourceDescription();
            }
            if(selectedBindingSourceDescription == null)
            {
                // Without a description the reference type becomes Tag, while ObjectName keeps
                // whatever it held before.
                using (var scope = new SuppressActionChangedScope(Action))
                {
                    Action.ActionMethodInfo.ReferenceType = ReferenceType.Tag;
                }
                return;
            }
            OnItemSelected(selectedBindingSourceDescription);
        }

        BindingSourceDescriptionViewModel GetBindingSourceDescription()
        {
            var ds = this.Action.ActionMethodInfo.ObjectName;
            if (string.IsNullOrEmpty(ds))
            {
                return null;
            }
            // Matching is exact on FullName, and the first match wins.
            return _dataSourceSelectorViewModel.BindingSourceDescriptions.FirstOrDefault(x => x.FullName == ds);
        }

        string GetDefaultProperty()
        {
            // Depends on PrimaryTarget, which UpdateTargets assigns in AssignBindingSource.
            return _dataSourceSelectorViewModel.PrimaryTarget.GetDefaultProperty();
        }

        void OnDataSourceSelectionChanged(NonCommittingDataSourceSelectorViewModel viewModel)
        {
            // Passing false makes UpdateDataSource take the selector's current choice, unless the
            // connected-tag flag is set. SetValue then reloads the parameter value into the
            // editor.
            UpdateDataSource(false);
            SetValue();
        }

        void OnUseThisTagChanged(DataSourceSelectorDropDownViewModel viewModel)
        {
            // UpdateDataSource also returns early without an action; this check leaves the method
            // before that call.
            if (this.Action == null)
                return;

            UpdateDataSource(true);
        }
    }
}
