using System.Collections;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract PropertyBinderFactory implements; the members its callers use.
    /// </summary>
    public interface IPropertyBinderFactory
    {
        IPropertyBinder GetPropertyBinder(object bindable);
        bool IsDataBindingSupported(object selection);
        bool IsDataBindingSupported(ICollection selection);
    }
}
