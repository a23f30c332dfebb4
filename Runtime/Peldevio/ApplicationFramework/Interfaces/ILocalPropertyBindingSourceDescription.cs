namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Marks a binding source that is a local property of the screen (not a tag); only such
    /// bindings are recreated when a behavior re-binds its properties.
    /// </summary>
    public interface ILocalPropertyBindingSourceDescription
    {
    }
}
