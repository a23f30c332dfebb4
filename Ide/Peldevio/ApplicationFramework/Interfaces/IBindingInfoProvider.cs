/*
 * Returns a string describing the binding of a given bindable object.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IBindingInfoProvider
    {
        string GetBindingInfo(object bindable);
    }
}
