using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Facades.StructuredTagsViewer
{
    /// <summary>
    /// Supplies tags to the structured tags viewer and filters them by name.
    /// </summary>
    internal interface IStructuredTagsViewerFacade
    {
        /// <summary>
        /// Returns list of items that should be added to list box.
        /// </summary>
        IEnumerable<ITagEntity> GetTags();

        /// <summary>
        /// Occurs when applying the filter.
        /// </summary>
        event EventHandler ApplyFilter;

        /// <summary>
        /// Sets the name filter.
        /// </summary>
        void SetNameFilter(string nameFilter);

        /// <summary>
        /// Checks if the tag name should be filtered.
        /// </summary>
        bool IsFiltered(string tagName, string filter);

        /// <summary>
        /// Occurs when the structured tags change.
        /// </summary>
        event EventHandler TagsChanged;

        /// <summary>
        /// Deletes the structured tag of the given name.
        /// </summary>
        void DeleteStructuredTag(string name);

        /// <summary>
        /// Renames a structured tag; false when the new name is refused.
        /// </summary>
        bool RenameTag(string oldName, string newName);
    }
}
