using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Controls.Screen.Alias;

namespace Peldevio.ApplicationFramework.Tools.Screen.CrossReference
{
    /// <summary>
    /// This interface is used to rename <see cref="AliasInstance"/>.
    /// </summary>
    public interface IRenameAliasInstances
    {
        /// <summary>
        /// Method that checks, if it is possible to rename the specific <see cref="AliasInstance"/>,
        /// meaning that the new name and name of the Alias should be equal.
        /// </summary>
        /// <param name="designerHost">The designer hosting the aliases.</param>
        /// <param name="aliasInstance">The alias instance.</param>
        /// <returns>True, if the <see cref="AliasInstance"/> can be renamed; otherwise false.</returns>
        bool CanRename(IPeldevioDesignerHost designerHost, AliasInstance aliasInstance);

        /// <summary>
        /// Renames the alias instance targets and target bindings (if any).
        /// </summary>
        /// <param name="designerHost">The designer hosting the aliases.</param>
        /// <param name="aliasInstance">The alias instance.</param>
        /// <param name="oldName">The old name of the alias.</param>
        /// <param name="newName">The new name of the alias.</param>
        void Rename(IPeldevioDesignerHost designerHost, AliasInstance aliasInstance, string oldName, string newName);
    }
}
