/*
 * Variant of the protectable item service that reports every item as visible, enabled and created
 * by the current project, whether or not a project is open.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Design
{
    public class ProtectableItemIgnoreServiceIde : ProtectableItemServiceIde
    {
        public override bool IsCreatedByCurrentProject(IProjectGuid projectGuidItem)
        {
            return true;
        }

        public override bool IsEnabled(IProtectableItem protectableItem)
        {
            return true;
        }

        public override bool IsVisible(IProtectableItem protectableItem)
        {
            return true;
        }
    }
}
