using Peldevio.ApplicationFramework.Controls.Screen.Alias;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The service AliasCrossReferenceFacade implements: renames alias instances and moves alias data item references.
    /// </summary>
    public interface IAliasCrossReferenceService
    {
        bool TryRenameAliasInstance(Core.Component.Api.Design.IPeldevioDesignerHost designerHost, AliasInstance instance, string projectItem, string instanceName);

        void UpdateDataItemReferences(IAliasDataItemReferenceItem aliasDataItemReferenceItem, AliasInstance instance, string dataItemName, string instanceName);
    }
}
