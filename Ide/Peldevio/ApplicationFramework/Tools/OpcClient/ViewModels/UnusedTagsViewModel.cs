/*
 * Backs a dialog that lists unused tags and lets the user tick the ones to act on. Initialize
 * wraps each supplied data item in a TagViewModel and replaces the Tags collection, raising a
 * change notification so a bound list refreshes. The select-all and select-none commands set each
 * row's IsSelected, and SelectedUnusedTags reads back the ticked items. Initialize must run before
 * the commands or SelectedUnusedTags are used, since Tags is null until then.
 */
namespace Peldevio.ApplicationFramework.Tools.OpcClient.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;

    using Peldevio.ApplicationFramework.Common.Commands;
    using Peldevio.ApplicationFramework.Common.Data;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// One row of the list, pairing a data item with a selection flag; Name reads through to the
    /// item on each access, so it shows the item's current name.
    /// </summary>
    public class TagViewModel : NotifyPropertyChanged
    {
        private bool _isSelected;
        private readonly IDataItemBase _tag;

        public TagViewModel(IDataItemBase tag)
        {
            this._tag = tag;
        }

        public IDataItemBase Tag
        {
            get { return this._tag; }
        }

        public string Name
        {
            get { return this.Tag.Name; }
        }

        public bool IsSelected
        {
            get { return this._isSelected; }
            set
            {
                // Returning early on an unchanged value keeps select-all from raising
                // notifications for rows that are already ticked.
                if (this._isSelected == value)
                {
                    return;
                }

                this._isSelected = value;
                this.FirePropertyChanged(() => this.IsSelected);
            }
        }
    }

    public class UnusedTagsViewModel : NotifyPropertyChanged
    {
        private bool _isBuildingProject;

        /// <summary>
        /// Only stored and notified here; nothing in this class acts on it.
        /// </summary>
        private bool _doNotCheckForUnusedTags;

        private ObservableCollection<TagViewModel> _tags;
        private ICommand _selectAllTagsCommand;
        private ICommand _selectNoTagsCommand;

        #region Properties

        public ObservableCollection<TagViewModel> Tags
        {
            get { return this._tags; }
            private set { this.SetAndFirePropertyChanged(() => this.Tags, ref this._tags, value); }
        }

        public ICommand SelectAllTagsCommand
        {
            get { return this._selectAllTagsCommand; }
            private set { this._selectAllTagsCommand = value; }
        }

        public ICommand SelectNoTagsCommand
        {
            get { return this._selectNoTagsCommand; }
            private set { this._selectNoTagsCommand = value; }
        }

        public bool IsBuildingProject
        {
            get { return this._isBuildingProject; }
            set
            {
                if (this._isBuildingProject == value)
                {
                    return;
                }

                this._isBuildingProject = value;
                this.FirePropertyChanged(() => this.IsBuildingProject);
            }
        }

        public bool DoNotCheckForUnusedTags
        {
            get { return this._doNotCheckForUnusedTags; }
            set
            {
                if (this._doNotCheckForUnusedTags == value)
                {
                    return;
                }

                this._doNotCheckForUnusedTags = value;
                this.FirePropertyChanged(() => this.DoNotCheckForUnusedTags);
            }
        }

        #endregion

        #region Constructors

        public UnusedTagsViewModel()
        {
            this.SelectAllTagsCommand = new DelegateCommand(this.SelectAllTagsImplementation, null);
            this.SelectNoTagsCommand = new DelegateCommand(this.SelectNoTagsImplementation, null);
        }

        #endregion

        #region Methods

        public void Initialize(IEnumerable<IDataItemBase> unusedTags, bool isBuildingProject)
        {
            // The rows are built once here, so items added to the source afterwards do not appear,
            // and a second call replaces the collection and drops any earlier selection.
            this.Tags = new ObservableCollection<TagViewModel>(unusedTags.Select(a => new TagViewModel(a)));
            this.IsBuildingProject = isBuildingProject;
        }

        public IDataItemBase[] SelectedUnusedTags
        {
            // Builds a new array on each read, in the order of Tags; with nothing ticked it is
            // empty.
            get { return this.Tags.Where(a => a.IsSelected).Select(a => a.Tag).ToArray(); }
        }

        #endregion

        #region Private Implementation

        /// <summary>
        /// Setting each row's flag raises one notification for every row whose value changes.
        /// </summary>
        private void SelectAllTagsImplementation()
        {
            foreach (var tag in this.Tags)
            {
                tag.IsSelected = true;
            }
        }

        private void SelectNoTagsImplementation()
        {
            foreach (var tag in this.Tags)
            {
                tag.IsSelected = false;
            }
        }

        #endregion
    }
}
