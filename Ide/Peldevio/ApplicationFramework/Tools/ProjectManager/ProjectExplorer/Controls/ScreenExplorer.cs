namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using Peldevio.ApplicationFramework.Controls;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.Events;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using Peldevio.ApplicationFramework.Tools.Controls;
    using Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.Data;
    using LogManager = log4net.LogManager;
    using ILog = log4net.ILog;

    /// <summary>
    /// Control for the Screen View button in the Project Explorer.
    /// </summary>
    [TemplatePart(Name = PART_ListBox, Type = typeof(ZoomableListBox))]
    [TemplatePart(Name = PART_ScreenGroupSelector, Type = typeof(ScreenGroupSelector))]
    [TemplatePart(Name = PART_FilterControl, Type = typeof(FilterControl))]
    public class ScreenExplorer : Control, IDisposable
    {
        /// <summary>
        /// Logging object for this class
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof (ScreenExplorer));

        /// <summary>
        /// Defines the dependency property of the drag style.
        /// </summary>
        public static readonly DependencyProperty DragAdornerTemplateProperty;

        /// <summary>
        /// Defines the name for the listbox part.
        /// </summary>
        private const string PART_ListBox = "PART_ZoomableListBox";

        /// <summary>
        /// Defines the name for the screen group selector part.
        /// </summary>
        private const string PART_ScreenGroupSelector = "PART_ScreenGroupSelector";

        /// <summary>
        /// Defines the name for the filter control part.
        /// </summary>
        private const string PART_FilterControl = "PART_FilterControl";

        /// <summary>
        /// Defines the data format of a dragged screen item.
        /// </summary>
        private const string cAllScreensText = "projectItemData";

        /// <summary>
        /// Defines the name of the group that holds ungrouped screens.
        /// </summary>
        private const string UngroupedGroupName = "Ungrouped";

        /// <summary>
        /// Defines the name for the all screens header.
        /// </summary>
        private readonly string allScreens;

        /// <summary>
        /// Defines the name for the ungrouped screens header.
        /// </summary>
        private readonly string ungroupedScreens;

        private bool disposed;

        private ScreenAdorner screenAdorner;

        /// <summary>
        /// Defines the dependency property of the listbox sorce property.
        /// </summary>
        public static readonly DependencyProperty ListBoxItemsSourceProperty;

        /// <summary>
        /// Defines the listbox.
        /// </summary>
        private ZoomableListBox listBox;

        /// <summary>
        /// Defines the filter control.
        /// </summary>
        private FilterControl filterControl;

        /// <summary>
        /// Defines the screen group selector.
        /// </summary>
        private ScreenGroupSelector screenGroupSelector;

        /// <summary>
        /// Indicates if a dragged element
        /// has been dragged into a valid area.
        /// </summary>
        private bool validAreaIntersect;

        private readonly IFileSettingsService fileSettingsService;
        private readonly ProjectExplorerSettings projectExplorerSettings;
        private readonly IProjectManager projectManager;
        
        /// <summary>
        /// Gets or sets the items for the listbox.
        /// </summary>
        public IEnumerable<IProjectViewItem> ListBoxItemsSource
        {
            get { return (IEnumerable<IProjectViewItem>)this.GetValue(ListBoxItemsSourceProperty); }
            set { this.SetValue(ListBoxItemsSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the drag adorner template within the screen explorer.
        /// </summary>
        public DataTemplate DragAdornerTemplate
        {
            get { return (DataTemplate)this.GetValue(DragAdornerTemplateProperty); }
            set { this.SetValue(DragAdornerTemplateProperty, value); }
        }
        
        /// <summary>
        /// Initializes static members of the <see cref="ScreenExplorer"/> control.
        /// </summary>
        static ScreenExplorer()
        {
            // The property is registered under the CLR property name, so XAML bindings and
            // setters use that name.
            ListBoxItemsSourceProperty = DependencyProperty.Register(
                "ListBoxItemsSource",
                typeof(IEnumerable<IProjectViewItem>),
                typeof(ScreenExplorer));

            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ScreenExplorer),
                new FrameworkPropertyMetadata(typeof(ScreenExplorer)));

            DragAdornerTemplateProperty = DependencyProperty.RegisterAttached(
                "DragAdornerTemplate",
                typeof(DataTemplate),
                typeof(ScreenExplorer),
                new UIPropertyMetadata(null));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenExplorer"/> class.
        /// </summary>
        public ScreenExplorer()
        {
            fileSettingsService = Core.Api.Service.ServiceContainerCF.GetService<IFileSettingsService>();
            projectManager = Core.Api.Service.ServiceContainerCF.GetService<IProjectManager>();

            // Both handlers are removed again in Dispose(bool). Because OnProjectClosed disposes
            // this control, a closed project leaves it detached from the project manager; the
            // explorer will not save settings for a later project.
            projectManager.ProjectClosing += OnSaveProjectExplorerSettings;
            projectManager.ProjectClosed += OnProjectClosed;

            allScreens = TextsIde.AllScreens;
            ungroupedScreens = TextsIde.UngroupedScreens;

            // Settings are loaded once here; the instance is reused, and only ZoomLevel is written
            // back before each save on project closing.
            projectExplorerSettings = Core.Api.Service.ServiceContainerCF.GetService<IFileSettingsService>().LoadUserSettings<ProjectExplorerSettings>();
        }

        private void OnSaveProjectExplorerSettings(object sender, EventArgs e)
        {
            SaveProjectExplorerSettings();
        }

        private void OnProjectClosed(object sender, EventArgs e)
        {
            Dispose();
        }

        private void SaveProjectExplorerSettings()
        {
            // Runs on ProjectClosing and assumes the template has been applied. If OnApplyTemplate
            // never found the list box part, listBox is null here, and this line throws outside
            // the try block. ItemWidth is truncated to int, so a width of 120.7 is stored as zoom
            // level 120.
            projectExplorerSettings.ZoomLevel = (int)listBox.ItemWidth;

            try
            {
                fileSettingsService.SaveUserSettings(projectExplorerSettings);
            }
            catch (Exception ex)
            {
                // A failed save is only logged so that closing the project can continue; the zoom
                // level of this session is then lost.
                log.Error("Unknown error while saving project explorer settings", ex);
            }
        }

        protected override void OnGiveFeedback(GiveFeedbackEventArgs e)
        {
            base.OnGiveFeedback(e);

            if (!ExplorerVisible())
            {
                return;
            }

            // The adorner follows the mouse only while the list box reports an active drag and an
            // adorner has been created in OnDragStarted.
            if (listBox.IsDragging && screenAdorner != null)
            {
                screenAdorner.UpdatePosition(MouseUtilities.GetMousePosition(listBox));
            }
        }

        /// <summary>
        /// Gets a value indicating whether the explorer visible.
        /// </summary>
        /// <returns>True if the explorer is visible</returns>
        private bool ExplorerVisible()
        {
            // This and OnGiveFeedback assume the list box part exists; they throw if the template
            // lacked it.
            return listBox.IsVisible == true;
        }

        /// <summary>
        /// Gets the temporary callback that will change the visibility of the listbox onto show all.
        /// </summary>
        private Predicate<object> ShowAllClearfilterCallback
        {
            get { return ShouldShow; }
        }

        /// <summary>
        /// Called when the control template has been changed.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            SetupPartTemplates();
        }

        /// <summary>
        /// Called when a screen group was selected.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Routed event arguments.</param>
        private void OnScreenGroupSelected(object sender, RoutedEventArgs e)
        {
            var group = ((ScreenGroupSelectedRoutedEventArgs)e).Group;
            ShowAllScreensInScreenGroup(CreateOtherGroupPredicate(group));
            // The group is set as active after the filter has run, because
            // ShowAllScreensInScreenGroup clears the active group through ClearFilter.
            SetActiveScreenGroup(group);
            e.Handled = true;
        }

        /// <summary>
        /// Sets the tagged group as the selected group for the filter.
        /// </summary>
        /// <param name="screenGroup">Tags to filter by.</param>
        private static void SetActiveScreenGroup(IScreenGroupProjectItem screenGroup)
        {
            Core.Api.Service.ServiceContainerCF.GetService<IScreenGroupServiceIde>().SelectedScreenGroup = screenGroup;
        }

        private void OnAllScreensSelected(object sender, RoutedEventArgs e)
        {
            ShowAllScreensInScreenGroup(ShowAllClearfilterCallback);
            e.Handled = true;
        }

        private void OnUngroupedToggled(object sender, RoutedEventArgs e)
        {
            ShowAllScreensInScreenGroup(ShowOnlyUngroupedScreensCallback);
            e.Handled = true;
        }

        /// <summary>
        /// Shows all screens or only screens of a certain screen group.
        /// </summary>
        /// <param name="clearFilterPredicate">The filter that decides which screens are shown.</param>
        private void ShowAllScreensInScreenGroup(Predicate<object> clearFilterPredicate)
        {
            // The order matters. The active group is cleared in the group service first, then the
            // text box is emptied, and only then the new predicate is set and run. This way the
            // predicate sees an empty FilterText.
            ClearFilter();
            filterControl.ClearTextBoxText();
            filterControl.CurrentFilter = clearFilterPredicate;
            filterControl.ExecuteFilter();
        }


        /// <summary>
        /// This predicate indicates if a given object should be shown.
        /// </summary>
        /// <param name="screenListBoxItem">Object to evaluate.</param>
        /// <returns>Returns true if the object should be shown, otherwise false.</returns>
        private bool ShowOnlyUngroupedScreensCallback(object screenListBoxItem)
        {
            if (screenListBoxItem is ProjectScreenViewButtonItem screenListItem)
            {
                if (!string.IsNullOrEmpty(screenListItem.Text))
                {
                    // An item counts as ungrouped when its group is the literal "Ungrouped",
                    // compared case-sensitively, or is null or empty. Items with an empty Text are
                    // never shown.
                    if (string.Equals(screenListItem.Group, UngroupedGroupName, StringComparison.Ordinal) || string.IsNullOrEmpty(screenListItem.Group))
                    {
                        // Unlike ShouldShow, this does not check FilterText for null before
                        // matching.
                        return screenListItem.Text.ContainsIgnoreCase(filterControl.FilterText);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Creates a predicate that will be evaluated when the user selected a screen group.
        /// </summary>
        /// <param name="groupToFilter">Tag to display.</param>
        /// <returns>Returns the predicate method.</returns>
        private Predicate<object> CreateOtherGroupPredicate(IScreenGroupProjectItem groupToFilter)
        {
            return analogValueListBoxItem =>
            {
                if (analogValueListBoxItem is ProjectScreenViewButtonItem analogValueItem)
                {
                    if (!String.IsNullOrEmpty(analogValueItem.Group) && !String.IsNullOrEmpty(analogValueItem.Text))
                    {
                        // Group names are compared ordinally, so case matters. A null group
                        // matches nothing, because the item group is known to be non-empty here.
                        if (analogValueItem.Group.Equals(
                            groupToFilter?.Name,
                            StringComparison.Ordinal))
                        {
                            return analogValueItem.Text.ContainsIgnoreCase(filterControl.FilterText);
                        }
                    }
                }

                return false;
            };
        }

        /// <summary>
        /// Clears the filtering.
        /// </summary>
        private static void ClearFilter()
        {
            SetActiveScreenGroup(null);
        }

        /// <summary>
        /// Reads the named control-parts from the XAML.
        /// </summary>
        private void SetupPartTemplates()
        {
            screenGroupSelector = this.GetTemplateChild(PART_ScreenGroupSelector) as ScreenGroupSelector;            
            listBox = this.GetTemplateChild(PART_ListBox) as ZoomableListBox;
            filterControl = this.GetTemplateChild(PART_FilterControl) as FilterControl;
            
            if (listBox != null)
            {
                // The items source is copied once, when the template is applied. A later change to
                // ListBoxItemsSource does not reach the list box unless the template is applied
                // again.
                listBox.ItemsSource = this.ListBoxItemsSource;
                listBox.DragStarted += OnDragStarted;
                listBox.DragEnded += OnDragEnded;
                ((ZoomableListBox)listBox).ItemWidth = projectExplorerSettings.ZoomLevel;
            }

            if (screenGroupSelector != null)
            {
                this.screenGroupSelector.AllScreensSelected += this.OnAllScreensSelected;
                this.screenGroupSelector.GroupSelected += this.OnScreenGroupSelected;
                this.screenGroupSelector.UncategorizedScreensSelected += this.OnUngroupedToggled;
                this.screenGroupSelector.AllowDrop = true;
                this.screenGroupSelector.DragOver += this.OnGroupButtonDragOver;
                this.screenGroupSelector.Drop +=this.OnGroupButtonDrop;
            }

            if (filterControl != null)
            {
                this.filterControl.TargetControl = this.listBox;
                // This is the default filter: text match only, with no group restriction. It
                // matches the state shown by "all screens".
                this.filterControl.CurrentFilter = ShouldShow;
            }
        }

        private void OnDragEnded(object sender, RoutedEventArgs e)
        {
            // After a successful drop, AnimateDrop owns the adorner, so it is only removed here
            // when the item was released outside a valid target.
            if (!validAreaIntersect)
            {
                screenAdorner?.RemoveAdorner();
            }

            screenAdorner = null;
        }

        private void OnDragStarted(object sender, DragStartedEventArgs e)
        {
            // This is reset for every drag. Only a successful drop on a group or on a header sets
            // it, and that decides whether OnDragEnded removes the adorner itself or leaves it to
            // the drop animation.
            validAreaIntersect = false;

            // An adorner left over from an earlier drag is reused here; OnDragEnded normally
            // clears it to null.
            if (screenAdorner == null)
            {
                screenAdorner = new ScreenAdorner(
                                    e.DraggedItem,
                                    listBox.ListBox,
                                    DragAdornerTemplate,
                                    AdornerLayer.GetAdornerLayer(this));
            }

            // DoDragDrop blocks until the drop finishes, so the drop handlers run before
            // DragEnded. The data is put under the cAllScreensText format, the one the group
            // selector handlers read as DragDropTypeNames.ScreenViewText.
            DragDrop.DoDragDrop(
                this.listBox, new DataObject(cAllScreensText, e.DraggedItem), DragDropEffects.Copy);
        }

        /// <summary>
        /// Returns the screen group bound to the given element.
        /// </summary>
        /// <param name="target">Source.</param>
        /// <returns>Returns the group of the element, otherwise null.</returns>
        private IScreenGroupProjectItem GetScreenGroupFromWebBrowser(object target)
        {
            // This resolves the drop target by the DataContext of the hit element. Elements not
            // bound to a screen group, such as the headers, give null.
            return (target as FrameworkElement)?.DataContext as IScreenGroupProjectItem;
        }

        /// <summary>
        /// Event is triggered when the user drags an item over the screen group selector.
        /// </summary>
        /// <param name="sender">Source.</param>
        /// <param name="e">EventArgs.</param>
        private void OnGroupButtonDragOver(object sender, DragEventArgs e)
        {
            var screenView = e.Data.GetData(DragDropTypeNames.ScreenViewText) as IProjectScreenViewButtonItem;
            var screenGroup = GetScreenGroupFromWebBrowser(e.OriginalSource);

            if (screenView != null)
            {
                if (screenGroup != null)
                {
                    // Dropping on the group the screen already belongs to is shown as not allowed;
                    // any other group allows a move. If no group is under the cursor, e.Effects is
                    // left unchanged.
                    e.Effects = !string.Equals(screenView.Group, screenGroup.Name) ? DragDropEffects.Move : DragDropEffects.None;
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Event is triggered when the user drops an item on the screen group selector.
        /// </summary>
        /// <param name="sender">Source.</param>
        /// <param name="e">EventArgs.</param>
        private void OnGroupButtonDrop(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(DragDropTypeNames.ScreenViewText))
            {
                return;
            }

            var screenView = e.Data.GetData(DragDropTypeNames.ScreenViewText) as IProjectScreenViewButtonItem;
            if (screenView == null)
            {
                return;
            }
            
            var screenGroup = GetScreenGroupFromWebBrowser(e.OriginalSource);
            // A drop on a group adds the screen to it. Otherwise the drop only counts if it landed
            // on one of the two header texts, and then the screen is removed from its group.
            if (screenGroup != null)
            {
                Core.Api.Service.ServiceContainerCF.GetService<IScreenGroupServiceIde>()
                    .AddScreenInGroup(screenGroup, (IScreenDesignerProjectItem)screenView.UnderlyingProjectTreeItem);
                // The adorner is expected to exist here, since it was created when the drag
                // started in this explorer.
                screenAdorner.AnimateDrop();

                validAreaIntersect = true;
                e.Handled = true;
                return;
            }

            // Drops anywhere else on the selector are ignored and left unhandled, so OnDragEnded
            // will remove the adorner.
            if (!FilterControl(e.OriginalSource))
            {
                return;
            }

            Core.Api.Service.ServiceContainerCF.GetService<IScreenGroupServiceIde>()
                .RemoveFromScreenGroup(screenView.UnderlyingProjectTreeItem);
            screenAdorner.AnimateDrop();
            validAreaIntersect = true;
            e.Handled = true;
        }

        /// <summary>
        /// Checks whether the source is the all screens or the ungrouped screens header.
        /// </summary>
        /// <param name="source">The clicked source</param>
        /// <returns>True if source is one of the headers</returns>
        private bool FilterControl(object source)
        {
            if (source is TextBlock textblock)
            {
                // Headers are recognised by their displayed text, so this depends on the header
                // TextBlocks showing exactly the localized TextsIde strings captured in the
                // constructor.
                if (textblock.Text.Equals(allScreens) || textblock.Text.Equals(ungroupedScreens))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Triggers the clean-up method.
        /// </summary>
        /// <param name="isDisposing">Check if currently disposing.</param>
        protected virtual void Dispose(bool isDisposing)
        {
            if (!isDisposing)
            {
                return;
            }

            // Each handler attached in SetupPartTemplates is detached here, except DragOver. The
            // screen group selector is disposed because this control owns it.
            if (listBox != null)
            {
                listBox.DragStarted -= OnDragStarted;
                listBox.DragEnded -= OnDragEnded;
            }

            if (this.screenGroupSelector != null)
            {
                this.screenGroupSelector.AllScreensSelected -= this.OnAllScreensSelected;
                this.screenGroupSelector.GroupSelected -= this.OnScreenGroupSelected;
                this.screenGroupSelector.UncategorizedScreensSelected -= this.OnUngroupedToggled;
                this.screenGroupSelector.Drop -= this.OnGroupButtonDrop;
                ((IDisposable)this.screenGroupSelector).Dispose();
            }

            if (projectManager != null)
            {
                projectManager.ProjectClosing -= OnSaveProjectExplorerSettings;
                projectManager.ProjectClosed -= OnProjectClosed;
            }
        }

        /// <summary>
        /// Cleans up the control.
        /// </summary>
        public void Dispose()
        {
            // The flag makes repeated calls do nothing. This matters because both ProjectClosed
            // and owners of the control may call Dispose.
            if (disposed)
            {
                return;
            }

            disposed = true;
            Dispose(true);
        }

        [System.Diagnostics.DebuggerStepThrough]
        void IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// Checks whether an element should be shown or not by filter text.
        /// </summary>
        /// <param name="item">List View Data Item.</param>
        /// <returns>True if the item should be shown.</returns>
        private bool ShouldShow(object item)
        {
            var currentItem = item as ProjectScreenViewButtonItem;
            if (currentItem != null)
            {
                FilterControl fc = this.filterControl;
                // If there is no filter control or no filter text, the item is hidden rather than
                // shown. An empty filter text shows every item with text, assuming
                // ContainsIgnoreCase matches an empty string.
                if (currentItem.Text != null && fc?.FilterText != null)
                {
                    return currentItem.Text.ContainsIgnoreCase(this.filterControl.FilterText);
                }
            }

            return false;
        }
    }
}
