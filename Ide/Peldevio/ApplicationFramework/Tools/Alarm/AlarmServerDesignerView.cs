/*
 * Provides a two-tab editor for an alarm server. On the alarm items tab, a master grid bound to
 * AlarmServerBindings expands one group row into a detail grid of that group's items. On the alarm
 * groups tab, a grid is bound through DesignerBindingSource to AlarmGroups. InitializeView wires
 * the data only when the designer host's root component is an AlarmServer; model events (list
 * changes, new items, distribution flag) then drive grid rebuilds, column visibility and property
 * copying through the root designer. Grid layouts are loaded during initialization and saved once
 * on Dispose, under IDs built from Name, and isRepaintRequested tells OnPaint when to zoom back
 * into the current group.
 */
namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Core.Controls.Api.Attributes;
    using DevExpress.Utils;
    using DevExpress.XtraBars;
    using DevExpress.XtraEditors;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Grid;
    using Peldevio.ApplicationFramework.Controls.Designer;
    using Peldevio.ApplicationFramework.Controls.Grid;
    using Peldevio.ApplicationFramework.Controls.TextIdBrowser;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Resources.Texts;

    /// <summary>The designer for a AlarmServer object.</summary>
    [HelpID("functions.html#alarm-server-function")]
    public partial class AlarmServerDesignerView : CaptionDesignerViewBase
    {
        /// <summary>
        /// Used only once, in InitializeView, to set the button states of the items designer
        /// control.
        /// </summary>
        private readonly ILazy<IDesignerViewControlService> designerViewControlService;
        /// <summary>
        /// Resolved lazily, only when an expression editor validates, to enumerate the existing
        /// expression names.
        /// </summary>
        private readonly ILazy<IExpressionsService> expressionsService;

        /// <summary>
        /// Root component of the designer host; stays null for any other root type, and then
        /// InitializeView skips all data wiring.
        /// </summary>
        private AlarmServer alarmServer;

        /// <summary>
        /// Guards SaveLayout so the three grid layouts are written at most once, even if Dispose
        /// runs more than once.
        /// </summary>
        private bool isSaved;

        /// <summary>
        /// Data source of the items master grid, built from AlarmGroups;
        /// SetGroupsIndexOnAlarmItemsGrid rebinds it, and Dispose clears it and drops the
        /// reference.
        /// </summary>
        private AlarmServerBindings alarmServerBindings;
        /// <summary>
        /// Consumed by OnPaint, which resets it and zooms into the first group; it is set by the
        /// constructor and by list changes at index 0.
        /// </summary>
        private bool isRepaintRequested = false;

        /// <summary>
        /// Links the item text column and its dynamic text editor to the text-id browser; created
        /// in InitializeView, disposed in Dispose.
        /// </summary>
        private ITextIdProjectObserver alarmItemReferencesObserver;
        /// <summary>
        /// Same link for the group Text column, without a column editor.
        /// </summary>
        private ITextIdProjectObserver alarmGroupNameTextIdObserver;

        /// <summary>
        /// Entries of the split Add button's drop-down menu; their ItemClick handlers are detached
        /// in Dispose.
        /// </summary>
        private BarButtonItem barButtonItemAddAlarmItem;
        private BarButtonItem barButtonItemAddAlarmGroup;

        /// <summary>
        /// Parameterless path for the designer, resolving both services lazily from the service
        /// container; note that the arguments are passed in a different order than the fields are
        /// declared.
        /// </summary>
        public AlarmServerDesignerView() : this(ServiceContainerCF.GetServiceLazy<IExpressionsService>(), ServiceContainerCF.GetServiceLazy<IDesignerViewControlService>())
        {
        }

        public AlarmServerDesignerView(ILazy<IExpressionsService> expressionsService, ILazy<IDesignerViewControlService> designerViewControlService)
        {
            // Raised before the controls exist so that the first paint expands and zooms into the
            // first group.
            this.isRepaintRequested = true;
            this.InitializeComponent();

            this.expressionsService = expressionsService;
            this.designerViewControlService = designerViewControlService;
        }

        protected override void InitializeView()
        {
            base.InitializeView();

            // The `as` cast yields null for a non-AlarmServer root, which skips the whole block
            // but still loads the layouts below.
            this.alarmServer = this.DesignerHost.RootComponent as AlarmServer;

            if (this.alarmServer != null)
            {
                this.DesignerAlarmItems.InitializeDataGridView(this.DesignerBase);

                this.DesignerAlarmGroups.InitializeDataGridView(this.DesignerBase);
                // The groups grid and the AddingNew handler share this binding source, so rows
                // added in the groups grid come from OndesignerBindingSourceAddingNew.
                this.DesignerBindingSource.DataSource = this.alarmServer.AlarmGroups;

                this.DesignerBindingSource.AddingNew += this.OndesignerBindingSourceAddingNew;
                this.alarmServerBindings = new AlarmServerBindings(this.alarmServer.AlarmGroups);
                this.alarmItemsGridControl.DataSource = this.alarmServerBindings;
                // Fires for each detail view clone the grid creates per expanded master row,
                // letting those clones receive the settings of the template.
                this.alarmItemsGridControl.ViewRegistered += this.OnAlarmItemsDesignerGridControlViewRegistered;

                // Any add, delete or rename of a group rebuilds the items grid through
                // OnGridListChanged.
                this.alarmServer.AlarmGroups.ListChanged += this.OnGridListChanged;
                this.alarmGroupsGridControl.DataSource = this.DesignerBindingSource;

                this.alarmGroupsGridControl.AutoCommitAllRows = true;
                this.alarmServer.AddingNewAlarmItem += this.OnAddingNewAlarmItem;

                this.alarmItemsGridView.OptionsDetail.AllowExpandEmptyDetails = true;
                // Only one group can be open at a time, which matches the single zoomed detail
                // that MarkCurrentGroupAsSelected maintains.
                this.alarmItemsGridView.OptionsDetail.AllowOnlyOneMasterRowExpanded = true;

                // Makes every relation level use the shared detail template instead of a default
                // view.
                this.alarmItemsGridView.MasterRowGetLevelDefaultView += this.OnMasterRowGetLevelDefaultView;
                this.alarmItemsDetailGridView.AutoCommitAllRows = true;

                // Fills the comparer combo with one entry per ComparerTypes value.
                this.repositoryItemImageComboBoxComparerType.Items.AddEnum(typeof(ComparerTypes));
                // Lets OnEditorShowing block editing of the Value cell for edge comparers.
                this.alarmItemsGridControl.GridView.ShowingEditor += this.OnEditorShowing;

                this.alarmItemsGridControl.AutoCommitAllRows = true;
                this.designerViewControlService.Value.SetButtonStates(this.DesignerAlarmItems);

                this.DesignerAlarmItems.ImportButtonClick += this.OnClickImportButton;
                this.DesignerAlarmItems.ExportButtonClick += this.OnClickExportButton;

                this.DesignerAlarmItems.SettingButtonClick += this.SettingsSetupButtonClickHandler;
                this.alarmItemsGridView.AutoCommitAllRows = true;

                // The send columns are shown only while the server enables sending, and
                // AlarmServerDistributionEnableChanged keeps them in step afterwards.
                this.gridColumnItemSendToAlarmDistributorServer.Visible = this.alarmServer.EnableSendingToAlarmDistributorServer;
                this.gridColumnGroupSendToAlarmDistributorServer.Visible = this.alarmServer.EnableSendingToAlarmDistributorServer;

                this.alarmServer.DistributionEnableChanged += this.AlarmServerDistributionEnableChanged;
                this.ConnectPropertyChangeForActions(true);

                this.alarmItemTextIdBrowserContainerEdit.GridControl = this.alarmItemsGridControl;
                this.alarmGroupTextIdBrowserContainerEdit.GridControl = this.alarmGroupsGridControl;

                // Only the item observer receives the dynamic text editor; the group observer gets
                // null for both optional arguments.
                this.alarmItemReferencesObserver = new TextIdProjectObserver(this.alarmItemTextIdBrowserContainerEdit, this.gridColumnItemText, this.repositoryItemDynamicTextButtonEditText, null);
                this.alarmGroupNameTextIdObserver = new TextIdProjectObserver(this.alarmGroupTextIdBrowserContainerEdit, this.gridColumnGroupText, null, null);

                // Prevents the last alarm group from being deleted; see OnAlarmGroupsDeletingRow.
                this.alarmGroupsGridView.DeletingRow += this.OnAlarmGroupsDeletingRow;
                // Filtering on display text makes the filter match what the combo shows rather
                // than the stored value.
                this.gridColumnSource.FilterMode = ColumnFilterMode.DisplayText;

                this.gridColumnItemRemoteAckSource.FilterMode = ColumnFilterMode.DisplayText;
                this.gridColumnGroupRemoteAckSource.FilterMode = ColumnFilterMode.DisplayText;

                this.InitializeColorColumnsFilterMode();
            }

            // Runs even without an AlarmServer, so the Add button menu always exists for the
            // handlers that Dispose detaches.
            this.InitializeAddDropDownButton();

            this.alarmItemsDetailGridView.OptionsView.ShowIndicator = false;
            // IDs must match those used in SaveLayout; with Name "Designer_AlarmServer" this loads
            // "Designer_AlarmServer.Alarm_Groups".
            this.alarmGroupsGridView.LoadLayout(this.GeneratePersistentIdAlarmGroup());
            this.alarmItemsGridView.LoadLayout(this.GeneratePersistentIdAlarmGroupRelation());
            this.alarmItemsDetailGridView.LoadLayout(this.GeneratePersistentIdAlarmItem());
            // Keeps the per-row clones in step with changes made to the detail template.
            this.alarmItemsDetailGridView.SynchronizeClones = true;
            // The master view hides its headers, indicator and grid lines so that only the zoomed
            // detail grid reads as a table.
            this.alarmItemsGridView.OptionsView.ShowColumnHeaders = false;
            this.alarmItemsGridView.OptionsView.ShowIndicator = false;
            this.alarmItemsGridView.OptionsView.ShowVerticalLines = DefaultBoolean.False;
            this.alarmItemsGridView.OptionsView.ShowHorizontalLines = DefaultBoolean.False;
            this.SubscribeToHelpRequests();
        }

        /// <summary>
        /// Allows the delete only when more than one group exists and the selection does not cover
        /// all of them. With 3 groups, deleting 2 passes, while deleting 3 shows the message and
        /// cancels; with a single group, every delete is cancelled.
        /// </summary>
        private void OnAlarmGroupsDeletingRow(object sender, CancelEventArgs e)
        {
            if (this.alarmServer.AlarmGroups.Count > 1
                && this.alarmServer.AlarmGroups.Count > this.alarmGroupsGridView.SelectedRowsCount)
            {
                return;
            }

            ServiceContainerCF.GetService<IMessageBoxServiceIde>().Show(TextsIde.ThereMustBeAtLeastOneAlarmGroup, TextsIde.DeleteAlarmGroup, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Exclamation, PeldevioDialogResult.OK);
            e.Cancel = true;
        }

        /// <summary>
        /// Paired with UnsubscribeFromHelpRequests, which Dispose calls.
        /// </summary>
        private void SubscribeToHelpRequests()
        {
            this.tabPageAlarmItems.HelpRequested += this.OnAlarmItemsTabPageHelpRequested;
            this.tabPageAlarmGroups.HelpRequested += this.OnAlarmGroupsTabPageHelpRequested;
        }

        private void UnsubscribeFromHelpRequests()
        {
            this.tabPageAlarmItems.HelpRequested -= this.OnAlarmItemsTabPageHelpRequested;
            this.tabPageAlarmGroups.HelpRequested -= this.OnAlarmGroupsTabPageHelpRequested;
        }

        /// <summary>
        /// Each tab page maps its help request to its own help anchor.
        /// </summary>
        private void OnAlarmGroupsTabPageHelpRequested(object sender, HelpEventArgs e)
        {
            this.ShowContextualHelp("functions.html#alarm-groups-function");
        }

        private void OnAlarmItemsTabPageHelpRequested(object sender, HelpEventArgs e)
        {
            this.ShowContextualHelp("functions.html#alarm-items-function");
        }

        /// <summary>
        /// Picks the group from the relation index expanded on the focused master row, then copies
        /// the properties of that group's last item onto the new item. The method returns without
        /// copying when there is no group or no last item, or when the root designer is absent.
        /// </summary>
        private void OnAddingNewAlarmItem(object sender, AddMoreAlarmItemInfoEventArgs e)
        {
            if (this.RootDesigner != null)
            {
                int relationIndex = this.alarmItemsGridView.GetVisibleDetailRelationIndex(this.alarmItemsGridView.FocusedRowHandle);
                IAlarmGroup alarmGroup = this.alarmServer.AlarmGroups[relationIndex];
                if (alarmGroup == null) return;

                IAlarmItem alarmItem = this.GetLastItem(alarmGroup.AlarmItems) as IAlarmItem;
                if (alarmItem == null) return;
                this.alarmServerRootDesigner.CopyAlarmItemProperties(e.AlarmItem, alarmItem);
            }
        }

        /// <summary>
        /// Supplies the new row for the groups grid. When the last entry of the binding source is
        /// an IAlarmGroup, the root designer's CreateDefaultAlarmItem result for that group is
        /// used; otherwise CreateNewCategory is used. Nothing is set when the root designer is
        /// absent.
        /// </summary>
        private void OndesignerBindingSourceAddingNew(object sender, AddingNewEventArgs e)
        {
            if (this.RootDesigner != null)
            {
                IAlarmGroup alarmGroup = this.GetLastItem(this.DesignerBindingSource) as IAlarmGroup;
                e.NewObject = (alarmGroup != null)
                    ? alarmServerRootDesigner.CreateDefaultAlarmItem(alarmGroup)
                    : this.alarmServerRootDesigner.CreateNewCategory();
            }
        }

        /// <summary>
        /// Reacts only to additions, deletions and changes of the Name property; other edits leave
        /// the items grid untouched.
        /// </summary>
        private void OnGridListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemAdded ||
                e.ListChangedType == ListChangedType.ItemDeleted ||
                (e.ListChangedType == ListChangedType.ItemChanged && e.PropertyDescriptor != null && e.PropertyDescriptor.Name == "Name")) // refresh the group name for the alarm items when is renamed
            {
                // A change at index 0 also asks the next paint to zoom back into the first group.
                if (e.NewIndex == 0)
                {
                    isRepaintRequested = true;
                }
                // Rebuilds the items grid and expands the group at the changed index, which
                // MarkCurrentGroupAsSelected clamps into range.
                SetGroupsIndexOnAlarmItemsGrid(e.NewIndex);
                if (this.isRepaintRequested)
                {
                    // Invalidate leads to OnPaint, which consumes the flag.
                    base.Invalidate();
                }
            }
        }

        /// <summary>
        /// Opens and zooms the first group as soon as the items grid loads.
        /// </summary>
        private void OnAlarmItemsGridControlLoad(object sender, EventArgs e)
        {
            this.MarkCurrentGroupAsSelected(0);
        }

        private void OnMasterRowGetLevelDefaultView(object sender, MasterRowGetLevelDefaultViewEventArgs e)
        {
            e.DefaultView = this.alarmItemsDetailGridView;
        }

        /// <summary>
        /// Adds a group row through the groups designer control, even though this menu entry sits
        /// on the items tab.
        /// </summary>
        private void OnClickAddAlarmGroupButton(object sender, EventArgs e)
        {
            this.DesignerAlarmGroups.AddRow();
        }

        private void OnButtonAddClickCore(object sender, EventArgs e)
        {
            this.DesignerAlarmItems.AddRow();
        }

        private void AlarmServerDistributionEnableChanged(object sender, EventArgs e)
        {
            this.gridColumnItemSendToAlarmDistributorServer.Visible = this.alarmServer.EnableSendingToAlarmDistributorServer;
            this.gridColumnGroupSendToAlarmDistributorServer.Visible = this.alarmServer.EnableSendingToAlarmDistributorServer;
        }

        /// <summary>
        /// Each registered clone is forced to auto-commit and takes its layout handling from the
        /// detail template.
        /// </summary>
        public void OnAlarmItemsDesignerGridControlViewRegistered(object sender, ViewOperationEventArgs e)
        {
            PeldevioGridCellSelectionView registeredView = e.View as PeldevioGridCellSelectionView;
            if (registeredView == null) return;

            registeredView.AutoCommitAllRows = true;
            registeredView.HandleLayoutInternally = this.alarmItemsDetailGridView.HandleLayoutInternally;
        }

        /// <summary>
        /// Import and export go through the root designer and are ignored when the root designer is
        /// not an AlarmServerRootDesigner.
        /// </summary>
        private void OnClickImportButton(object sender, EventArgs e)
        {
            if (this.alarmServerRootDesigner == null)
                return;

            this.alarmServerRootDesigner.ImportMessages();
        }

        private void OnClickExportButton(object sender, EventArgs e)
        {
            if (this.alarmServerRootDesigner == null)
                return;

            this.alarmServerRootDesigner.ExportMessages();
        }

        private void SettingsSetupButtonClickHandler(object sender, EventArgs e)
        {
            this.ShowPropertySettings(null);
        }

        /// <summary>
        /// Only the Value column is gated; the cancel decision comes from the row's comparer type.
        /// </summary>
        private void OnEditorShowing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GridView view = sender as GridView;
            if (view == null) return;

            if (view.FocusedColumn == this.gridColumnItemValue)
            {
                e.Cancel = this.OnRowCellComparerType_ShowingEditor(view, view.FocusedRowHandle);
            }
        }

        /// <summary>
        /// The flag is cleared before the zoom call, so each request runs the zoom once.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (isRepaintRequested)
            {
                isRepaintRequested = false;
                MarkCurrentGroupAsSelected(0);
            }
            base.OnPaint(e);
        }

        /// <summary>
        /// Selects the focused item of the visible tab's designer control, falling back to the root
        /// component when nothing is selected, and passes the result to SelectObject.
        /// </summary>
        private void OnTabControlClick(object sender, EventArgs e)
        {
            object selectedObject = null;
            if (this.tabControl.SelectedTabPage.Controls.Contains(this.DesignerAlarmItems))
            {
                selectedObject = this.DesignerAlarmItems.GetSelectedItem();
            }
            else if (this.tabControl.SelectedTabPage.Controls.Contains(this.DesignerAlarmGroups))
            {
                selectedObject = this.DesignerAlarmGroups.GetSelectedItem();
            }

            if (selectedObject == null)
            {
                selectedObject = this.RootDesigner.Component;
            }

            this.SelectObject(selectedObject);
        }

        internal void OnDesignerObjectSelectionChanged(Component component)
        {
        }

        protected override void Dispose(bool disposing)
        {
            // Saved first, while the grid views still exist, because components.Dispose below
            // tears them down.
            this.SaveLayout();

            if (disposing)
            {
                if (alarmServerBindings != null)
                {
                    this.alarmServerBindings.Clear();
                    alarmServerBindings = null;
                }

                if (this.alarmServer != null)
                {
                    // Detaching these handlers stops the model from holding references to this
                    // view after it is disposed.
                    this.alarmServer.AlarmGroups.ListChanged -= this.OnGridListChanged;
                    this.alarmServer.AddingNewAlarmItem -= OnAddingNewAlarmItem;
                }

                if (this.components != null)
                {
                    this.components.Dispose();
                }

                if (this.DesignerAlarmItems != null)
                {
                    this.DesignerAlarmItems.ImportButtonClick -= this.OnClickImportButton;
                    this.DesignerAlarmItems.ExportButtonClick -= this.OnClickExportButton;
                    this.DesignerAlarmItems.SettingButtonClick -= this.SettingsSetupButtonClickHandler;
                }

                if (this.barButtonItemAddAlarmItem != null)
                {
                    this.barButtonItemAddAlarmItem.ItemClick -= this.OnButtonAddClickCore;
                }

                if (this.barButtonItemAddAlarmGroup != null)
                {
                    this.barButtonItemAddAlarmGroup.ItemClick -= this.OnClickAddAlarmGroupButton;
                }

                if (this.alarmItemReferencesObserver != null)
                {
                    this.alarmItemReferencesObserver.Dispose();
                }

                if (this.alarmGroupNameTextIdObserver != null)
                {
                    this.alarmGroupNameTextIdObserver.Dispose();
                }

                // Disposed explicitly, outside the null checks used for the observers.
                this.alarmGroupTextIdBrowserContainerEdit.Dispose();
                this.UnsubscribeFromHelpRequests();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Writes the three layouts under the same IDs that InitializeView loads; isSaved makes
        /// repeated calls no-ops.
        /// </summary>
        private void SaveLayout()
        {
            if (isSaved)
            {
                return;
            }

            isSaved = true;

            this.alarmGroupsGridView.SaveLayout(this.GeneratePersistentIdAlarmGroup());
            this.alarmItemsGridView.SaveLayout(this.GeneratePersistentIdAlarmGroupRelation());
            this.alarmItemsDetailGridView.SaveLayout(this.GeneratePersistentIdAlarmItem());
        }

        private void SetGroupsIndexOnAlarmItemsGrid(int alarmGroupsGridItemIndex = 0)
        {
            // Does nothing when the focused master row has no visible detail (index below 0).
            if (this.alarmItemsGridView.GetVisibleDetailRelationIndex(this.alarmItemsGridView.FocusedRowHandle) < 0)
            {
                return;
            }

            this.alarmItemsGridView.BeginUpdate();

            // Setting the source to null and back forces the grid to rebuild its rows from the
            // bindings; BeginUpdate and EndUpdate suppress redraws in between.
            this.alarmItemsGridControl.DataSource = null;
            this.alarmItemsGridControl.DataSource = this.alarmServerBindings;

            //Only the gridView from selected group is affected from grid refresh.
            this.MarkCurrentGroupAsSelected(alarmGroupsGridItemIndex);
            this.alarmItemsGridView.EndUpdate();
        }

        /// <summary>
        /// Expands and zooms the detail of the focused master row at the given relation index. The
        /// index is clamped: with 3 groups, 5 becomes 2, and -1 becomes 0; with no groups, it ends
        /// at 0.
        /// </summary>
        private void MarkCurrentGroupAsSelected(int alarmGroupsGridItemIndex = 0)
        {
            GridView focusedView = this.alarmItemsGridControl.FocusedView as GridView;
            // Only master rows can expand a detail, so any other focused row leaves the view
            // unchanged.
            if (!focusedView.IsMasterRow(focusedView.FocusedRowHandle))
            {
                return;
            }

            if (alarmGroupsGridItemIndex >= this.alarmServer.AlarmGroups.Count)
            {
                alarmGroupsGridItemIndex = this.alarmServer.AlarmGroups.Count - 1;
            }
            if (alarmGroupsGridItemIndex < 0)
            {
                alarmGroupsGridItemIndex = 0;
            }

            // Zoom is enabled only around ZoomView and disabled right after, so zooming stays
            // under this method's control.
            this.alarmItemsGridView.OptionsDetail.AllowZoomDetail = true;
            focusedView.SetMasterRowExpandedEx(focusedView.FocusedRowHandle, alarmGroupsGridItemIndex, true);
            ColumnView detailView = (ColumnView)focusedView.GetDetailView(focusedView.FocusedRowHandle, alarmGroupsGridItemIndex);
            if (detailView != null)
            {
                detailView.ZoomView();
            }
            this.alarmItemsGridView.OptionsDetail.AllowZoomDetail = false;
        }

        /// <summary>
        /// Turns the items Add button into a split button whose menu offers either a new alarm item
        /// or a new alarm group.
        /// </summary>
        private void InitializeAddDropDownButton()
        {
            this.DesignerAlarmItems.AddButton.DropDownArrowStyle = DropDownArrowStyle.SplitButton;
            this.barButtonItemAddAlarmItem = new BarButtonItem(this.DesignerAlarmItems.AddButtonBarManager, TextsIde.AddAlarmItem);
            this.barButtonItemAddAlarmItem.Name = "buttonItemAddAlarmItem";
            this.barButtonItemAddAlarmItem.ItemClick += this.OnButtonAddClickCore;

            this.barButtonItemAddAlarmGroup = new BarButtonItem(this.DesignerAlarmItems.AddButtonBarManager, TextsIde.AddAlarmGroup);
            this.barButtonItemAddAlarmGroup.Name = "buttonItemAddAlarmGroup";
            this.barButtonItemAddAlarmGroup.ItemClick += this.OnClickAddAlarmGroupButton;

            this.DesignerAlarmItems.AddButtonPopupMenu.AddItem(this.barButtonItemAddAlarmItem);
            this.DesignerAlarmItems.AddButtonPopupMenu.AddItem(this.barButtonItemAddAlarmGroup);
        }

        private void InitializeColorColumnsFilterMode()
        {
            this.gridColumnGroupActiveForeColor.FilterMode = ColumnFilterMode.DisplayText;
            this.gridColumnGroupActiveBackColor.FilterMode = ColumnFilterMode.DisplayText;
            this.gridColumnGroupInactiveForeColor.FilterMode = ColumnFilterMode.DisplayText;
            this.gridColumnGroupInactiveBackColor.FilterMode = ColumnFilterMode.DisplayText;
            this.gridColumnGroupAcknowledgedForeColor.FilterMode = ColumnFilterMode.DisplayText;
            this.gridColumnGroupAcknowledgedBackColor.FilterMode = ColumnFilterMode.DisplayText;
            this.gridColumnGroupNormalForeColor.FilterMode = ColumnFilterMode.DisplayText;
            this.gridColumnGroupNormalBackColor.FilterMode = ColumnFilterMode.DisplayText;
        }

        /// <summary>
        /// Null whenever RootDesigner is not an AlarmServerRootDesigner; the import and export
        /// handlers check for that.
        /// </summary>
        private AlarmServerRootDesigner alarmServerRootDesigner
        {
            get { return this.RootDesigner as AlarmServerRootDesigner; }
        }

        /// <summary>
        /// Returns the menu of the designer control on the visible tab, or null when neither
        /// control is on that tab.
        /// </summary>
        public override ContextMenuStrip ContextMenuStrip
        {
            get
            {
                DesignerViewControl selectedGrid = null;
                if (this.tabControl.SelectedTabPage.Controls.Contains(this.DesignerAlarmItems))
                {
                    selectedGrid = this.DesignerAlarmItems;
                }
                else if (this.tabControl.SelectedTabPage.Controls.Contains(this.DesignerAlarmGroups))
                {
                    selectedGrid = this.DesignerAlarmGroups;
                }

                return (selectedGrid == null) ? null : selectedGrid.ContextMenuStrip;
            }
        }

        /// <summary>
        /// Layout key for the detail template; the three keys differ only in their suffix after
        /// Name.
        /// </summary>
        private string GeneratePersistentIdAlarmItem()
        {
            return string.Format("{0}.Alarm_Items", this.Name);
        }

        private string GeneratePersistentIdAlarmGroup()
        {
            return string.Format("{0}.Alarm_Groups", this.Name);
        }

        private string GeneratePersistentIdAlarmGroupRelation()
        {
            return string.Format("{0}.Alarm_Group_Relation", this.Name);
        }

        /// <summary>
        /// Returns true, which cancels the editor, only for RisingEdge and FallingEdge; an empty
        /// comparer cell returns false, so editing is allowed.
        /// </summary>
        private bool OnRowCellComparerType_ShowingEditor(GridView view, int visibleIndex)
        {
            object value = view.GetRowCellValue(visibleIndex, this.gridColumnItemComparerType);
            if (value == null)
                return false;

            ComparerTypes itemComparerType = (ComparerTypes)value;

            return itemComparerType == ComparerTypes.RisingEdge
                || itemComparerType == ComparerTypes.FallingEdge;
        }

        /// <summary>
        /// Cancelling keeps focus in the editor until its text is empty or names an existing
        /// expression; other senders are ignored.
        /// </summary>
        private void OnExpressionEditValidating(object sender, CancelEventArgs e)
        {
            ButtonEdit buttonEdit = sender as ButtonEdit;
            if (buttonEdit == null)
                return;

            e.Cancel = !IsEmptyOrExistingExpressionName(buttonEdit.Text);
        }

        /// <summary>
        /// Null or empty text passes; otherwise the text must equal an expression name exactly, so
        /// "Temp" does not match "temp".
        /// </summary>
        private bool IsEmptyOrExistingExpressionName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return true;
            }
            foreach (IExpression expression in this.expressionsService.Value.Expressions)
            {
                if (name == expression.Name)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
