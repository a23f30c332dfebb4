/*
 * Drives a WPF tree of structured tags. The view model loads the top-level tags from a facade into
 * item view models, and the children of each item are built only when first read. The whole list
 * is rebuilt when the facade raises TagsChanged or after a rename succeeds. Remove and rename
 * commands are enabled only for a selected top-level tag: rename gets the new name from a name
 * service, and remove asks the user to confirm first. A separate view model for structured type
 * members always reports an empty set of children.
 */
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Data;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.StructuredTag.Facades.StructuredTagsViewer;
using Peldevio.ApplicationFramework.Tools.StructuredTag.Facades.StructuredTagsViewer.Private;
using Peldevio.ApplicationFramework.Tools.StructuredTag.Facades.StructuredTypesViewer;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    /// <summary>
    /// Interaction logic for StructuredTagsControl.xaml
    /// </summary>
    public partial class StructuredTagsControl : UserControl
    {
        public StructuredTagsControl()
        {
            InitializeComponent();
        }
    }

    class StructuredTagsControlViewModel : NotifyPropertyChanged, IDisposable
    {
        private readonly IMessageBoxServiceIde messageBoxService;
        private readonly IStructuredTagsViewerFacade structuredTagsViewerFacade;
        private readonly ILazy<INameService> lazyNameService;
        private readonly ICommand removeCommand;
        private readonly ICommand renameCommand;
        private ObservableCollection<StructuredTagViewModel> structuredTags;
        private StructuredTagViewModel selectedStructuredTag;

        /// <summary>
        /// The name service is taken lazily, so it is resolved only when a rename is first
        /// requested.
        /// </summary>
        public StructuredTagsControlViewModel() : this(
            ServiceContainerCF.GetService<IMessageBoxServiceIde>(),
            new StructuredTagsViewerFacade(),
            ServiceContainerCF.GetServiceLazy<INameService>())
        {
        }

        public StructuredTagsControlViewModel(
            IMessageBoxServiceIde messageBoxService,
            IStructuredTagsViewerFacade structuredTagsViewerFacade,
            ILazy<INameService> lazyNameService)
        {
            Assert.IsNotNull(messageBoxService, "Argument cannot be null");
            Assert.IsNotNull(structuredTagsViewerFacade, "Argument cannot be null");

            this.lazyNameService = lazyNameService;
            this.messageBoxService = messageBoxService;
            this.structuredTagsViewerFacade = structuredTagsViewerFacade;
            removeCommand = new AutoDelegateCommand(DoRemoveTag, CanRemove);
            renameCommand = new AutoDelegateCommand(DoRenameTag, CanRename);

            // The subscription is made before the first load. It is undone only in Dispose, and
            // until then the facade's event holds a reference to this view model.
            structuredTagsViewerFacade.TagsChanged += OnTagsChanged;

            Initialize();
        }

        public ObservableCollection<StructuredTagViewModel> StructuredTags
        {
            get { return structuredTags; }
            // The setter replaces the whole collection rather than editing it, so the raised
            // PropertyChanged makes the tree rebind to the new list.
            private set { SetAndFirePropertyChanged(() => StructuredTags, ref structuredTags, value); }
        }

        public StructuredTagViewModel SelectedStructuredTag
        {
            get { return selectedStructuredTag; }
            set { SetAndFirePropertyChanged(() => SelectedStructuredTag, ref selectedStructuredTag, value); }
        }

        public ICommand RemoveCommand
        {
            get { return removeCommand; }
        }

        public ICommand RenameCommand
        {
            get { return renameCommand; }
        }

        private bool CanRemove()
        {
            return IsSelectedTagARoot();
        }

        private bool CanRename()
        {
            return IsSelectedTagARoot();
        }

        private bool IsSelectedTagARoot()
        {
            // A tag counts as a root only when it is itself one of the top-level entries.
            return SelectedStructuredTag != null && StructuredTags.Any(st => ReferenceEquals(st, SelectedStructuredTag));
        }

        private void DoRenameTag()
        {
            // The first read of Value resolves the name service.
            var newName = lazyNameService.Value.ShowRenameDialog(SelectedStructuredTag.Name);
            // An unchanged, null or empty result leaves the facade untouched, so cancelling the
            // dialog does nothing.
            if (SelectedStructuredTag.Name == newName || String.IsNullOrEmpty(newName))
            {
                return;
            }

            var renamed = structuredTagsViewerFacade.RenameTag(SelectedStructuredTag.Name, newName);

            if (renamed)
            {
                // The rebuild creates new instances, so the old selection is no longer in
                // StructuredTags, and the commands stay disabled until the user selects again.
                Initialize(); 
            }
            else
            {
                // The list has not been rebuilt here, so SelectedStructuredTag.Name is still the
                // old name shown in the message.
                messageBoxService.Show(TextsIde.UnableToRename.CurrentCultureFormat(SelectedStructuredTag.Name, newName), TextsIde.Rename);
            }
        }

        private void DoRemoveTag()
        {
            var result = messageBoxService.Show(TextsIde.StructuredTagsControlViewModel_Message, TextsIde.StructuredTagsControlViewModel_Title, PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Question, PeldevioDialogResult.Yes);
            if (result == PeldevioDialogResult.Yes)
            {
                // Unlike rename, no Initialize call follows, so the list changes only when
                // OnTagsChanged runs.
                structuredTagsViewerFacade.DeleteStructuredTag(SelectedStructuredTag.Name);
            }
        }

        private void Initialize()
        {
            // The Select is deferred, but the collection constructor enumerates it at once. Each
            // call makes fresh item view models, so children that were already loaded are built
            // lazily again.
            var structuredTagViewModels = structuredTagsViewerFacade.GetTags().Select(st => new StructuredTagViewModel(st));
            StructuredTags = new ObservableCollection<StructuredTagViewModel>(structuredTagViewModels);
        }

        private void OnTagsChanged(object sender, EventArgs e)
        {
            Initialize();
        }

        /// <summary>
        /// Implement IDisposable
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // No finalizer is declared, so only the disposing path does any work, and it just
            // detaches the event handler.
            if (disposing)
            {
                structuredTagsViewerFacade.TagsChanged -= OnTagsChanged;
            }
        }
    }

    class StructuredTagViewModel: NotifyPropertyChanged
    {
        private readonly ITagEntity tagEntity;
        /// <summary>
        /// The children are built once per item on first access and then cached. A deep hierarchy
        /// is therefore built only as far as the tree reads it.
        /// </summary>
        private readonly Lazy<ObservableCollection<StructuredTagViewModel>> children;

        public StructuredTagViewModel(ITagEntity tagEntity)
        {
            Assert.IsNotNull(tagEntity, "Structured tag cannot be null");

            this.tagEntity = tagEntity;
            children = new Lazy<ObservableCollection<StructuredTagViewModel>>(CreateChildrenStructuredTags);
        }

        public string Name
        {
            // The name is read from the entity on each access and raises no change notification.
            get { return tagEntity.Name; }
        }

        public ObservableCollection<StructuredTagViewModel> Children
        {
            get { return children.Value; }
        }

        private ObservableCollection<StructuredTagViewModel> CreateChildrenStructuredTags()
        {
            var childrenTagEntities = tagEntity.Children;
            // Each child entity gets its own lazily expanding view model, which repeats the same
            // deferral one level down.
            return new ObservableCollection<StructuredTagViewModel>(childrenTagEntities.Select(st => new StructuredTagViewModel(st)));
        }
    }

    class StructuredTypeMemberViewModel : StructuredTypeViewModelBase
    {
        private string typeName;
        private string xType;
        private string uniqueIdentifier;
        private string controllerName;

        public StructuredTypeMemberViewModel(ITypeMember typeMember)
        {
            Name = typeMember.Name;
            UniqueIdentifier = typeMember.UniqueIdentifier;
            iXType = typeMember.iXType;
            typeName = typeMember.Name;
            ControllerName = typeMember.ControllerName;
        }

        public override ObservableCollection<StructuredTypeViewModelBase> Children
        {
            // Each read returns a new empty collection, so a member is always a leaf and anything
            // added to the returned collection is lost.
            get { return new ObservableCollection<StructuredTypeViewModelBase>(Enumerable.Empty<StructuredTypeViewModelBase>()); }
        }

        public string TypeName
        {
            get { return typeName; }
            set { SetAndFirePropertyChanged( () => TypeName, ref typeName, value); }
        }

        public string iXType
        {
            get { return xType; }
            set { SetAndFirePropertyChanged(() => iXType, ref xType, value); }
        }

        public string UniqueIdentifier
        {
            get { return uniqueIdentifier; }
            set { SetAndFirePropertyChanged(() => UniqueIdentifier, ref uniqueIdentifier, value); }
        }

        public string ControllerName
        {
            get { return controllerName; }
            set { SetAndFirePropertyChanged(() => ControllerName, ref controllerName, value); }
        }
    }
}
