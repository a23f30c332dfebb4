namespace Peldevio.ApplicationFramework.Common.Utilities
{
    using Core.Component.Api.ComponentModel;
    using Core.Controls.Api;
    using Core.Controls.Api.Bindings.DataSources;
    using Core.Controls.Api.Bindings.PropertyBinders;
    using Core.Controls.Api.Designer;
    using log4net;
    using Peldevio.ApplicationFramework.Common.Data;
    using global::Core.Utilities.Assertion;
    using Peldevio.ApplicationFramework.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// Provides component binding for all controls inherited from <see cref="IBindableComponent"/>.
    /// </summary>
    /// <remarks>
    /// This class is intended to be used by a builtin WinForms components.
    /// </remarks>
    public class ComponentPropertyBinderCF : IPropertyBinder
    {
        #region Constants

        /// <summary>
        /// Specify the default data item's property name.
        /// </summary>
        public const string DefaultDataItemPropertyName = "Value";

        /// <summary>
        /// Specify the default data item's property name of the array.
        /// </summary>
        public const string DefaultDataItemArrayPropertyName = "Values";

        #endregion

        #region Fields

        private static readonly ILog Logger = LogManager.GetLogger(typeof(ComponentPropertyBinderCF));

        #endregion

        #region Properties

        /// <summary>
        /// Contains all any available providers capable of retrieving descriptions for binding sources.
        /// </summary>
        protected static readonly List<IBindingSourceDescriptionProvider> BindingSourceDescriptionProviders = new List<IBindingSourceDescriptionProvider>();

        #endregion

        #region Methods

        /// <summary>
        ///		Receive type of the source item for the bind target.
        /// </summary>
        /// <param name="target">The bind's target.</param>
        /// <param name="propertyName">Specify a property name that the bind is applied.</param>
        /// <returns>A data source type.</returns>
        private Type GetDataSourceType(object target, string propertyName)
        {
            var bindable = target as IBindableComponent;
            if (bindable == null)
                return null;

            var binding = GetBinding(bindable, propertyName);
            if (binding == null)
                return null;

            foreach (var provider in BindingSourceDescriptionProviders)
            {
                Type type;
                if (provider.TryGetTypeOfSource(binding, out type))
                    return type;
            }

            throw new NotSupportedException(CommonResx.BIND_TARGET_NOT_SUPPORTED);
        }

        /// <summary>
        ///		Receive type of the source item for the bind target.
        /// </summary>
        /// <param name="bindingDescription">A source to target binding description.</param>
        /// <returns>A data source type.</returns>
        private static Type GetDataSourceType(BindingDescription bindingDescription)
        {
            foreach (var provider in BindingSourceDescriptionProviders)
            {
                Type type;
                if (provider.TryGetTypeOfSource(bindingDescription.Source, bindingDescription.Target, out type))
                    return type;
            }

            return null;
        }

        private static bool IsValuePropertyRealtime(IBindableComponent bindableComponent, string propertyName)
        {
            var attributes = bindableComponent.GetType().GetProperty(propertyName).GetCustomAttributes(typeof(PeldevioBindableAttribute), false);
            if (attributes.Length == 1 && attributes[0] is PeldevioBindableAttribute && (((PeldevioBindableAttribute)attributes[0]).Direction == PeldevioBindingDirection.Realtime))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets a default value item name for property of the target.
        /// </summary>
        /// <param name="bindableComponent">Specify the target to be retrieved the information.</param>
        /// <param name="targetPropertyName">Specify the target property name to be retrieved the value item name.</param>
        /// <returns>
        /// Specified default value item name of the target property.
        /// </returns>
        protected virtual string GetDefaultDataItemPropertyName(object bindableComponent, string targetPropertyName)
        {
            var propertyDescriptor = TypeDescriptor.GetProperties(bindableComponent)[targetPropertyName];
            if (propertyDescriptor != null && typeof(Array).IsAssignableFrom(propertyDescriptor.PropertyType))
                return DefaultDataItemArrayPropertyName;
            return DefaultDataItemPropertyName;
        }

        /// <summary>
        /// Rebinds previously bound system tag.
        /// </summary>
        /// <param name="bindableComponent">Specify the bind's target.</param>
        /// <param name="source">Specify fully qualified name of the system tag item which is target of bind. Please specify empty string for unbind.</param>
        /// <param name="propertyName">Specify a property name that the bind is applied. You can specify empty string when you want to use a default property.</param>
        /// <returns>Returns null if the property has no dynamic binding; otherwise whether the new bind succeeded.</returns>
        protected virtual object RebindDataItem(IBindableComponent bindableComponent, string source, string propertyName)
        {
            // Get dynamic binding for id and property.
            var dynamicBinding = GetBinding(bindableComponent, propertyName) as DynamicBinding;
            if (dynamicBinding == null)
                return null;

            var isRealtime = dynamicBinding.DataSource is RealtimeDataItemProxy;
            var path = GetDefaultDataItemPropertyName(bindableComponent, propertyName);
            IValueConverterCF converter = dynamicBinding.Converter;
            return BindToDataItem(bindableComponent, propertyName, source, path, converter, isRealtime);
        }

        /// <summary>
        /// Binds a data item.
        /// </summary>
        /// <param name="bindable">Specify the bind'target.</param>
        /// <param name="source">Specify fully qualified name of data item which is target of bind. It cannot be null.</param>
        /// <param name="propertyName">Specify a property name that the bind is applied. You can specify empty string when you want to use a default property.</param>
        /// <param name="valueConverter">Specify a converter for data item value. If it is null, converter is ignored.</param>
        /// <param name="isRealtime">Whether or not the data item value treat as a realtime value.</param>
        /// <returns>Return true if the operation is successful; otherwise false.</returns>
        protected virtual bool BindToDataItem(IBindableComponent bindable, string source, string propertyName, IValueConverterCF valueConverter, bool isRealtime)
        {
            if (bindable == null)
                return false;

            if (string.IsNullOrEmpty(propertyName))
                propertyName = GetDefaultProperty(bindable);

            // For Array
            string path = GetDefaultDataItemPropertyName(bindable, propertyName);

            return BindToDataItem(bindable, propertyName, source, path, valueConverter, isRealtime);
        }

        /// <summary>
        /// Binds a data item.
        /// </summary>
        /// <param name="bindableComponent">Specify the bind's target.</param>
        /// <param name="propertyName">Specify a property name that the bind is applied.</param>
        /// <param name="source">Specify a source data item to be applied the bind.</param>
        /// <param name="path">Specify an path to get the bind target or source</param>
        /// <param name="valueConverter">Specify a converter for data item value. If it is null, converter is ignored.</param>
        /// <param name="isRealtime">Whether or not the data item value treat as a realtime value.</param>
        /// <returns>Return true if the operation is successful; otherwise, false.</returns>
        protected virtual bool BindToDataItem(IBindableComponent bindableComponent, string propertyName, string source, string path, IValueConverterCF valueConverter, bool isRealtime)
        {
            if (string.IsNullOrEmpty(propertyName))
                return false;

            // Clear a current value.
            ClearBinding(bindableComponent, propertyName, false);

            // Check a parameter.
            if (string.IsNullOrEmpty(source))
                return false;

            // Get a data proxy.
            var dataItemProxy = isRealtime ? DataItemProxyFactory.Instance.GetRealtimeProxy(source) : DataItemProxyFactory.Instance.GetProxy(source);
            if (dataItemProxy == null)
                return false;

            return BindToDataItem(bindableComponent, propertyName, dataItemProxy, path, valueConverter);
        }

        /// <summary>
        /// Binds a data item.
        /// </summary>
        /// <param name="bindableComponent">Specify the bind's target.</param>
        /// <param name="propertyName">Specify a property name that the bind is applied.</param>
        /// <param name="dataItemProxy">Specify a data proxy to be applied the bind.</param>
        /// <param name="path">Specify an path to get the bind target or source</param>
        /// <param name="valueConverter">Specify a converter for the data item value.</param>
        /// <returns>Return true if the operation is successful; otherwise, false.</returns>
        private static bool BindToDataItem(IBindableComponent bindableComponent, string propertyName, IDataItemProxy dataItemProxy, string path, IValueConverterCF valueConverter)
        {
            try
            {
                var dynamicBinding = new DynamicBinding(propertyName, dataItemProxy, path, false, DataSourceUpdateMode.OnPropertyChanged);
                if (IsValuePropertyRealtime(bindableComponent, propertyName))
                    dynamicBinding.DataSourceUpdateMode = DataSourceUpdateMode.Never;

                if (valueConverter != null)
                {
                    dynamicBinding.Converter = valueConverter;
                    dynamicBinding.DataSourceUpdateMode = DataSourceUpdateMode.Never;
                }

                bindableComponent.DataBindings.Add(dynamicBinding);
            }
            catch (Exception ex)
            {
                var errorMessage = string.Format(CommonResx.BIND_FAIL_ON_EXTENDER, bindableComponent.GetType().FullName, propertyName, dataItemProxy.FullName);
                Logger.Error(errorMessage, ex);
                if (PeldevioDesignerProperties.IsInDesignMode)
                    return false;

                throw new InvalidOperationException(errorMessage, ex);
            }

            return true;
        }

        /// <summary>
        /// Gets a value item name to which the target is bound.
        /// </summary>
        /// <param name="bindable">Specify the target to be retrieved the information.</param>
        /// <param name="propertyName">Specify a property name bound to the target. You can specify empty string when you want to use a default property.</param>
        /// <returns>
        /// Returns the full name of the bound data item; Otherwise, an empty string.
        /// </returns>
        protected virtual string GetBoundDataItemName(IBindableComponent bindable, string propertyName)
        {
            if (bindable == null)
                return string.Empty;

            if (string.IsNullOrEmpty(propertyName))
                propertyName = GetDefaultProperty(bindable);

            var binding = GetBinding(bindable, propertyName);
            if (binding == null)
                return string.Empty;

            var dataProxy = binding.DataSource as IDataItemProxy;
            if (dataProxy == null)
                return string.Empty;

            return dataProxy.FullName;
        }

        /// <summary>
        ///		Gets the dynamic binding of the specified property.
        /// </summary>
        /// <param name="bindableComponent">A target.</param>
        /// <param name="propertyName">A property name to be get the binding information.</param>
        /// <returns>The dynamic binding of the specified propertyName, or null.</returns>
        protected virtual Binding GetBinding(IBindableComponent bindableComponent, string propertyName)
        {
            var binding = bindableComponent.DataBindings[propertyName];
            if (IsDynamicBinding(binding))
                return binding;

            return null;
        }

        /// <summary>
        ///		Gets the first binding that matches the specified property.
        /// </summary>
        /// <param name="bindableComponent">A target.</param>
        /// <param name="propertyName">A property name to be get the binding information.</param>
        /// <returns>A first collection of bindings that matches the specified propertyName.</returns>
        protected virtual T GetBinding<T>(IBindableComponent bindableComponent, string propertyName) where T : Binding
        {
            return GetBinding(bindableComponent, propertyName) as T;
        }

        /// <summary>
        ///		Removes the all bindings from this collection.
        /// </summary>
        /// <param name="bindableComponent">The target.</param>
        protected virtual void ClearAllBindings(IBindableComponent bindableComponent)
        {
            if (bindableComponent == null)
                return;

            bindableComponent.DataBindings.Clear();
        }

        /// <summary>
        ///		Gets the <see cref="IValueConverterCF"/> that is used to convert a value between a source, target property.
        /// </summary>
        /// <param name="bindableComponent">A target.</param>
        /// <param name="propertyName">A property name to be get the binding information.</param>
        /// <returns>The converter.</returns>
        protected virtual IValueConverterCF GetValueConverter(IBindableComponent bindableComponent, string propertyName)
        {
            if (bindableComponent == null)
                return null;

            var dynamicBinding = this.GetBinding<DynamicBinding>(bindableComponent, propertyName);
            return dynamicBinding != null ? dynamicBinding.Converter : null;
        }

        /// <summary>
        /// Gets a default property.
        /// </summary>
        /// <param name="bindableComponent">Specify the target to be retrieved the information.</param>
        /// <returns>Default property name of the target.</returns>
        protected virtual string GetDefaultProperty(IBindableComponent bindableComponent)
        {
            return string.Empty;
        }

        /// <summary>
        /// Unbinds the data item, which is specified by the target.
        /// </summary>
        /// <param name="bindableComponent">A target.</param>
        /// <param name="propertyName">A property name to be get the binding information.</param>
        /// <param name="restoreFallbackValue">Whether or not the property value to be restored to fallback value when the data item is cleared.</param>
        protected virtual void ClearBinding(IBindableComponent bindableComponent, string propertyName, bool restoreFallbackValue)
        {
            if (bindableComponent == null)
                return;

            var dynamicBinding = this.GetBinding<DynamicBinding>(bindableComponent, propertyName);
            if (dynamicBinding != null)
                bindableComponent.DataBindings.Remove(dynamicBinding);
        }

        /// <summary>
        /// Determines whether the specified target has binding capability.
        /// </summary>
        /// <param name="bindable">The target.</param>
        /// <returns>
        /// Returns true if the specified bindable has binding capability; Otherwise false.
        /// </returns>
        protected virtual bool HasBindingCapability(object bindable)
        {
            return bindable as IBindableComponent != null;
        }

        #region private methods

        private static bool IsDynamicBinding(Binding binding)
        {
            if (binding == null)
                return false;

            return binding is DynamicBinding;
        }

        #endregion

        protected virtual IExpressionConverter GetExpressionConverter(IBindableComponent bindable, string propertyName)
        {
            var converter = GetValueConverter(bindable, propertyName) as IExpressionConverter;
            if (converter != null && string.IsNullOrEmpty(converter.ExpressionName))
                return null;

            return converter;
        }

        #region IPropertyBinder Implementation

        [DebuggerStepThrough]
        object IPropertyBinder.GetBinding(object bindable, string propertyName)
        {
            return GetBinding(bindable as IBindableComponent, propertyName);
        }

        [DebuggerStepThrough]
        bool IPropertyBinder.HasBindingCapability(object bindable)
        {
            return HasBindingCapability(bindable as IBindableComponent);
        }

        [DebuggerStepThrough]
        bool IPropertyBinder.BindToDataItem(object bindable, string source, string propertyName, object converter)
        {
            return BindToDataItem(bindable as IBindableComponent, source, propertyName, converter as IValueConverterCF, false);
        }

        [DebuggerStepThrough]
        bool IPropertyBinder.BindToRealtimeDataItem(object bindable, string source, string propertyName, object converter)
        {
            return BindToDataItem(bindable as IBindableComponent, source, propertyName, converter as IValueConverterCF, true);
        }

        [DebuggerStepThrough]
        object IPropertyBinder.RebindDataItem(object bindableComponent, string source, string propertyName)
        {
            return RebindDataItem(bindableComponent as IBindableComponent, source, propertyName);
        }

        [DebuggerStepThrough]
        string IPropertyBinder.GetBoundDataItemName(object bindable)
        {
            return GetBoundDataItemName(bindable as IBindableComponent, string.Empty);
        }

        [DebuggerStepThrough]
        string IPropertyBinder.GetBoundDataItemName(object bindable, string propertyName)
        {
            return GetBoundDataItemName(bindable as IBindableComponent, propertyName);
        }

        [DebuggerStepThrough]
        IValueConverterCF IPropertyBinder.GetValueConverter(object bindable, string propertyName)
        {
            return GetValueConverter(bindable as IBindableComponent, propertyName);
        }

        [DebuggerStepThrough]
        IExpressionConverter IPropertyBinder.GetExpressionConverter(object bindable, string propertyName)
        {
            return GetExpressionConverter(bindable as IBindableComponent, propertyName);
        }

        [DebuggerStepThrough]
        void IPropertyBinder.ClearAllBindings(object bindable)
        {
            ClearAllBindings(bindable as IBindableComponent);
        }

        [DebuggerStepThrough]
        void IPropertyBinder.ClearBinding(object bindable, string propertyName, bool restoreFallbackValue)
        {
            ClearBinding(bindable as IBindableComponent, propertyName, restoreFallbackValue);
        }

        /// <summary>
        ///		Receive type of the source item for the bind target.
        /// </summary>
        /// <param name="target">The bind's target.</param>
        /// <param name="propertyName">Specify a property name that the bind is applied.</param>
        /// <returns>A data source type.</returns>
        [DebuggerStepThrough]
        Type IPropertyBinder.GetDataSourceType(object target, string propertyName)
        {
            return GetDataSourceType(target, propertyName);
        }

        /// <summary>
        ///		Receive type of the source item for the bind target.
        /// </summary>
        /// <param name="bindingDescription">A source to target binding description.</param>
        /// <returns>A data source type.</returns>
        [DebuggerStepThrough]
        Type IPropertyBinder.GetDataSourceType(BindingDescription bindingDescription)
        {
            return GetDataSourceType(bindingDescription);
        }

        #endregion

        /// <summary>
        /// Method to register IBindingSourceDescriptionProvider implementation.
        /// </summary>
        /// <param name="provider">IBindingSourceDescriptionProvider implementation.</param>
        public static void RegisterBindingSourceDescriptionProvider(IBindingSourceDescriptionProvider provider)
        {
            Assert.IsNotNull(provider, nameof(provider));
            Assert.IsFalse(BindingSourceDescriptionProviders.Contains(provider), "Provider already registered!");
            BindingSourceDescriptionProviders.Add(provider);
        }

        #endregion
    }
}
