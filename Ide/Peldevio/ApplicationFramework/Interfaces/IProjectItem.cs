using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A node in the project tree: a file-backed item with children, groups, dirty tracking,
    /// thumbnails and a build step.
    /// </summary>
    public interface IProjectItem : System.ComponentModel.INotifyPropertyChanged
    {
        IProjectTreeItem Parent { get; }

        string DependentUpon { get; }

        /// <summary>
        /// Indicates that the item is deleted and its parent group can be removed if it is empty, eg if in folder
        /// the group should be deleted.
        /// </summary>
        bool ShouldRemoveParentGroup { get; }

        /// <summary>
        /// The direct children; GetProjectItems is an enumerable alternative.
        /// </summary>
        IProjectItem[] ProjectItems { get; }
        object ContainedObject { get; }

        int Count { get; }
        string Name { get; set; }
        string Group { get; set; }
        string[] FileDependencies { get; }
        bool IsEmpty { get; }
        bool IsDirty { get; }

        /// <summary>
        /// FileExtension is read-only, while Filename can be set.
        /// </summary>
        string Filename { get; set; }
        string FileExtension { get; }
        IProjectItemFactory Factory { get; set; }

        /// <summary>
        /// Indicates that this designer supports being unloaded
        /// </summary>
        bool SupportsUnloading { get; }

        void Add(IProjectItem projectItem);

        void DeleteChildItem(IProjectItem childProjectItem);

        /// <summary>
        /// Removes the child from this item and, below it, from every descendant.
        /// </summary>
        void RemoveChildItem(IProjectItem projectItem);

        void Delete();

        bool HasChild(string childName);

        IProjectItem GetChild(string childName);

        bool HasGroup(string groupName);

        bool NameExists(IProjectItem projectItem, string name);

        /// <summary>
        /// Returns a name, based on the given one, that no other child uses.
        /// </summary>
        string GetNextFreeName(string name);

        /// <summary>
        /// The parameterless overload loads from the item's own file.
        /// </summary>
        void Load(string filePath);

        void Load();

        void Save();


        void Show();

        IEnumerable<IProjectItem> GetProjectItems();

        IDesignerProjectItem[] GetDesignerProjectItems();

        IDesignerProjectItem[] GetDesignerProjectItems(Type designerType);

        void Close();

        Image CreateThumbnail(int width, int height);
        /// <summary>
        /// This overload takes only a height; updateIfNeeded allows the thumbnail to be
        /// regenerated.
        /// </summary>
        Image CreateThumbnail(int height, bool updateIfNeeded);

        /// <summary>
        /// A WPF ImageSource counterpart to the GDI Image thumbnails.
        /// </summary>
        ImageSource CreateThumbnailFX(int width, int height);

        void FireItemChanged();
        /// <summary>
        /// Clears the dirty state, and should be called after a save.
        /// </summary>
        void ResetDirty();

        event EventHandler Dirty;


        /// <summary>
        /// Connects to another ProjectItem. <see cref="ProjectItem.DependentUpon"/>.
        /// </summary>
        /// <param name="item"></param>
        void SetDependentItem(IProjectItem item);

        /// <summary>
        /// Marks this item to be deleted, so that the item can get a chance to notify depending items of this fact.
        /// </summary>
        void NotifyToBeDeleted();

        void HideScriptPanes();

        Task<(bool success, bool isPublishSuccessful)> BuildAsync();

        void SetDirty();

        void SetAllDirty();

        void ResetIsPublishNeeded();

        bool IsPublishNeeded { get; }

        DateTime LastModified { get; }

        IEnumerable<IMenuCommand> ContextualCommands { get; }

        string GetGeneratedFileExtension();

        global::Transfer.Project.ProjectItemType ItemType { get; }
    }
}
