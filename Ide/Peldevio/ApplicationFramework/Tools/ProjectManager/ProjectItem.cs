/*
 * Models one node of a project tree. Each node holds child items in a notifiable collection,
 * passes their property changes up to its own listeners, and keeps dirty and publish-needed flags
 * that also take the children into account. Edits such as renaming, regrouping, changing the
 * dependency, adding or removing go through FireItemChanged. That raises ItemChanged and marks the
 * item dirty, unless the project manager is loading. Load, Save, BuildAsync, Close and dispose
 * recurse through the children, and Load first sorts them into dependency order. Most interface
 * members are explicit implementations that forward to protected virtual members, so subclasses
 * change behaviour by overriding those.
 */
using Core.Api.Utilities;
using Core.Api.Service;
using Core.Component.Api.Design;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Common.Brand;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Extensions;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.PropertySheet;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using FrameworkElementImage = System.Windows.Controls.Image;
using FrameworkElementImageSource = System.Windows.Media.ImageSource;
using IDataObject = System.Windows.IDataObject;
using ProjectOrigin = Peldevio.ApplicationFramework.Interfaces.Events.ProjectOriginEnum;
using Peldevio.ApplicationFramework.Controls.Commands;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// A tree node is shared by two roles: IProjectItem for project content and IProjectTreeItem
    /// for the displayed tree. Both roles read the same child collection, the same parent link and
    /// the same event fields.
    /// </summary>
    public class ProjectItem : ProjectItemBase, IProjectTreeItem, IProjectItem, INotifyPropertyChanged, IDisposable, IProjectFileVersionProvider
    {
        /// <summary>
        /// These are the direct children only. The constructor hooks PropertyChanged, ItemAdded and
        /// ItemRemoved on this collection, and UnhookProjectItems removes those handlers again
        /// during Dispose.
        /// </summary>
        protected NotifiableCollection<IProjectItem> m_ProjectItems;
        /// <summary>
        /// The list starts empty and nothing in this class adds to it, since LoadContextualMenu is
        /// empty here. It is exposed both by ContextualMenuCommands and by
        /// IProjectItem.ContextualCommands.
        /// </summary>
        protected List<IMenuCommand> m_ContextualMenuCommands;

        protected string m_Name;
        /// <summary>
        /// This holds only this node's own flag. The IsDirty property combines it with the state of
        /// the whole subtree.
        /// </summary>
        protected bool m_IsDirty;
        /// <summary>
        /// Every dirtying edit outside loading sets this flag. Only ResetIsPublishNeeded clears it,
        /// and ResetDirty does not.
        /// </summary>
        protected bool m_IsPublishNeeded;

        /// <summary>
        /// This is raised only when m_IsDirty changes from false to true, so a run of edits raises
        /// it once until ResetDirty. Subscribers attach through the explicit IProjectItem.Dirty
        /// event.
        /// </summary>
        protected event EventHandler m_Dirty;

        /// <summary>
        /// The constructor asserts this is not null. HookProjectManager then reads its Value, so
        /// the manager is resolved while the item is being constructed.
        /// </summary>
        private readonly ILazy<IProjectManager> m_ProjectManager;

        private readonly DesignerTypeImageExtractor m_DesignerTypeImageExtractor;

        /// <summary>
        /// This defaults to ProjectItemFactory.Instance and can be replaced through
        /// IProjectItem.Factory. addGroup throws if it is null.
        /// </summary>
        private IProjectItemFactory m_Factory;
        private string m_Group;

        /// <summary>
        /// These backing fields are exposed only through the explicit IProjectTreeItem and
        /// IProjectItem event accessors. Each Fire method invokes its field on this item's behalf.
        /// </summary>
        private PropertyChangedEventHandler m_ChildPropertyChanged;
        private EventHandler m_ItemChanged;
        private AddingNewEventHandler m_ItemCreated;
        private EventHandler<ObjectEventArgs> m_ItemRemoved;
        private EventHandler<ObjectEventArgs> m_BeforeItemRemoved;
        private EventHandler m_ItemRenaming;
        private EventHandler m_ItemRenamed;

        /// <summary>
        /// This link is set by SetParentProjectTreeItem when a child is added. TreePath and the
        /// cascading group removal in DeleteChildItem walk upward through it.
        /// </summary>
        private IProjectTreeItem m_Parent;

        private bool m_IsAlwaysHidden;
        /// <summary>
        /// This starts as an empty string, but SetDependentItem(null) sets it to null. Code that
        /// reads it therefore tests for both with IsNullOrEmpty.
        /// </summary>
        private string m_DependentUpon;

        /// <summary>
        /// This stays null until the BrandService getter first resolves it from the service
        /// container.
        /// </summary>
        private IBrandServiceIde m_BrandService;

        /// <summary>
        /// This is set at construction and again on each dirtying edit made outside project
        /// loading.
        /// </summary>
        private DateTime m_LastModified;
        /// <summary>
        /// This is true only while dispose() is running Dispose(true). IsDisposed becomes true
        /// after that call returns.
        /// </summary>
        private bool m_IsDisposing;
        private bool m_IsDisposed;

        /// <summary>
        /// Chains to the named constructor with an empty name, which in turn resolves the project
        /// manager lazily from the service container.
        /// </summary>
        public ProjectItem()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// GetServiceLazy is static because a constructor initializer cannot call instance members.
        /// </summary>
        public ProjectItem(string name)
            : this(name, GetServiceLazy<IProjectManager>())
        {
        }

        /// <summary>
        /// Takes the lazy manager directly instead of resolving it from the service container. The
        /// child collection is created and hooked before HookProjectManager runs.
        /// </summary>
        internal ProjectItem(string name, Core.Api.Utilities.ILazy<IProjectManager> projectManager)
        {
            global::Core.Utilities.Assertion.Assert.IsNotNull(projectManager);

            m_Name = name;
            m_ProjectManager = projectManager;
            m_ProjectItems = new NotifiableCollection<IProjectItem>();
            // One handler receives both the collection's own PropertyChanged and, through
            // OnProjectItemAdded, each tree child's ChildPropertyChanged. Changes deeper in the
            // tree therefore reach this node.
            m_ProjectItems.PropertyChanged += ChildItem_PropertyChanged;
            m_ProjectItems.ItemAdded += OnProjectItemAdded;
            m_ProjectItems.ItemRemoved += OnProjectItemRemoved;
            m_DesignerTypeImageExtractor = new DesignerTypeImageExtractor();
            m_ContextualMenuCommands = new List<IMenuCommand>();
            m_Factory = ProjectItemFactory.Instance;
            m_DependentUpon = string.Empty;

            // This sets the backing field directly, so it bypasses SetAndFireDirtyIfNotAlready and
            // a new item does not start out dirty.
            LastModified = DateTime.Now;

            IsDisposed = false;

            // The manager's events now hold a reference to this item. Only Dispose removes those
            // subscriptions.
            HookProjectManager();
        }

        public virtual IEnumerable<IMenuCommand> ContextualMenuCommands => m_ContextualMenuCommands;

        /// <summary>
        /// Adding straight to this collection skips the name and group checks in IProjectItem.Add
        /// and does not set the parent. The ItemAdded hook still subscribes to the child's relayed
        /// property changes.
        /// </summary>
        public Collection<IProjectItem> ProjectItems => m_ProjectItems;

        /// <summary>
        /// Removes the child item that is owned by this project item.
        /// </summary>
        public void RemoveChildItem(IProjectItem projectItem)
        {
            // Every child is first asked to remove the item from its own subtree. The call below
            // then removes it here as well, so the item disappears wherever it sits below this
            // node.
            for (int i = 0; i < m_ProjectItems.Count; i++)
            {
                m_ProjectItems[i].RemoveChildItem(projectItem);
            }

            // RemoveItem returns quietly when the item is not a direct child, so the call is
            // harmless for items found deeper in the tree.
            RemoveItem(projectItem);
        }

        public virtual string TreePath
        {
            get
            {
                // A root node's path is just its name, with no dot in front.
                if (Parent == null)
                {
                    return Name;
                }

                // Each pass moves up one ancestor and puts its name in front. For an item
                // "Screen1" under "Screens" under "App", the first pass gives "Screens.Screen1"
                // and the second gives "App.Screens.Screen1".
                var projectTreeItem = Parent;
                var returnTreePath = string.Empty;
                do
                {
                    if (string.IsNullOrEmpty(returnTreePath))
                    {
                        // Every ancestor is cast to IProjectItem to read its name, so every
                        // ancestor must implement that interface as well as IProjectTreeItem.
                        returnTreePath = string.Format("{0}.{1}", ((IProjectItem)projectTreeItem).Name, Name);
                    }
                    else
                    {
                        returnTreePath = returnTreePath.Insert(0, string.Format("{0}.", ((IProjectItem)projectTreeItem).Name));
                    }
                    projectTreeItem = projectTreeItem.Parent;
                }
                while (projectTreeItem != null);
                return returnTreePath;
            }
        }

        public virtual string Name
        {
            get { return m_Name; }
            set
            {
                // Assigning the same value returns at once, so nothing becomes dirty and no event
                // is raised.
                if (m_Name == value)
                {
                    return;
                }

                m_Name = value;

                // ItemChanged and dirtying come before PropertyChanged. Renaming here does not
                // raise ItemRenaming or ItemRenamed; only the methods with those names do.
                FireItemChanged();
                FirePropertyChanged(() => Name);
            }
        }

        protected virtual bool AllowMultiple
        {
            get
            {
                // The designer is looked up by the runtime type of ContainedObject. GetType is
                // called on it, so any subclass that is asked for AllowMultiple must return a
                // non-null ContainedObject, which the base class does not.
                var designer = ServiceContainerCF.GetService<ITypeListService>().GetDesignerInfo(ContainedObject.GetType());
                return designer != null && designer.Metadata.AllowMultiple;
            }
        }

        protected virtual string Group
        {
            get { return m_Group; }
            set
            {
                // There is no equality check here, so every assignment raises ItemChanged, dirties
                // the item and raises PropertyChanged, even when the value is unchanged.
                // IProjectItem.Add reads the group to route an item into a group node.
                m_Group = value;

                FireItemChanged();
                FirePropertyChanged(() => Group);
            }
        }

        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual IProjectTreeItem Parent
        {
            get { return m_Parent; }
            set
            {
                // Only the link and PropertyChanged are affected. Changing the parent neither
                // dirties the item nor touches either parent's collection.
                if (m_Parent == value)
                    return;

                m_Parent = value;
                FirePropertyChanged(() => Parent);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IBrandServiceIde BrandService
        {
            get
            {
                // The service is resolved on first use and then cached. Assigning null through the
                // setter makes the next read resolve it again.
                if (m_BrandService == null)
                {
                    m_BrandService = GetService<IBrandServiceIde>();
                }

                return m_BrandService;
            }
            set
            {
                m_BrandService = value;
            }
        }

        public virtual object ContainedObject => null;

        public virtual string Filename
        {
            get
            {
                // Path.ChangeExtension replaces any extension already in the name. With the
                // extension ".ext", the name "Screen1" becomes "Screen1.ext" and the name "a.b"
                // becomes "a.ext".
                var fileName = Path.ChangeExtension(Name, this.FileExtension);
                return fileName;
            }

            set
            {
                // Ignore setting it.  The Filename property is basically readonly.
            }
        }

        /// <summary>
        /// Gets the file path which is the full path to this item.
        /// </summary>
        protected string FilePath
        {
            get
            {
                string folderPath = FolderPath;
                // When no folder is known, for example because no project is open, the bare file
                // name is returned as a relative path.
                if (string.IsNullOrEmpty(folderPath))
                {
                    return Filename;
                }

                return Path.Combine(folderPath, Filename);
            }
        }

        protected virtual string FolderPath
        {
            get
            {
                // This is null whenever the project manager has no current project, and FilePath
                // then falls back to the bare file name.
                return ProjectManager.Project == null ? null : ProjectManager.Project.FolderPath;
            }

            set
            {
                // Ignore setting it.  The FolderPath property is basically readonly.
            }
        }

        /// <summary>
        /// Every call goes through BrandService, so the extension follows whatever brand service is
        /// set or resolved at that moment.
        /// </summary>
        public virtual string FileExtension => BrandService.FileExtension;

        /// <summary>
        /// DeleteChildItem reads this on the child being deleted to decide whether an emptied
        /// parent group is deleted too.
        /// </summary>
        protected virtual bool ShouldRemoveParentGroup => true;

        protected virtual bool IsDirty
        {
            // Each child's IsDirty applies the same rule, so the result covers the whole subtree.
            // Any stops at the first dirty child.
            get { return m_IsDirty || isAnyILiveProjectItemDirty(); }
        }

        protected virtual bool IsPublishNeeded
        {
            // Being dirty also counts as needing a publish, whether the dirt is in this item or in
            // a descendant.
            get { return m_IsPublishNeeded || isAnyILiveProjectItemPublishNeeded() || IsDirty; }
        }

        // Use this property if you don't want your object to be listed in the project tree
        public virtual bool IsAlwaysHidden
        {
            get { return m_IsAlwaysHidden; }
            set
            {
                if (m_IsAlwaysHidden == value)
                    return;

                m_IsAlwaysHidden = value;
                FirePropertyChanged(() => IsAlwaysHidden);
                // Hiding raises ItemRemoved with this item as the removed object, so tree
                // listeners drop it, but it stays in its parent's collection. Showing it again
                // raises no ItemCreated.
                if (m_IsAlwaysHidden)
                {
                    FireItemRemoved(new ObjectEventArgs(this));
                }
            }
        }

        protected DateTime LastModified
        {
            get { return m_LastModified; }
            private set { m_LastModified = value; }
        }

        /// <summary>
        /// This is read-only from outside. Only dispose() changes it, around the Dispose(true)
        /// call.
        /// </summary>
        public bool IsDisposing
        {
            get { return m_IsDisposing; }
            private set { m_IsDisposing = value; }
        }

        public bool IsDisposed
        {
            get { return m_IsDisposed; }
            private set { m_IsDisposed = value; }
        }

        /// <summary>
        /// IProjectTreeItem.IsVisible forwards here, so subclasses can add visibility rules beyond
        /// IsAlwaysHidden.
        /// </summary>
        protected virtual bool IsVisible()
        {
            return !IsAlwaysHidden;
        }

        /// <summary>
        /// Load(string) skips any child that returns true here, leaving that child unloaded.
        /// </summary>
        protected virtual bool SupportsUnloading => false;

        /// <summary>
        /// DefaultValue("") marks the empty string as the default for designer serialization.
        /// SetDependentItem(null) can still store null.
        /// </summary>
        [DefaultValue("")]
        protected virtual string DependentUpon
        {
            get
            {
                return m_DependentUpon;
            }

            // Changing the dependency counts as an edit. It raises ItemChanged, dirties the item,
            // and raises PropertyChanged.
            set
            {
                if (m_DependentUpon == value)
                {
                    return;
                }

                m_DependentUpon = value;

                FireItemChanged();
                FirePropertyChanged(() => DependentUpon);
            }
        }
        #region Governing Properties

        /// <summary>
        /// Gets the reference to the Project Manager instance which this manager is in.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public IProjectManager ProjectManager => m_ProjectManager.Value;

        #endregion

        #region Project Item Status Evaluation

        /// <summary>
        /// Returns whether any child project item is dirty.
        /// </summary>
        private bool isAnyILiveProjectItemDirty()
        {
            // This checks only the direct children, but each child's IsDirty recurses into its own
            // subtree.
            return m_ProjectItems.Any(item => item.IsDirty);
        }

        /// <summary>
        /// Returns whether any child project item needs to be published.
        /// </summary>
        private bool isAnyILiveProjectItemPublishNeeded()
        {
            return m_ProjectItems.Any(item => item.IsPublishNeeded);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The base item adds no commands, so ContextualMenuCommands stays empty unless a subclass
        /// fills it.
        /// </summary>
        public override void LoadContextualMenu()
        {
        }

        protected virtual void OnShow()
        {
        }

        protected virtual void OnClose()
        {
        }

        /// <summary>
        /// This clears the dirty flag down the whole subtree but leaves m_IsPublishNeeded set, so
        /// IsPublishNeeded can stay true after a save.
        /// </summary>
        protected virtual void ResetDirty()
        {
            m_IsDirty = false;
            foreach (var projectItem in m_ProjectItems)
            {
                projectItem.ResetDirty();
            }
        }

        protected virtual void ResetIsPublishNeeded()
        {
            m_IsPublishNeeded = false;
            // The calls run over a snapshot list, so any change to m_ProjectItems made by a
            // child's reset cannot disturb this loop.
            var childProjectItems = m_ProjectItems.ToList();
            childProjectItems.ForEach(item => item.ResetIsPublishNeeded());
        }

        /// <summary>
        /// While the project is loading, nothing changes: the flags, the timestamp and the Dirty
        /// event are all left alone.
        /// </summary>
        protected virtual void SetAndFireDirtyIfNotAlready()
        {
            // Nothing is dirtied while the project is loading.
            if (ProjectManager.ProjectActivity == ProjectActivities.Loading)
            {
                return;
            }

            // The publish flag and the timestamp are updated on every call outside loading, even
            // when the item is already dirty.
            m_IsPublishNeeded = true;
            // Update the modified date whenever we fire the date.
            LastModified = DateTime.Now;

            // The Dirty event fires only on the change from clean to dirty. Later edits update the
            // timestamp and raise nothing.
            if (!m_IsDirty)
            {
                m_IsDirty = true;

                FireDirty();
            }
        }

        private void FireDirty()
        {
            if (m_Dirty == null)
            {
                return;
            }

            m_Dirty(this, EventArgs.Empty);
        }

        #endregion 

        #region Protected Methods

        /// <summary>
        /// ItemChanged still fires during loading, since only the dirtying step is suppressed then.
        /// </summary>
        protected virtual void FireItemChanged()
        {
            if (m_ItemChanged != null)
            {
                m_ItemChanged(this, EventArgs.Empty);
            }

            // This runs after the ItemChanged handlers, so those handlers still see the old dirty
            // state on the first edit.
            SetAndFireDirtyIfNotAlready();
        }

        protected void FireItemCreated(AddingNewEventArgs newItem)
        {
            if (m_ItemCreated == null)
            {
                return;
            }

            m_ItemCreated(this, newItem);
        }

        protected void FireBeforeItemRemoved(ObjectEventArgs removedItem)
        {
            m_BeforeItemRemoved.Fire(this, removedItem);
        }

        protected void FireItemRemoved(ObjectEventArgs removedItem)
        {
            if (m_ItemRemoved == null)
            {
                return;
            }

            m_ItemRemoved(this, removedItem);
        }

        protected void FireItemRenaming()
        {
            if (m_ItemRenaming == null)
            {
                return;
            }

            m_ItemRenaming(this, EventArgs.Empty);
        }

        protected void FireItemRenamed()
        {
            if (m_ItemRenamed == null)
            {
                return;
            }

            m_ItemRenamed(this, EventArgs.Empty);
        }

        /// <summary>
        /// The sender is passed through unchanged, so a change relayed from a grandchild reaches
        /// this node's listeners with the sender that its child reported.
        /// </summary>
        private void ChildItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FireChildPropertyChanged(sender, e.PropertyName);
        }

        protected void FireChildPropertyChanged(object sender, string propertyName)
        {
            if (m_ChildPropertyChanged == null)
            {
                return;
            }

            m_ChildPropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
        }

        protected void SetParentProjectTreeItem(IProjectItem projectItem)
        {
            var treeItem = projectItem as IProjectTreeItem;
            // Items that do not implement IProjectTreeItem get no parent link. TreePath and the
            // group cascade in DeleteChildItem then cannot reach this node from them.
            if (treeItem == null)
            {
                return;
            }
            treeItem.Parent = this;
        }

        private IProjectItem GetGroupProjectItem(string groupName)
        {
            // The match is by name only, using case-sensitive Equals, and does not check that the
            // found item is a group. NameExists, by contrast, compares names without regard to
            // case.
            var groupNodeItem = m_ProjectItems.FirstOrDefaultFromMany(item => item.ProjectItems, item => item.Name.Equals(groupName));

            if (groupNodeItem != null)
            {
                return groupNodeItem;
            }

            // When no item of that name is found, a new group is created as a direct child of this
            // node.
            return addGroup(groupName);
        }

        /// <summary>
        /// Adds a group to this.ProjectItems
        /// </summary>
        /// <param name="groupName">Name of the group to create</param>
        private IProjectItem addGroup(string groupName)
        {
            // The group is built by the factory, so a factory set to null through
            // IProjectItem.Factory makes group creation throw.
            if (m_Factory == null)
            {
                throw new Exception(TextsIde.FactoryIsNullCannotCreateGroup);
            }

            // FireItemChanged dirties this node before the group is attached.
            var added = m_Factory.CreateGroup<GroupProjectItem>(groupName);
            FireItemChanged();

            SetParentProjectTreeItem(added);
            ProjectItems.Add(added);
            // Here ItemCreated is raised after the group is in the collection, whereas
            // IProjectItem.Add raises it before adding.
            FireItemCreated(new AddingNewEventArgs(added));
            return added;
        }

        protected string GetNextFreeName(string name)
        {
            //removes the number from the end of the name
            string trimmedName = trimNumberFromEndOfName(name);

            // Trailing digits are dropped first, and then suffixes 1 to 74 are tried in turn. For
            // "Screen12" the stem is "Screen", and the first of "Screen1", "Screen2" and so on
            // that is not used in this node's subtree is returned.
            int maxAttemptToGetNextFreeName = 75;
            for (int i = 1; i < maxAttemptToGetNextFreeName; i++)
            {
                string newName = trimmedName + i.ToString();

                if (!NameExists(this, newName))
                {
                    return newName;
                }
            }
            // An empty string means all 74 tried names are taken. Callers must check for it before
            // using the result.
            return string.Empty;
        }

        private string trimNumberFromEndOfName(string name)
        {
            // The scan goes from the last character down to index 1 and keeps everything up to and
            // including the rightmost non-digit. "Tag07" becomes "Tag".
            int indexOfRightMostDigit = name.Length - 1;
            for (int i = indexOfRightMostDigit; i > 0; i--)
            {
                if (!char.IsDigit(name, i))
                {
                    return name.Substring(0, i + 1);
                }
            }

            // Index 0 is never examined, so names made only of digits ("123"), names whose only
            // non-digit is the first character ("A5"), and empty names all come back unchanged.
            return name;
        }

        /// <summary>
        /// Use this method to check and see if a name already exists in the current project item
        /// (including inside any groups).
        /// 
        /// It will cascade through all of the project items in the tree.
        /// </summary>
        /// <param name="projectItem">The project item to check</param>
        /// <param name="name">The name to check</param>
        /// <returns>True if the name already exists, false otherwise</returns>
        protected bool NameExists(IProjectItem projectItem, string name)
        {
            // The comparisons use ToLower on both sides, so "Screen1" and "SCREEN1" count as the
            // same name. GetNextFreeName and IProjectItem.Add rely on this check.
            var nameExists = false;

            if (projectItem.Name.ToLower() == name.ToLower())
            {
                return true;
            }

            // Only the direct children of projectItem are compared here. Descendants are reached
            // only by recursing into children that are groups.
            foreach (var item in projectItem.ProjectItems)
            {
                if (name.ToLower() == item.Name.ToLower())
                {
                    return true;
                }
                // The group child is looked up again through this node's GetGroupProjectItem, not
                // through projectItem.
                if (projectItem.HasGroup(item.Name))
                {
                    var groupProjectItem = GetGroupProjectItem(item.Name);
                    if (groupProjectItem != null)
                    {
                        nameExists = NameExists(groupProjectItem, name);
                        if (nameExists)
                        {
                            return true;
                        }
                    }
                }
            }
            return nameExists;
        }

        /// <summary>
        /// These helpers are static wrappers over ServiceContainerCF, so they are available both in
        /// constructor initializers and in subclasses.
        /// </summary>
        protected static T GetService<T>() where T : class
        {
            return ServiceContainerCF.GetService<T>();
        }

        protected static T GetServiceSafe<T>() where T : class
        {
            return ServiceContainerCF.GetServiceSafe<T>();
        }

        protected static ILazy<T> GetServiceLazy<T>() where T : class
        {
            return ServiceContainerCF.GetServiceLazy<T>();
        }

        /// <summary>
        /// The requested size and update flag are ignored. The base item returns the same icon
        /// bitmap for any size.
        /// </summary>
        protected virtual Image CreateThumbnail(int height, bool updateIfNeeded)
        {
            return GetBitmap();
        }

        protected virtual Image CreateThumbnail(int width, int height)
        {
            return GetBitmap();
        }

        protected virtual FrameworkElementImageSource CreateThumbnailFX(int width, int height)
        {
            return null;
        }

        /// <summary>
        /// The icon comes from the type given by GetIconAttributeType, which the base class leaves
        /// null. Subclasses override it to supply their own icon type.
        /// </summary>
        protected virtual Bitmap GetBitmap()
        {
            return m_DesignerTypeImageExtractor.GetBitmap(GetIconAttributeType());
        }

        protected virtual System.Type GetIconAttributeType()
        {
            return null;
        }

        /// <summary>
        ///  Removes the specified child project item.
        /// </summary>
        protected virtual void RemoveItem(IProjectItem projectItem)
        {
            // Items that are not direct children are ignored. RemoveChildItem uses this to remove
            // an item from any level.
            if (!m_ProjectItems.Contains(projectItem))
            {
                return;
            }

            // Unlike DeleteChildItem, this only detaches the child. It does not close the child,
            // notify it, flag it for deletion, clear sibling dependencies, or reset its parent
            // link.
            m_ProjectItems.Remove(projectItem);

            FireItemChanged();

            // ProjectChanged is raised for the whole project between dirtying this node and
            // raising ItemRemoved.
            CommandFacade.Instance.FireProjectChanged();

            FireItemRemoved(new ObjectEventArgs(projectItem));
        }

        protected virtual void DeleteChildItem(IProjectItem projectItem)
        {
            // If the item is a direct child, it is deleted here. Otherwise the request is passed
            // down to every child.
            if (m_ProjectItems.Contains(projectItem))
            {
                // BeforeItemRemoved, ItemChanged and ItemRemoved all fire while the item is still
                // in the collection, so their handlers can still find it in m_ProjectItems.
                FireBeforeItemRemoved(new ObjectEventArgs(projectItem));

                FireItemChanged();
                FireItemRemoved(new ObjectEventArgs(projectItem));

                // The child is notified first. The manager then flags it, and siblings depending
                // on it are cleared before it leaves the collection.
                projectItem.NotifyToBeDeleted();

                m_ProjectManager.Value.FlagForDeletion(projectItem);

                // Remove dependent upon
                checkForDependentItems(projectItem);

                // After removal the child is closed, and Close recurses through its own children.
                m_ProjectItems.Remove(projectItem);
                projectItem.Close();

                // If a group holding one screen deletes that screen, the group is left empty and
                // the screen's ShouldRemoveParentGroup is true by default. The group's parent then
                // deletes the group, and this can repeat further up the tree.
                if (m_ProjectItems.Count == 0 && projectItem.ShouldRemoveParentGroup && m_Parent != null)
                {
                    m_Parent.DeleteChildItem(this);
                }

                return;
            }

            // The item is not a direct child, so pass the request on to the children
            for (int i = 0; i < m_ProjectItems.Count; i++)
            {
                // Each child runs the same logic, so the item is found at whatever depth it sits.
                m_ProjectItems[i].DeleteChildItem(projectItem);
            }

            // ProjectChanged is raised only on this forwarding path. The branch for a direct child
            // returns without raising it.
            CommandFacade.Instance.FireProjectChanged();
        }

        // Project Item Editor cannot be deleted.
        // Derived classes must override it to provide specific functionality
        protected virtual void Delete()
        {
            // do nothing
        }

        private void checkForDependentItems(IProjectItem item)
        {
            foreach (IProjectItem child in m_ProjectItems)
            {
                // The comparison with the deleted item's name is case-sensitive. Siblings with no
                // dependency are skipped.
                if (string.IsNullOrEmpty(child.DependentUpon)
                    || child.DependentUpon != item.Name)
                {
                    continue;
                }

                // Clearing goes through SetDependentItem, so the sibling's DependentUpon becomes
                // null and that sibling is marked dirty.
                child.SetDependentItem(null);
            }
        }

        protected virtual void SetDependentItem(IProjectItem item)
        {
            // A null item clears the dependency to null rather than to the empty string.
            if (item == null)
            {
                DependentUpon = null;
                return;
            }
            DependentUpon = item.Name;
        }

        protected virtual void NotifyToBeDeleted()
        {
            // do nothing
        }

        protected virtual string GetGeneratedFileExtension()
        {
            return ".cs";
        }

        /// <summary>
        /// A wait cursor is shown while OnShow runs. IProjectItem.Show forwards here.
        /// </summary>
        protected virtual void Show()
        {
            using (new WaitCursor())
            {
                OnShow();
            }
        }

        protected IProjectItem GetItemByName(string itemName)
        {
            // A null or empty name never matches. Otherwise only the direct children are searched,
            // with case-sensitive Equals.
            if (string.IsNullOrEmpty(itemName))
            {
                return null;
            }

            foreach (var currentItem in m_ProjectItems)
            {
                // The first match in collection order wins when several children share a name.
                if (itemName.Equals(currentItem.Name))
                {
                    return currentItem;
                }
            }

            return null;
        }

        /// <summary>
        /// The search checks the direct children first and then each child's subtree in order. A
        /// direct child therefore wins over a deeper item with the same name.
        /// </summary>
        protected IProjectItem GetChild(string childName)
        {
            var item = GetItemByName(childName);
            if (item != null)
            {
                return item;
            }

            // Each child's GetChild repeats the same check of direct children first, so the search
            // goes one level deeper per child.
            foreach (var projectItem in m_ProjectItems)
            {
                item = projectItem.GetChild(childName);

                if (item != null)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Loading stops at the first exception, and the children after the failing one stay
        /// unloaded.
        /// </summary>
        protected virtual void Load(string filePath)
        {
            // Get the items in the order specified by requires and as they were added to the tree. 
            // This is the order they must be loaded so that dependencies are loaded to provide
            // dependent items with the information they need.
            foreach (var item in ProjectItemSorter.GetItemsInRootComponentDependencyOrder(m_ProjectItems.ToArray()))
            {
                // Only designer items get the extension check, and a mismatch stops the load with
                // WrongFileExtensionException.
                if (item is DesignerProjectItem)
                {
                    // Check to make sure the items filename is the same as the project manager said it is when it actually gets here.
                    // This catches errors where the file and manager extensions are out of sync, which can cause empty spin boxes, among other errors.
                    if (isFileExtensionWrongVersionNumber(item))
                    {
                        throw new WrongFileExtensionException(item.Filename, item.FileExtension);
                    }
                }

                // Items that support unloading are skipped entirely, including the controller
                // check and the loaded notification.
                if (item.SupportsUnloading)
                    continue;
                // For a controller item this throws before Load when its driver is not loaded.
                checkController(item);
                item.Load();
                // The manager is told about each item right after it loads, in dependency order.
                m_ProjectManager.Value.FireProjectItemLoaded(item);
            }
        }

        /// <summary>
        /// Items that are not ControllerProjectItem pass without any check.
        /// </summary>
        private static void checkController(IProjectItem item)
        {
            var controller = item as ControllerProjectItem;
            if (controller != null)
            {
                if (!controller.IsDriverLoaded)
                {
                    throw new DriverNotLoadedException(string.Format(TextsIde.ControllerNotLoaded, item.Name));
                }
            }
        }

        /// <summary>
        /// Returns whether the extension of the item's file name differs from the item's file extension.
        /// </summary>
        bool isFileExtensionWrongVersionNumber(IProjectItem item)
        {
            // Dots are trimmed from both ends before comparing, and the comparison is
            // case-sensitive. With FileExtension ".ext", a file name "Screen1.ext" matches but
            // "Screen1.EXT" does not.
            string brandExtension = item.FileExtension.Trim(new[] { '.' });
            string itemExtension = Path.GetExtension(item.Filename).Trim(new[] { '.' });
            return brandExtension != itemExtension;
        }

        /// <summary>
        /// The wait cursor covers the whole recursive load of the children.
        /// </summary>
        protected virtual void Load()
        {
            using (new WaitCursor())
            {
                Load(FilePath);
            }
        }

        /// <summary>
        /// Children save first, and each of them resets its own dirty state.
        /// </summary>
        protected virtual void Save()
        {
            foreach (var proj in m_ProjectItems)
            {
                proj.Save();
            }
            // This clears the dirty flags once more down the whole subtree but leaves the
            // publish-needed flags set.
            ResetDirty();
        }

        /// <summary>
        /// Saving is skipped only when nothing in the subtree is dirty and the file already exists
        /// in the given directory.
        /// </summary>
        protected virtual bool SaveNeededAndPossible(string directoryPath, string fileName)
        {
            // Do not save if the project is not dirty and the file exists.
            return IsDirty || !File.Exists(Path.Combine(@directoryPath, fileName));
        }

        /// <summary>
        /// The children build one at a time, and each build is awaited before the next child
        /// starts.
        /// </summary>
        protected virtual async Task<(bool success, bool isPublishSuccessful)> BuildAsync()
        {
            foreach (IProjectItem item in m_ProjectItems)
            {
                // Exit without trying to publish or save any more if a previous publish failed.
                (bool success, bool isPublishSuccessful) = await item.BuildAsync();
                // The first failing child ends the loop, and its result pair is returned
                // unchanged.
                if (!success)
                {
                    return (success, isPublishSuccessful);
                }
            }

            // When every child succeeds, or there are no children, the result is (true, false).
            // The children's publish results are not combined here.
            return (true, false);
        }

        /// <summary>
        /// GetAllProjectItems yields only descendants, so this node itself is never in the result.
        /// </summary>
        protected virtual IDesignerProjectItem[] GetDesignerProjectItems(Type designerType)
        {
            List<IDesignerProjectItem> returnValue = new List<IDesignerProjectItem>();
            foreach (var projItem in GetAllProjectItems())
            {
                var currProjectItem = projItem as IDesignerProjectItem;
                // Passing typeof(object) matches every designer item, which is what
                // IProjectItem.GetDesignerProjectItems() does.
                if (currProjectItem != null && designerType.IsAssignableFrom(currProjectItem.DesignerType))
                {
                    returnValue.Add(currProjectItem);
                }
            }
            return returnValue.ToArray();
        }



        #endregion

        #region Service and Project Manager Interaction

        protected virtual Task OnProjectLoadedAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// The handler is async void, so the manager's event call returns at the first await, and
        /// an exception from the task does not reach the code that raised the event.
        /// </summary>
        private async void OnProjectLoaded(object sender, EventArgs e)
        {
            await OnProjectLoadedAsync();
        }

        protected virtual Task OnProjectCreatedAsync()
        {
            return Task.CompletedTask;
        }

        private async void OnProjectCreated(object sender, EventArgs e)
        {
            await OnProjectCreatedAsync();
        }

        protected virtual Task OnProjectOpenedAsync(ProjectOrigin projectOrigin)
        {
            return Task.CompletedTask;
        }

        private async void OnProjectOpened(object sender, ProjectOpenedEventArgs e)
        {
            await this.OnProjectOpenedAsync(e.ProjectOrigin);
        }

        /// <summary>
        /// The constructor calls this. Dispose removes the same three handlers through
        /// UnhookProjectManager.
        /// </summary>
        private void HookProjectManager()
        {
            this.ProjectManager.ProjectLoaded += this.OnProjectLoaded;
            this.ProjectManager.ProjectCreated += this.OnProjectCreated;
            this.ProjectManager.ProjectOpened += this.OnProjectOpened;
        }

        /// <summary>
        /// This resolves ProjectManager again, so the lazy manager must still be available at
        /// dispose time.
        /// </summary>
        private void UnhookProjectManager()
        {
            this.ProjectManager.ProjectLoaded -= this.OnProjectLoaded;
            this.ProjectManager.ProjectOpened -= this.OnProjectOpened;
            this.ProjectManager.ProjectCreated -= this.OnProjectCreated;
        }

        private void UnhookProjectItems()
        {
            m_ProjectItems.PropertyChanged -= ChildItem_PropertyChanged;
            m_ProjectItems.ItemAdded -= OnProjectItemAdded;
            m_ProjectItems.ItemRemoved -= OnProjectItemRemoved;
        }

        /// <summary>
        /// Only this node's own file is listed. Files of the children are not included.
        /// </summary>
        protected virtual IList<string> GetVersionedFiles()
        {
            var collection = new List<string>() { FilePath };
            return collection;
        }


        #endregion

        #region IDisposable Members

        /// <summary>
        /// The flags bracket the real work. IsDisposing is true only during Dispose(true), and
        /// IsDisposed is set afterwards.
        /// </summary>
        private void dispose()
        {
            IsDisposing = true;

            Dispose(true);
            GC.SuppressFinalize(this);

            IsDisposing = false;
            IsDisposed = true;
        }

        /// <summary>
        /// The order matters: the manager handlers are removed first, then the IDisposable children
        /// are disposed, and the collection handlers are removed last. The children stay in the
        /// collection.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnhookProjectManager();

                // Only children that implement IDisposable are disposed. Disposing a child of this
                // class recurses into its own children.
                foreach (var disposable in m_ProjectItems.OfType<IDisposable>())
                {
                    disposable.Dispose();
                }

                UnhookProjectItems();
            }
        }

        #endregion

        /// <summary>
        /// Sets this item and all child items (recursive) to dirty.
        /// </summary>
        protected virtual void SetAllDirty()
        {
            // Unlike SetAndFireDirtyIfNotAlready, this raises no Dirty event, does not touch
            // LastModified or the publish flag, and also works during loading.
            setDirty();

            foreach (var item in ProjectItems)
            {
                item.SetAllDirty();
            }
        }

        /// <summary>
        /// This sets the flag only. IProjectItem.SetDirty forwards here, so callers get no event
        /// either.
        /// </summary>
        private void setDirty()
        {
            m_IsDirty = true;
        }


        /// <summary>
        /// Children without IProjectTreeItem add no subscription. Their changes arrive only through
        /// the collection's own PropertyChanged.
        /// </summary>
        private void OnProjectItemAdded(object sender, ObjectEventArgs<IProjectItem> e)
        {
            var treeItem = e.Object as IProjectTreeItem;
            if (treeItem == null)
            {
                return;
            }

            treeItem.ChildPropertyChanged += ChildItem_PropertyChanged;
        }

        /// <summary>
        /// This mirrors OnProjectItemAdded so that a removed child no longer relays changes to this
        /// node.
        /// </summary>
        private void OnProjectItemRemoved(object sender, ObjectEventArgs<IProjectItem> e)
        {
            var treeItem = e.Object as IProjectTreeItem;
            if (treeItem == null)
            {
                return;
            }

            treeItem.ChildPropertyChanged -= ChildItem_PropertyChanged;
        }
        #region "Explicit implementation of ILiveProjectItem"
        /// <summary>
        /// Passing typeof(object) selects every designer item in the subtree.
        /// </summary>
        IDesignerProjectItem[] IProjectItem.GetDesignerProjectItems()
        {
            return this.GetDesignerProjectItems(typeof(object));
        }

        IDesignerProjectItem[] IProjectItem.GetDesignerProjectItems(Type designerType)
        {
            return this.GetDesignerProjectItems(designerType);
        }

        /// <summary>
        /// The add and remove accessors work directly on m_Dirty, which only FireDirty raises.
        /// </summary>
        event EventHandler IProjectItem.Dirty
        {
            add { m_Dirty += value; }
            remove { m_Dirty -= value; }
        }

        IEnumerable<IProjectItem> IProjectItem.GetProjectItems()
        {
            var result = GetAllProjectItems();
            return result;
        }

        /// <summary>
        /// The walk is pre-order and lazy. Each child is yielded before its descendants, and
        /// nothing is read until the caller enumerates.
        /// </summary>
        protected virtual IEnumerable<IProjectItem> GetAllProjectItems()
        {
            foreach (var projectItem in ProjectItems)
            {
                yield return projectItem;
                foreach (var childItem in projectItem.GetProjectItems())
                {
                    yield return childItem;
                }
            }
        }
        /// <summary>
        /// Replacing the factory changes how later groups are created by addGroup. Groups that
        /// already exist are not affected.
        /// </summary>
        IProjectItemFactory IProjectItem.Factory
        {
            get { return m_Factory; }
            set { m_Factory = value; }
        }

        void IProjectItem.Show()
        {
            Show();
        }

        /// <summary>
        /// This item's OnClose runs before its children close, so a parent closes ahead of its
        /// subtree.
        /// </summary>
        void IProjectItem.Close()
        {
            OnClose();
            foreach (var child in ProjectItems)
            {
                child.Close();
            }
        }

        /// <summary>
        /// Children hide their script panes first, before this item's own designer window is
        /// checked.
        /// </summary>
        void IProjectItem.HideScriptPanes()
        {
            foreach (var child in ProjectItems)
            {
                child.HideScriptPanes();
            }

            // Only designer items whose window has panes and currently shows the Scripts pane are
            // affected.
            IDesignerProjectItem item = this as IDesignerProjectItem;
            if (item != null && item.DesignerWindow != null && item.DesignerWindow.ContainsPanes)
            {
                IPane pane = item.DesignerWindow.CurrentPane;
                if (pane != null && pane.Name == SpecialPaneNames.Scripts)
                {
                    // The item named after the application has its window closed. Any other item
                    // switches back to its first pane.
                    if (item.BaseName == BrandConstants.ApplicationName)
                    {
                        item.DesignerWindow.Close();
                    }
                    else
                    {
                        item.DesignerWindow.ShowPane(item.DesignerWindow.Panes[0]);
                    }
                }
            }
        }
        object IProjectItem.ContainedObject
        {
            get { return ContainedObject; }
        }

        Image IProjectItem.CreateThumbnail(int height, int width)
        {
            return CreateThumbnail(height, width);
        }

        Image IProjectItem.CreateThumbnail(int width, bool updateIfNeeded)
        {
            return CreateThumbnail(width, updateIfNeeded);
        }

        FrameworkElementImageSource IProjectItem.CreateThumbnailFX(int width, int height)
        {
            return CreateThumbnailFX(width, height);
        }

        bool IProjectItem.NameExists(IProjectItem projectItem, string name)
        {
            return NameExists(projectItem, name);
        }

        /// <summary>
        /// IProjectItem.Add is the checked way to add an item, unlike adding to ProjectItems
        /// directly.
        /// </summary>
        void IProjectItem.Add(IProjectItem projectItem)
        {
            // A name is required because the name checks, the group routing and the lookups all
            // compare names.
            if (string.IsNullOrEmpty(projectItem.Name))
            {
                throw new ArgumentException(TextsIde.ProjectItemNameCannotBeNullOrEmpty);
            }

            // The name is checked against this node's whole subtree, without regard to case, even
            // when the item will end up inside a group.
            if (this.NameExists(this, projectItem.Name))
            {
                throw new Core.Component.Engine.Design.NameAlreadyExistsException(Peldevio.ApplicationFramework.Resources.Texts.TextsIde.ProjectItemWithThatNameAlreadyExists, projectItem.Name);
            }

            // An item whose group names a different node is routed into that group. For example,
            // with Group "Screens", the group is found or created, and its own Add sees a matching
            // group name and adds the item directly there.
            if (!string.IsNullOrEmpty(projectItem.Group) && !projectItem.Group.Equals(this.m_Name))
            {
                IProjectItem item;

                // Screens prefer an existing direct child of that name that is a screen group.
                // Otherwise GetGroupProjectItem finds or creates a group.
                if (projectItem is ScreenDesignerProjectItem)
                {
                    item = GetItemByName(projectItem.Group) as IScreenGroupProjectItem;
                    if (item == null)
                    {
                        item = GetGroupProjectItem(projectItem.Group);
                    }
                }
                else
                {
                    item = GetGroupProjectItem(projectItem.Group);
                }
                // The group runs the same checks again against its own subtree before adding the
                // item.
                item.Add(projectItem);
                return;
            }

            // The same instance cannot be added twice as a direct child.
            if (ProjectItems.Contains(projectItem))
            {
                throw new ArgumentException(TextsIde.ProjectItemAlreadyExists);
            }

            // The parent link and dirtying come first, ItemCreated fires while the item is not yet
            // in the collection, and the add itself comes last.
            this.SetParentProjectTreeItem(projectItem);
            this.FireItemChanged();
            this.FireItemCreated(new AddingNewEventArgs(projectItem));
            ProjectItems.Add(projectItem);
        }

        /// <summary>
        /// This is true only for a direct child with that exact name that is a GroupProjectItem.
        /// </summary>
        bool IProjectItem.HasGroup(string groupName)
        {
            if (GetItemByName(groupName) as GroupProjectItem == null)
                return false;
            else
                return true;
        }

        string IProjectItem.GetNextFreeName(string name)
        {
            return GetNextFreeName(name);
        }

        void IProjectItem.DeleteChildItem(IProjectItem projectItem)
        {
            DeleteChildItem(projectItem);
        }

        void IProjectItem.Delete()
        {
            Delete();
        }

        /// <summary>
        /// Each read returns a new array, so later changes to the collection do not affect an array
        /// already returned.
        /// </summary>
        IProjectItem[] IProjectItem.ProjectItems
        {
            get { return ProjectItems.ToArray(); }
        }

        /// <summary>
        /// The search covers the whole subtree, as described for GetChild.
        /// </summary>
        bool IProjectItem.HasChild(string childName)
        {
            if (GetChild(childName) != null)
                return true;
            else
                return false;
        }

        IProjectItem IProjectItem.GetChild(string childName)
        {
            return GetChild(childName);
        }

        void IProjectItem.Load(string filePath)
        {
            Load(filePath);
        }

        void IProjectItem.Load()
        {
            Load();
        }

        void IProjectItem.Save()
        {
            Save();
        }

        Task<(bool success, bool isPublishSuccessful)> IProjectItem.BuildAsync()
        {
            return BuildAsync();
        }

        void IProjectItem.FireItemChanged()
        {
            FireItemChanged();
        }

        void IProjectItem.ResetDirty()
        {
            ResetDirty();
        }

        /// <summary>
        /// This sets the own flag only: no event, no timestamp update and no effect on the
        /// children.
        /// </summary>
        void IProjectItem.SetDirty()
        {
            this.setDirty();
        }

        void IProjectItem.SetAllDirty()
        {
            SetAllDirty();
        }

        void IProjectItem.ResetIsPublishNeeded()
        {
            ResetIsPublishNeeded();
        }

        /// <summary>
        /// Only direct children are counted.
        /// </summary>
        int IProjectItem.Count
        {
            get { return ProjectItems.Count; }
        }

        string IProjectItem.Name
        {
            get
            {
                return Name;
            }
            set
            {
                Name = value;
            }
        }

        string IProjectItem.Group
        {
            get
            {
                return Group;
            }
            set
            {
                Group = value;
            }
        }


        /// <summary>
        /// This is true when there are no direct children. The deeper tree is not examined.
        /// </summary>
        bool IProjectItem.IsEmpty
        {
            get { return (ProjectItems.Count == 0); }
        }

        bool IProjectItem.IsDirty
        {
            get { return IsDirty; }
        }

        bool IProjectItem.IsPublishNeeded
        {
            get { return IsPublishNeeded; }
        }

        DateTime IProjectItem.LastModified
        {
            get { return LastModified; }
        }

        /// <summary>
        /// Only a designer item with a designer document reports dependencies. Every other item
        /// gets an empty array.
        /// </summary>
        string[] IProjectItem.FileDependencies
        {
            get
            {
                // Only a DesignerProjectItem has a designer document; other items have none.
                var designerDoc = (this as DesignerProjectItem)?.DesignerDocument;

                if (designerDoc != null)
                {
                    return designerDoc.FileDependencies;
                }

                return new string[0];
            }
        }

        /// <summary>
        /// The setter forwards to Filename, whose setter ignores the value, so assignments through
        /// the interface have no effect.
        /// </summary>
        string IProjectItem.Filename
        {
            get { return Filename; }
            set { this.Filename = value; }
        }

        string IProjectItem.FileExtension
        {
            get { return FileExtension; }
        }

        /// <summary>
        /// The interface exposes only the getter. Changes go through SetDependentItem.
        /// </summary>
        string IProjectItem.DependentUpon
        {
            get { return DependentUpon; }
        }

        bool IProjectItem.ShouldRemoveParentGroup
        {
            get { return ShouldRemoveParentGroup; }
        }

        bool IProjectItem.SupportsUnloading
        {
            get { return SupportsUnloading; }
        }

        void IProjectItem.SetDependentItem(IProjectItem item)
        {
            this.SetDependentItem(item);
        }

        void IProjectItem.NotifyToBeDeleted()
        {
            this.NotifyToBeDeleted();
        }

        IEnumerable<IMenuCommand> IProjectItem.ContextualCommands { get { return ContextualMenuCommands; } }

        string IProjectItem.GetGeneratedFileExtension()
        {
            return GetGeneratedFileExtension();
        }

        #endregion

        #region "Explicit implementation of IProjectTreeItem"

        void IProjectTreeItem.RemoveItem(IProjectItem projectItem)
        {
            this.RemoveItem(projectItem);
        }
        /// <summary>
        /// Children that do not implement IProjectTreeItem are left out, so this can hold fewer
        /// entries than Count.
        /// </summary>
        IProjectTreeItem[] IProjectTreeItem.Children
        {
            get
            {
                List<IProjectTreeItem> result = new List<IProjectTreeItem>();
                foreach (var child in ProjectItems)
                {
                    var temp = child as IProjectTreeItem;
                    if (temp != null)
                        result.Add(temp);
                }
                return result.ToArray();
            }
        }

        /// <summary>
        /// The tooltip is the bare name, not the TreePath.
        /// </summary>
        string IProjectTreeItem.TooltipText
        {
            get
            {
                return Name;
            }
        }

        bool IProjectTreeItem.IsFolder
        {
            get
            {
                return IsFolder();
            }
        }

        /// <summary>
        /// Subclasses override this so that the tree shows them as folders.
        /// </summary>
        protected virtual bool IsFolder()
        {
            return false;
        }

        /// <summary>
        /// m_ChildPropertyChanged receives both this node's direct child changes and those relayed
        /// from deeper in the tree.
        /// </summary>
        event PropertyChangedEventHandler IProjectTreeItem.ChildPropertyChanged
        {
            add { m_ChildPropertyChanged += value; }
            remove { m_ChildPropertyChanged -= value; }
        }

        event EventHandler IProjectTreeItem.ItemChanged
        {
            add { m_ItemChanged += value; }
            remove { m_ItemChanged -= value; }
        }

        event AddingNewEventHandler IProjectTreeItem.ItemCreated
        {
            add { m_ItemCreated += value; }
            remove { m_ItemCreated -= value; }
        }

        event EventHandler IProjectTreeItem.ItemRenaming
        {
            add { m_ItemRenaming += value; }
            remove { m_ItemRenaming -= value; }
        }

        event EventHandler<ObjectEventArgs> IProjectTreeItem.ItemRemoved
        {
            add { m_ItemRemoved += value; }
            remove { m_ItemRemoved -= value; }
        }

        event EventHandler<ObjectEventArgs> IProjectTreeItem.BeforeItemRemoved
        {
            add { m_BeforeItemRemoved += value; }
            remove { m_BeforeItemRemoved -= value; }
        }

        event EventHandler IProjectTreeItem.ItemRenamed
        {
            add { m_ItemRenamed += value; }
            remove { m_ItemRenamed -= value; }
        }

        /// <summary>
        /// Assignments through the interface go through the virtual Parent setter and raise
        /// PropertyChanged.
        /// </summary>
        IProjectTreeItem IProjectTreeItem.Parent
        {
            get { return Parent; }
            set { Parent = value; }
        }

        string IProjectTreeItem.TreePath
        {
            get { return TreePath; }
        }

        bool IProjectTreeItem.IsAlwaysHidden
        {
            get { return IsAlwaysHidden; }
            set { IsAlwaysHidden = value; }
        }

        bool IProjectTreeItem.IsVisible()
        {
            return IsVisible();
        }

        bool IProjectTreeItem.AllowMultiple
        {
            get { return AllowMultiple; }
        }

        /// <summary>
        /// This is the only public way to dispose the item, and it runs dispose().
        /// </summary>
        void IDisposable.Dispose()
        {
            this.dispose();
        }
        #endregion

        /// <summary>
        /// Returns the files that are associated with this source control item.
        /// </summary>
        IList<string> IProjectFileVersionProvider.GetVersionedFiles()
        {
            // The interface returns just this node's FilePath, as GetVersionedFiles builds it.
            return GetVersionedFiles();
        }

        /// <summary>The project file's element of a group's project items, as the converters read it.</summary>
        public const string ProjectItemsElementName = "ProjectItems";

        /// <summary>The attribute of a designer item's file, as the project merge's extractor reads it.</summary>
        public const string DesignerFileElementName = "FileName";

        /// <summary>An item of the project tree is a file; the project itself overrides this.</summary>
        protected virtual global::Transfer.Project.ProjectItemType ItemType => global::Transfer.Project.ProjectItemType.File;

        global::Transfer.Project.ProjectItemType IProjectItem.ItemType => ItemType;
    }
}
