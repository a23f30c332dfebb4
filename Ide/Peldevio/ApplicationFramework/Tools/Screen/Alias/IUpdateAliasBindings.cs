using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Tools.Screen.Alias
{
    /// <summary>
    /// Interface for classes that are responsible for updating the alias bindings.
    /// </summary>
    public interface IUpdateAliasBindings
    {
        /// <summary>
        /// Updates the given binding with the new alias name.
        /// </summary>
        /// <param name="binding">The binding in question.</param>
        /// <param name="oldName">The old name of the alias.</param>
        /// <param name="newName">The new name of the alias.</param>
        /// <returns>True, if the alias name was updated. False otherwise.</returns>
        bool UpdateBindingWithNewAliasName(Binding binding, string oldName, string newName);
    }
}
