using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Controls.Screen.Alias;

namespace Peldevio.ApplicationFramework.Controls.Screen.CrossReference
{
    /// <summary>
    /// This interface is used to rename <see cref="AliasDefinition"/>.
    /// </summary>
    public interface IRenameAliases
    {
        /// <summary>
        /// Renames the alias definition and updates the alias values, bindings and cross references using the old name.
        /// </summary>
        void Rename(IPeldevioDesignerHost host, AliasDefinition aliasDefinition, string oldName, string name);
    }
}
