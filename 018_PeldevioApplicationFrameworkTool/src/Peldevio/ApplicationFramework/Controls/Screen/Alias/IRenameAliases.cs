using Core.Component.Api.Design;

namespace Peldevio.ApplicationFramework.Controls.Screen.Alias
{
    /// <summary>Renames an alias definition of a screen together with its values, bindings and cross references.</summary>
    public interface IRenameAliases
    {
        void Rename(IPeldevioDesignerHost host, AliasDefinition aliasDefinition, string oldName, string name);
    }
}
