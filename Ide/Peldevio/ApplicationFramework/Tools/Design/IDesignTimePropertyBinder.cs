using Core.Controls.Api.Bindings.DataSources;

namespace Peldevio.ApplicationFramework.Tools.Design
{
    /// <summary>
    /// Reads the binding of a designer element's property, named by the property's name.
    /// </summary>
    public interface IDesignTimePropertyBinder
    {
        BindingSourceDescription GetBindingSourceDescription(object bindable, string propertyName);

        /// <summary>
        /// Binds the described target property to the data item the source names, through the
        /// converter (the designer import's tag bindings).
        /// </summary>
        void Bind(BindingDescription bindingDescription, System.Windows.Data.IValueConverter converter, object converterParameter);
    }
}
