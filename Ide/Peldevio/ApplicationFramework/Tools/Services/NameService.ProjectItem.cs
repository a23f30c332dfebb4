using Peldevio.ApplicationFramework.Interfaces;
using Core.Component.Api.Design;

namespace Peldevio.ApplicationFramework.Tools.Services
{
    public sealed partial class NameService
    {
        /// <summary>
        /// Renames a designer project item (a screen and the like). Returns false only when there
        /// is no item, so the next handler may try; once claimed the item counts as handled even
        /// when the name check refuses the new name.
        /// </summary>
        private bool RenameProjectItem(IDesignerProjectItem designerProjectItem, string newName, IPeldevioDesignerHost designerHost)
        {
            if (designerProjectItem == null)
            {
                return false;
            }

            var oldName = designerProjectItem.Name;

            if (TryUpdateCrossReferencesAndName(oldName, newName, designerHost.RootComponent as ISubItems) == false)
            {
                return true;
            }

            designerProjectItem.Name = newName;
            SetScreenAsDirty(designerProjectItem);
            UpdateCrossReferences(designerProjectItem, oldName, newName);
            return true;
        }
    }
}
