using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using Core.Api.DataSource;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Bindings.PropertyBinders;
using Core.Controls.Api.Designer;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Data {
/// <summary>
/// A <see cref="Binding"/> with lighter weight updates, for use in runtime environments that need fast updates
/// between UI and runtime.
/// </summary>
/// <remarks>
/// <para>
/// Once the binding has completed, updates are made by direct reflection-based or <see cref="IValue"/> based value
/// access instead of going through the standard data binding infrastructure.  References to binding member
/// change-notification events are cached so as to reduce the use of expensive reflection-based lookups.
/// </para>
/// <para>
/// The caller can specify a converter to convert the binding member's value to the control's property type.
/// </para>
/// <para>
/// Note: you <b>must</b> dispose of a DynamicBinding instance when you no longer need it, so that it can clean up its
/// event handler registrations.
/// </para>
/// </remarks>
[PeldevioTypeConverter("Peldevio.ApplicationFramework.Tools.OpcClient.BindingConverter, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
public class DynamicBinding : Binding, IDisposable {
    #region Constants
    private const string ValuePropertyName = "Value";
    #endregion

    private enum AccessType {
        Null = 0,
        Property = 1,
        Value = 2,
    }

    #region Logger

    private static readonly ILog logger = LogManager.GetLogger(typeof(DynamicBinding));
    #endregion

    #region Ctors

    /// <summary>
    /// Create new optimized Binding instance
    /// </summary>
    public DynamicBinding(string propertyName, object dataSource, string dataMember)
            : base(propertyName, dataSource, dataMember) {
    }

    /// <summary>
    /// Create new optimized Binding instance
    /// </summary>
    public DynamicBinding(string propertyName, object dataSource, string dataMember, bool formattingEnabled,
            DataSourceUpdateMode dataSourceUpdateMode)
            : base(propertyName, dataSource, dataMember, formattingEnabled, dataSourceUpdateMode) {
    }

    /// <summary>
    /// Create new optimized Binding instance
    /// </summary>
    public DynamicBinding(string propertyName, object dataSource, string dataMember, bool formattingEnabled,
            DataSourceUpdateMode dataSourceUpdateMode, IValueConverterCF converter)
            : base(propertyName, dataSource, dataMember, formattingEnabled, dataSourceUpdateMode) {
        Converter = converter;
    }
    #endregion

    #region Property access
    private bool updatingDataSource;
    private bool updatingDestination;
    private bool optimizedControlUpdate;
    private bool optimizedEventBinding;
    private IBindableComponent bindableComponent;
    private PropertyInfo bindingDestinationProperty;
    private PropertyInfo dataSourceProperty;
    private EventInfo bindingComponentPropertyChangedEvent;
    private bool handeInstalled;
    private bool optimizationAttempted;
    private AccessType destinationAccessType;
    private AccessType dataSourceAccessType;
    private IValueConverterCF converter;
    #endregion

    #region Methods
    /// <summary>
    /// Tells the binding that it has no work left and can go into hibernation.
    /// </summary>
    public void Deactivate() {
        RemoveHandlers();
    }

    /// <summary>
    /// Wakes up the binding by readding all the necessary event handlers.
    /// </summary>
    public void Activate() {
        InstallHandlers();
        UpdateDataSourceButNotDestination();
    }

    /// <summary>
    /// Raises the <see cref="Binding.BindingComplete"/> event.
    /// </summary>
    /// <param name="e">A <see cref="BindingCompleteEventArgs"/> that contains the event data.</param>
    /// <remarks>
    /// After a successful <see cref="Binding.BindingComplete"/>, this class will optimize subsequent updates by
    /// directly accessing the binding destination, if the destination supports it.
    /// </remarks>
    protected override void OnBindingComplete(BindingCompleteEventArgs e) {
        base.OnBindingComplete(e);
        if (e.BindingCompleteState == BindingCompleteState.Success
                && !optimizationAttempted) {
            if (SupportsOptimizedBinding(BindableComponent)) {
                AddOptimizedBinding(BindableComponent);
            } else {
                optimizationAttempted = true;
            }
        }
    }

    /// <summary>
    /// Adds a direct reference to the binding destination control.
    /// </summary>
    /// <remarks>
    /// After calling, binding updates will be optimized to access the binding destination directly without using the
    /// .NET data binding infrastructure.  This may change binding behavior in some situations.
    /// </remarks>
    public void AddOptimizedBinding(IBindableComponent bindingDestination) {
        if (optimizationAttempted) {
            return;
        }

        bindableComponent = bindingDestination;

        destinationAccessType = GetBindableComponentAccessType();
        dataSourceAccessType = GetDataSourceAccessType();
        optimizationAttempted = true;
        if (PeldevioDesignerProperties.IsInDesignMode) {
            return;
        }

        if (ControlUpdateMode != ControlUpdateMode.Never) {
            optimizedControlUpdate = true;
            ControlUpdateMode = ControlUpdateMode.Never;
        }

        if (DataSourceUpdateMode == DataSourceUpdateMode.OnPropertyChanged) {
            optimizedEventBinding = true;
            DataSourceUpdateMode = DataSourceUpdateMode.Never;
        }

        InstallHandlers();
    }

    /// <summary>
    /// Undoes the <see cref="AddOptimizedBinding"/> optimization.
    /// </summary>
    public void RemoveOptimizedBinding() {
        RemoveHandlers();
    }

    /// <summary>
    /// Restores <see cref="Binding.Control"/> data value from whatever it finds in the
    /// <see cref="Binding.DataSource"/>.
    /// </summary>
    public void UpdateDestination() {
        if (PeldevioDesignerProperties.IsInDesignMode) {
            return;
        }
        UpdateDataSourceButNotDestination();
    }

    /// <summary>
    /// Returns whether optimized bindings are active.
    /// </summary>
    /// <seealso cref="AddOptimizedBinding"/>
    public bool IsOptimizedBinding {
        get {
            return bindableComponent != null;
        }
    }

    /// <summary>
    /// Whether the specified bindingDestination supports the optimized mode.
    /// </summary>
    /// <param name="bindingDestination"></param>
    /// <returns></returns>
    public bool SupportsOptimizedBinding(IBindableComponent bindingDestination) {
        if (optimizationAttempted) {
            throw new ArgumentException(
                ResourceStrings.GetString("BindingDestinationCannotNull"));
        }

        if (DataSourceUpdateMode == DataSourceUpdateMode.OnValidation) {
            return false;
        }

        return IsBindingDataMemberValueTypedProperty(bindingDestination)
                && bindingDestination.DataBindings is DynamicControlBindingsCollection;
    }

    private bool IsBindingDataMemberValueTypedProperty(IBindableComponent bindingDestination) {
        if (DataSourceUpdateMode == DataSourceUpdateMode.Never) {
            return true;
        }

        if (bindingDestination is INotifyPropertyChanged) {
            return true;
        }

        if (bindingDestination is IValue && PropertyName == ValuePropertyName) {
            return true;
        }

        return HasPropertyChangedEvent(bindingDestination);
    }

    private bool HasPropertyChangedEvent(IBindableComponent bindingDestination) {
        if (bindingDestination == null) {
            return false;
        }

        EventInfo propertyChangeEvent;
        return GetEventForPropertyOptimized(out propertyChangeEvent, bindingDestination);
    }

    /// <summary>
    /// Updates the binding destination from the data source when optimized access is in use; otherwise reads the
    /// value through the standard binding.
    /// </summary>
    public void ReadValue() {
        if (destinationAccessType != AccessType.Null) {
            UpdateDataSourceButNotDestination();
            return;
        }
        base.ReadValue();
    }

    private AccessType GetDataSourceAccessType() {
        var dataItemProxy = DataSource as IDataItemProxy;
        if (dataItemProxy != null && BindingMemberInfo.BindingMember == ValuePropertyName) {
            return AccessType.Value;
        }

        return AccessType.Property;
    }

    private AccessType GetBindableComponentAccessType() {
        var bc = bindableComponent as IValue;
        if (bc != null && PropertyName == ValuePropertyName) {
            return AccessType.Value;
        }

        return AccessType.Property;
    }

    private IValue bindingDestinationAsIValue {
        get {
            return bindableComponent as IValue;
        }
    }

    private IDataItemProxy dataSourceAsIDataItemProxy {
        get {
            return DataSource as IDataItemProxy;
        }
    }

    private void dataSource_PropertyChanged(object sender, PropertyChangedEventArgs e) {
        if (e.PropertyName == PropertyName || string.IsNullOrEmpty(e.PropertyName)) {
            UpdateDestinationButNotDataSource();
        }
    }

    private void bindableComponent_valueChanged(object sender, ValueChangedEventArgs e) {
        UpdateDestinationButNotDataSource();
    }

    private void ssource_EventChanged(object sender, EventArgs e) {
        UpdateDestinationButNotDataSource();
    }

    private void Source_PropertyChanged(object sender, PropertyChangedEventArgs e) {
        if (e.PropertyName == BindingMemberInfo.BindingMember || string.IsNullOrEmpty(e.PropertyName)) {
            UpdateDataSourceButNotDestination();
        }
    }

    private void UpdateDestinationButNotDataSource() {
        if (updatingDataSource) {
            return;
        }
        updatingDestination = true;
        try {
            object val = GetValueFromBindingDestination();
            UpdateDataSource(val);
        } catch (Exception ex) {
            logger.Error(string.Format(ResourceStrings.GetString("Updatingfrombindingdestination0todatasource0DataMemberFailed"),
                    PropertyName, BindingMemberInfo.BindingMember), ex);
            throw;
        } finally {
            updatingDestination = false;
        }
    }

    private void UpdateDataSourceButNotDestination() {
        if (updatingDestination) {
            return;
        }
        updatingDataSource = true;
        try {
            object val = GetValueFromDataSource();
            if (val == null) {
                return;
            }

            if (Converter != null) {
                Type targetType = destinationAccessType == AccessType.Property ?
                        bindingDestinationTypeProperty.PropertyType : val.GetType();
                val = Converter.Convert(val, targetType, null, null);
            }

            UpdateBindingDestination(val);
        } catch (Exception ex) {
            if (!(ex is MissingMemberException)) {
                logger.Error(string.Format(ResourceStrings.GetString("Updatingfrombindingdestination0todatasource0DataMemberFailed"),
                        PropertyName,
                        BindingMemberInfo.BindingMember), ex);
                throw;
            }
        } finally {
            updatingDataSource = false;
        }
    }

    private object GetValueFromBindingDestination() {
        object val;

        switch (destinationAccessType) {
        case AccessType.Value:
            val = bindingDestinationAsIValue.Value;
            break;
        case AccessType.Property:
            val = bindingDestinationTypeProperty.GetValue(bindableComponent, null);
            break;
        default:
            throw new InvalidOperationException(
                    string.Format(ResourceStrings.GetString("DynamicBindingAccessTypeUndefined"),
                            destinationAccessType));
        }
        return val;
    }

    private void UpdateBindingDestination(object newValue) {
        switch (destinationAccessType) {
        case AccessType.Value:
            bindingDestinationAsIValue.Value = newValue;
            break;
        case AccessType.Property:
            if (newValue != null) {
                if (bindingDestinationTypeProperty.PropertyType != typeof(object)) {
                    newValue = Convert.ChangeType(newValue,
                            bindingDestinationTypeProperty.PropertyType, CultureInfo.CurrentCulture);
                }

                bindingDestinationTypeProperty.SetValue(bindableComponent, newValue, null);
            }
            break;
        default:
            throw new InvalidOperationException(
                    string.Format(ResourceStrings.GetString("DynamicBindingAccessTypeUndefined"),
                            destinationAccessType));
        }
    }

    private object GetValueFromDataSource() {
        object val;

        switch (dataSourceAccessType) {
        case AccessType.Value:
            val = dataSourceAsIDataItemProxy.Value;
            break;
        case AccessType.Property:
            val = dataSourceTypeProperty.GetValue(DataSource, null);
            break;
        default:
            throw new InvalidOperationException(
                    string.Format(ResourceStrings.GetString("DynamicBindingAccessTypeUndefined"),
                            dataSourceAccessType));
        }
        return val;
    }

    private void UpdateDataSource(object newValue) {
        switch (dataSourceAccessType) {
        case AccessType.Value:
            dataSourceAsIDataItemProxy.Value = newValue;
            break;
        case AccessType.Property:
            if (newValue != null) {
                newValue =
                        Convert.ChangeType(newValue, dataSourceTypeProperty.PropertyType, CultureInfo.CurrentCulture);

                dataSourceTypeProperty.SetValue(DataSource, newValue, null);
            }
            break;
        default:
            throw new InvalidOperationException(
                    string.Format(ResourceStrings.GetString("DynamicBindingAccessTypeUndefined"),
                            destinationAccessType));
        }
    }


    private PropertyInfo dataSourceTypeProperty {
        get {
            if (dataSourceProperty == null) {
                dataSourceProperty = DataSource.GetType().GetProperty(BindingMemberInfo.BindingMember);
                if (dataSourceProperty == null) {
                    throw new MissingMemberException(
                            string.Format(ResourceStrings.GetString("ABindingMemberCouldNotBeFoundOnType0"),
                                    BindingMemberInfo.BindingMember, DataSource.GetType().AssemblyQualifiedName));
                }
            }
            return dataSourceProperty;
        }
    }

    private PropertyInfo bindingDestinationTypeProperty {
        get {
            if (bindingDestinationProperty == null) {
                bindingDestinationProperty = bindableComponent.GetType().GetProperty(PropertyName);

                if (bindingDestinationProperty == null) {
                    throw new MissingMemberException(
                            string.Format(ResourceStrings.GetString("ABindingMemberCouldNotBeFoundOnType0"),
                                    BindingMemberInfo.BindingMember, DataSource.GetType().AssemblyQualifiedName));
                }
            }
            return bindingDestinationProperty;
        }
    }

    private void bindingDestination_CollectionChanged(object b, CollectionChangeEventArgs e) {
        if (e.Action == CollectionChangeAction.Remove && e.Element == this) {
            Dispose(true);
        } else if (e.Action == CollectionChangeAction.Refresh) {
            Dispose(true);
        }
    }

    #endregion

    #region Event delegates
    private void InstallHandlers() {
        if (handeInstalled) {
            return;
        }

        if (optimizedControlUpdate) {
            ((INotifyPropertyChanged)DataSource).PropertyChanged += Source_PropertyChanged;
        }

        if (optimizedEventBinding) {
            if (bindableComponent is INotifyPropertyChanged) {
                ((INotifyPropertyChanged)bindableComponent).PropertyChanged += dataSource_PropertyChanged;
            } else if (bindableComponent is IValue) {
                ((IValue)bindableComponent).ValueChange += bindableComponent_valueChanged;
            } else if (GetEventForPropertyOptimized(out bindingComponentPropertyChangedEvent, bindableComponent)) {
                bindingComponentPropertyChangedEvent.AddEventHandler(bindableComponent,
                        new EventHandler(ssource_EventChanged));
            } else {
                optimizedEventBinding = false;
            }
        }

        if (bindableComponent != null && bindableComponent.DataBindings is DynamicControlBindingsCollection) {
            bindableComponent.DataBindings.CollectionChanged += bindingDestination_CollectionChanged;
        }
        handeInstalled = true;
    }

    private void RemoveHandlers() {
        if (!handeInstalled) {
            return;
        }

        if (optimizedControlUpdate) {
            ((INotifyPropertyChanged)DataSource).PropertyChanged -= Source_PropertyChanged;
        }

        if (optimizedEventBinding) {
            if (bindableComponent is INotifyPropertyChanged) {
                ((INotifyPropertyChanged)bindableComponent).PropertyChanged -= dataSource_PropertyChanged;
            } else if (bindableComponent is IValue) {
                ((IValue)bindableComponent).ValueChange -= bindableComponent_valueChanged;
            } else if (bindingComponentPropertyChangedEvent != null) {
                bindingComponentPropertyChangedEvent.RemoveEventHandler(bindableComponent,
                        new EventHandler(ssource_EventChanged));
            }
        }

        if (bindableComponent != null && bindableComponent.DataBindings is DynamicControlBindingsCollection) {
            bindableComponent.DataBindings.CollectionChanged -= bindingDestination_CollectionChanged;
        }

        handeInstalled = false;
    }

    // finds the event on objectToReflect that is raised whenever the bound property changes,
    // caching the lookup per type and property name.
    private bool GetEventForPropertyOptimized(out EventInfo propertyChangeEvent, object objectToReflect) {
        Type type = objectToReflect.GetType();
        TypePropertyKey key = new TypePropertyKey(type, PropertyName);

        if (eventLookupsCache.ContainsKey(key)) {
            propertyChangeEvent = eventLookupsCache[key];
        } else {
            string expectedName = GetPropertyChangedEventName();
            propertyChangeEvent = type.GetEvent(expectedName);
            if (propertyChangeEvent != null) {
                eventLookupsCache.Add(key, propertyChangeEvent);
            }
        }
        return propertyChangeEvent != null;
    }

    private string GetPropertyChangedEventName() {
        return PropertyName + "Changed";
    }
    #endregion

    #region Converter support
    /// <summary>
    /// A converter to convert from the binding member's value to the control's property type.
    /// </summary>
    public IValueConverterCF Converter {
        get {
            return converter;
        }
        set {
            converter = value;
        }
    }

    /// <summary>
    /// Provides an opportunity to convert the format of the dataitem member
    /// value to an appropriate format for display in the <see cref="Binding.Control"/>,
    /// using <see cref="Converter"/> when one is set.
    /// </summary>
    /// <param name="cevent">A <see cref="ConvertEventArgs"/> that contains the event data.</param>
    protected override void OnFormat(ConvertEventArgs cevent) {
        if (Converter != null) {
            cevent.Value = Converter.Convert(cevent.Value, cevent.DesiredType, null, null);
        }
        base.OnFormat(cevent);
    }
    #endregion

    #region IDisposable Members

    /// <summary>
    /// Stops the data binding and releases resources.
    /// </summary>
    /// <param name="disposing">Indicates whether to dispose the databinding managed resources</param>
    protected virtual void Dispose(bool disposing) {
        if (!disposing) {
            return;
        }

        RemoveHandlers();
    }

    void IDisposable.Dispose() {
        Dispose(true);
    }
    #endregion

    #region Data

    private static readonly IDictionary<TypePropertyKey, EventInfo> eventLookupsCache =
            new Dictionary<TypePropertyKey, EventInfo>();

    #endregion
}
}
