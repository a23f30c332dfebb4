using System.Collections.ObjectModel;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Controls.TreeViews;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.OpcUa.ViewModels
{
    public class LoadingPlaceholderViewModel : NotifyPropertyChanged, ISimpleTreeViewItemsViewModel
    {
        #region Fields
        private bool isSelected;
        private bool isExpanded;
        private bool isChecked;
        private bool isEnabled;
        /// <summary>
        /// This is the tree item the placeholder sits under. It may be null, and KeepStructure
        /// allows for that.
        /// </summary>
        private readonly ISimpleTreeViewItemsViewModel parent;
        #endregion

        #region Constructors

        public LoadingPlaceholderViewModel(ISimpleTreeViewItemsViewModel parent)
        {
            this.parent = parent;
        }
        #endregion

        #region Properties

        public string Name => TextsIde.LoadingCategoryContent;

        public ReadOnlyCollection<ISimpleTreeViewItemsViewModel> Children
        {
            // Each read builds a new empty read-only list, so callers never share or change the
            // placeholder's children.
            get { return new ReadOnlyCollection<ISimpleTreeViewItemsViewModel>(new ISimpleTreeViewItemsViewModel[0]); }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            // The setter only stores the value and raises no PropertyChanged event. The other flag
            // setters below behave the same way.
            set { isSelected = value; }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set { isExpanded = value; }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        public ISimpleTreeViewItemsViewModel Parent => parent;

        /// <summary>
        /// This is true because the placeholder never has real children to create.
        /// </summary>
        public bool AreChildrenCreated => true;

        /// <summary>
        /// The value comes from the parent; a placeholder with no parent reports false.
        /// </summary>
        public bool KeepStructure => Parent?.KeepStructure ?? false;

        /// <summary>
        /// This explicit interface auto-property can be reached only through
        /// ISimpleTreeViewItemsViewModel.
        /// </summary>
        bool ISimpleTreeViewItemsViewModel.HasSelectedItems { get; set; }
        #endregion
    }
}
