using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Core.Api.Service;
using Core.Controls.Api.Bindings.DataSources;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DataSourcesObservers;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.DataItemBrowseControl
{
    /// <summary>
    /// A data source selector: lists the data items of its observer's sources for the target
    /// objects and keeps the one chosen for the primary target's property (the property named by
    /// SetPrimaryTargetPropertyName, else the given callback, else the target's default property).
    /// </summary>
    public abstract class DataSourceSelectorViewModelBase : INotifyPropertyChanged, IDisposable
    {
        readonly DataSourcesObserverBase dataSourcesObserver;
        readonly Func<string> getPrimaryTargetPropertyName;
        string primaryTargetPropertyName;
        string expressionName;
        bool isDropDownOpen;
        string text;
        BindingSourceDescriptionViewModel selectedBindingSourceDescription;

        protected DataSourceSelectorViewModelBase(DataSourcesObserverBase dataSourcesObserver, Func<string> getPrimaryTargetPropertyName)
        {
            this.dataSourcesObserver = dataSourcesObserver ?? throw new ArgumentNullException(nameof(dataSourcesObserver));
            this.getPrimaryTargetPropertyName = getPrimaryTargetPropertyName;
            BindingSourceDescriptions = new ObservableCollection<BindingSourceDescriptionViewModel>();
            DropDownViewModel = new DataSourceSelectorDropDownViewModel();
            Targets = new object[0];
            dataSourcesObserver.DataSourcesChanged += OnDataSourcesChanged;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public DataSourceSelectorDropDownViewModel DropDownViewModel { get; }

        public ICommand ExpressionCommand { get; set; }

        public ObservableCollection<BindingSourceDescriptionViewModel> BindingSourceDescriptions { get; }

        public IEnumerable<object> Targets { get; private set; }

        public object PrimaryTarget { get; private set; }

        public string ExpressionName
        {
            get => expressionName;
            set { expressionName = value; OnPropertyChanged(nameof(ExpressionName)); }
        }

        /// <summary>
        /// The text the selector shows (the chosen data item's display name).
        /// </summary>
        public string Text
        {
            get => text;
            set { text = value; OnPropertyChanged(nameof(Text)); }
        }

        public bool IsDropDownOpen
        {
            get => isDropDownOpen;
            set { isDropDownOpen = value; OnPropertyChanged(nameof(IsDropDownOpen)); }
        }

        public BindingSourceDescriptionViewModel SelectedBindingSourceDescription
        {
            get => selectedBindingSourceDescription;
            set
            {
                if (selectedBindingSourceDescription == value)
                    return;
                selectedBindingSourceDescription = value;
                OnSelectedBindingSourceDescriptionChanged(value);
                OnPropertyChanged(nameof(SelectedBindingSourceDescription));
            }
        }

        public BindingSourceDescription SelectedIBindingSourceDescription => SelectedBindingSourceDescription?.BindingSourceDescription;

        public void SetPrimaryTargetPropertyName(string propertyName)
        {
            primaryTargetPropertyName = propertyName;
        }

        public void UpdateTargets(IEnumerable targets, object primaryTarget)
        {
            Targets = targets == null ? new object[0] : targets.Cast<object>().ToList();
            PrimaryTarget = primaryTarget;
            UpdateBindingSourceDescriptions();
        }

        /// <summary>
        /// Selects the list item the primary target's property is bound to; none when unbound.
        /// </summary>
        public void UpdateSelectedBindingSourceDescriptionFromPrimaryTarget()
        {
            var boundName = GetBoundDataItemName();
            selectedBindingSourceDescription = string.IsNullOrEmpty(boundName) ? null : BindingSourceDescriptions.FirstOrDefault(item => item.FullName == boundName);
            OnPropertyChanged(nameof(SelectedBindingSourceDescription));
        }

        public void Dispose()
        {
            dataSourcesObserver.DataSourcesChanged -= OnDataSourcesChanged;
        }

        protected string PrimaryTargetPropertyName
        {
            get
            {
                if (!string.IsNullOrEmpty(primaryTargetPropertyName))
                    return primaryTargetPropertyName;
                if (getPrimaryTargetPropertyName != null)
                    return getPrimaryTargetPropertyName();
                return PrimaryTarget?.GetDefaultProperty();
            }
        }

        protected IPropertyBinder GetPropertyBinder(object target)
        {
            return target == null ? null : ServiceContainerCF.GetServiceSafe<IPropertyBinderFactory>()?.GetPropertyBinder(target);
        }

        protected virtual void OnSelectedBindingSourceDescriptionChanged(BindingSourceDescriptionViewModel selected)
        {
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        string GetBoundDataItemName()
        {
            var binder = GetPropertyBinder(PrimaryTarget);
            var propertyName = PrimaryTargetPropertyName;
            if (binder == null || string.IsNullOrEmpty(propertyName))
                return null;
            return binder.GetBoundDataItemName(PrimaryTarget, propertyName);
        }

        void UpdateBindingSourceDescriptions()
        {
            var selectedName = SelectedBindingSourceDescription?.FullName;
            BindingSourceDescriptions.Clear();
            foreach (var source in dataSourcesObserver.DataSources)
            {
                foreach (var item in DataSourcesObserverBase.FilterDataItems(new[] { source }, null))
                {
                    BindingSourceDescriptions.Add(new BindingSourceDescriptionViewModel(item, source.Name));
                }
            }
            selectedBindingSourceDescription = selectedName == null ? null : BindingSourceDescriptions.FirstOrDefault(item => item.FullName == selectedName);
            OnPropertyChanged(nameof(BindingSourceDescriptions));
        }

        void OnDataSourcesChanged(object sender, EventArgs e)
        {
            UpdateBindingSourceDescriptions();
        }
    }
}
