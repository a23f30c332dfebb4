/*
 * Binds properties of any object to named data sources, then inspects, rebinds or removes those
 * bindings. Bindables are typed as object, so HasBindingCapability lets a caller test an object
 * before binding it.
 */
using System;
using Core.Controls.Api.Bindings.PropertyBinders;
using Core.Controls.Api.Bindings.DataSources;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IPropertyBinder
    {
        /// <summary>
        /// propertyName and converter default to null here, while BindToRealtimeDataItem requires
        /// propertyName.
        /// </summary>
        bool BindToDataItem(object bindable, string source, string propertyName = null, object converter = null);
        bool BindToRealtimeDataItem(object bindable, string source, string propertyName, object converter = null);
        object RebindDataItem(object bindable, string source, string propertyName);
        object GetBinding(object bindable, string propertyName);
        string GetBoundDataItemName(object bindable);
        string GetBoundDataItemName(object bindable, string propertyName);
        IValueConverterCF GetValueConverter(object bindable, string propertyName);
        IExpressionConverter GetExpressionConverter(object bindable, string propertyName);
        bool HasBindingCapability(object bindable);
        void ClearAllBindings(object bindable);
        /// <summary>
        /// restoreFallbackValue chooses whether the property gets its fallback value back once the
        /// binding is cleared.
        /// </summary>
        void ClearBinding(object bindable, string propertyName, bool restoreFallbackValue);
        Type GetDataSourceType(object target, string propertyName);
        Type GetDataSourceType(BindingDescription bindingDescription);
    }
}
