/*
 * Extends import settings with current and default controller indexes and flags for removing
 * unused items or tags.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IImportTagsSettings : IImportSettings
    {
        bool RemoveUnusedItemsOnController { get; }

        int ControllerIndex { get; set; }

        bool RemoveAllUnusedTags { get; set; }

        int DefaultControllerIndex { get; set; }
    }
}
