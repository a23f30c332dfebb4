using Core.Controls.Api.Bindings.DataSources;

namespace Peldevio.ApplicationFramework.Tools.Design
{
    /// <summary>
    /// Reads the binding of a designer element's property, named by the property's name.
    /// </summary>
    public interface IDesignTimePropertyBinder
    {
        BindingSourceDescription GetBindingSourceDescription(object bindable, string propertyName);
    }
}
