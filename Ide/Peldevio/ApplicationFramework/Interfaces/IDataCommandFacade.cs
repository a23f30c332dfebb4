using Core.Controls.Api.Bindings.DataSources;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The designer's data commands: binds a target property to a binding source (a tag, a
    /// structured tag), replacing the binding the property had.
    /// </summary>
    public interface IDataCommandFacade
    {
        void Bind(BindingSourceDescription source, BindingTargetDescription target, object converter, bool replaceExisting);
    }
}
