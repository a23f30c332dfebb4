/*
 * Edits a message library inside a designer host through a master grid whose rows expand into a
 * detail view of messages for each group. InitializeView builds everything once the host's root
 * component is a MessageLibrary: it binds MessageLibraryBindings over Library.Groups, adds split
 * add/delete buttons, context menu items and event handlers. Group changes arrive through
 * Library.Groups.ListChanged and lead to a rebind and a zoom into one group's detail view. The
 * zoomOnPaint flag and initialGroupIndex decide which group is zoomed on load and on the first
 * paint. Dispose detaches what InitializeView attached.
 */
namespace Peldevio.ApplicationFramework.Tools.MessageLibrary
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.ComponentModel.Design.Serialization;
    using System.Linq;
    using System.Windows.Forms;
    using Core.Api.CrossReference;
    using Core.Api.Feature;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Core.Controls.Api.Attributes;
    using DevExpress.XtraBars;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.BandedGrid;
    using DevExpress.XtraGrid.Views.Grid;
    using DevExpress.XtraGrid.Views.Grid.ViewInfo;
    using global::Core.Utilities.Assertion;
    using Peldevio.ApplicationFramework.Controls.Designer;
    using Peldevio.ApplicationFramework.Controls.Grid;
    using Peldevio.ApplicationFramework.Controls.Grid.ProtectableSelectView;
    using Peldevio.ApplicationFramework.Controls.TextIdBrowser;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.CrossReference;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using Peldevio.ApplicationFramework.Tools.MessageLibrary.Features;

    [HelpID("functions.html#text-library-function")]
    public partial class MessageLibraryDesignerView : CaptionDesignerViewBase
    {
        /// <summary>
        /// Taken from the designer host in InitializeView and kept so Dispose can detach
        /// OnComponentAdded from the same instance; stays null if the host has no such service.
        /// </summary>
        private IComponentChangeService componentChangeService;

        /// <summary>
        /// Wraps Library.Groups and is the grid's DataSource; RefreshDataSource reassigns it to
        /// force a rebind, and Dispose clears it.
        /// </summary>
        private MessageLibraryBindings messageLibraryBindings;

        /// <summary>
        /// True after construction and whenever group index 0 is added, deleted or renamed; the
        /// next OnPaint clears it and zooms into group 0.
        /// </summary>
        private bool zoomOnPaint;

        private ITextIdProjectObserver textIdProjectObserver;

        /// <summary>
        /// Null when the grid has no context menu strip; OnContextMenuOpening checks for that.
        /// </summary>
        private ToolStripItem renameGroupMenuItem;

        /// <summary>
        /// Also null when the public/private feature is not activated.
        /// </summary>
        private ToolStripMenuItem publicMenuItem;

        /// <summary>
        /// The four bar buttons stay null if InitializeView returned early, which is why
        /// UnsubscribeEvents and the update handlers check them.
        /// </summary>
        private BarButtonItem deleteTextButton;

        private BarButtonItem deleteTextGroupButton;

        private BarButtonItem addTextButton;

        private BarButtonItem addTextGroupButton;

        /// <summary>
        /// Resolved in InitializeView rather than the constructor, so the handlers that use it
        /// depend on that call having run.
        /// </summary>
        private ILazy<IProtectableItemServiceIde> protectableItemServiceLazy;
        private readonly ILazy<ICrossReferenceRenameService> crossReferenceRenameServiceLazy;

        private readonly ILazy<IFeatureSecurityServiceIde> featureSecurityServiceLazy;

        /// <summary>
        /// Position of the first public group found by HidePrivateGroups, else 0; for groups
        /// [private, private, public] it becomes 2, and OnGridControlLoad zooms there.
        /// </summary>
        private int initialGroupIndex;

        /// <summary>
        /// Resolves both lazy services from the service container and passes them to the private
        /// constructor.
        /// </summary>
        public MessageLibraryDesignerView()
            : this(ServiceContainerCF.GetServiceLazy<ICrossReferenceRenameService>(), ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>())
        {
        }

        /// <summary>
        /// InitializeComponent attaches OnGridControlLoad to the grid's Load event;
        /// initialGroupIndex is 0 until HidePrivateGroups changes it.
        /// </summary>
        private MessageLibraryDesignerView(ILazy<ICrossReferenceRenameService> crossReferenceRenameServiceLazy, ILazy<IFeatureSecurityServiceIde> featureSecurityServiceLazy)
        {
            this.zoomOnPaint = true;
            this.crossReferenceRenameServiceLazy = crossReferenceRenameServiceLazy;
            this.InitializeComponent();
            this.featureSecurityServiceLazy = featureSecurityServiceLazy;
            this.initialGroupIndex = 0;
        }

        protected override void InitializeView()
        {
            // Runs the base setup first; when the root component is not a MessageLibrary the view
            // stays without data, buttons or handlers.
            base.InitializeView();
            this.protectableItemServiceLazy = ServiceContainerCF.GetServiceLazy<IProtectableItemServiceIde>();
            if (this.Library == null)
            {
                return;
            }

            this.InitializeDataGridView();
            // Without the public/private feature, private groups are hidden from the tabs. This
            // runs before the bindings exist and before ListChanged is subscribed, so a group it
            // creates is included when the bindings are built.
            if (!this.featureSecurityServiceLazy.Value.IsActivated<TextLibraryGroupPublicPrivateFeature>())
            {
                this.HidePrivateGroups();
            }

            this.InitializeDataSource();
            this.designerViewControl.ShowImportExportButtons = true;
            this.designerViewControl.ImportButtonClick += this.OnImportButtonClick;
            this.designerViewControl.ExportButtonClick += this.OnExportButtonClick;
            this.InitializeAddButton();
            this.InitializeDeleteButton();
            this.Library.Groups.ListChanged += this.OnGroupsListChanged;
            // Lets OnComponentAdded fill in message items that the designer host adds.
            this.componentChangeService = this.DesignerHost.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            if (this.componentChangeService != null)
            {
                this.componentChangeService.ComponentAdded += this.OnComponentAdded;
            }

            this.detailView.OptionsView.ShowIndicator = false;
            this.masterView.OptionsView.ShowIndicator = false;
            this.masterView.OptionsView.ShowColumnHeaders = false;
            this.masterView.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
            this.masterView.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            this.masterView.OptionsDetail.AllowExpandEmptyDetails = true;
            // Only one group can be expanded at a time, and OnMasterRowGetLevelDefaultView
            // supplies detailView as the template for each expanded level.
            this.masterView.OptionsDetail.AllowOnlyOneMasterRowExpanded = true;
            this.masterView.MasterRowGetLevelDefaultView += this.OnMasterRowGetLevelDefaultView;
            this.textIdBrowserContainerEdit.GridControl = this.gridControl;
            // Ties the text-id browser editor to the identifier column; disposed in Dispose.
            this.textIdProjectObserver = new TextIdProjectObserver(this.textIdBrowserContainerEdit, this.identifierColumn, null, null);
            // Both items must exist before the Opening handler is attached, because that handler
            // only updates existing items.
            this.AddRenameGroupMenuItem();
            this.AddPublicMenuItem();
            if (this.gridControl.ContextMenuStrip != null)
            {
                this.gridControl.ContextMenuStrip.Opening += this.OnContextMenuOpening;
            }
        }

        /// <summary>
        /// Does nothing when every group is public. If none is public, a new group is created
        /// through the root designer first. It then records the first public index and puts the
        /// names of the private groups in the tab filter. Example: for [private, public, private],
        /// initialGroupIndex is 1 and the names at 0 and 2 are filtered out.
        /// </summary>
        private void HidePrivateGroups()
        {
            if (this.Library.Groups.All(p => p.IsPublic))
            {
                return;
            }

            if (this.Library.Groups.All(p => !p.IsPublic))
            {
                this.LibraryRootDesigner.CreateNewGroup(null);
            }

            for (var i = 0; i < this.Library.Groups.Count; i++)
            {
                if (this.Library.Groups.ElementAt(i).IsPublic)
                {
                    this.initialGroupIndex = i;
                    break;
                }
            }

            this.masterView.ViewTabPagesFilter = this.Library.Groups.Where(p => p.IsPublic == false).Select(m => m.Name);
        }

        /// <summary>
        /// Brings the menu items up to date with the focused group each time the menu opens. With
        /// no group selected, the items keep their previous state.
        /// </summary>
        private void OnContextMenuOpening(object sender, CancelEventArgs e)
        {
            if (this.renameGroupMenuItem == null && this.publicMenuItem == null)
            {
                return;
            }

            this.GetSelectedGroup(out var messageGroup, out _);
            if (messageGroup == null)
            {
                return;
            }

            if (this.renameGroupMenuItem != null)
            {
                this.renameGroupMenuItem.Enabled = this.protectableItemServiceLazy.Value.IsEnabled(messageGroup);
            }

            if (this.publicMenuItem != null)
            {
                // The item text is the localized format with the group name inserted, and its
                // check mark mirrors the group's IsPublic flag.
                this.publicMenuItem.Text = string.Format(TextsIde.MessageLibraryDesignerView_Public, messageGroup.Name);
                this.publicMenuItem.Checked = messageGroup.IsPublic;
            }
        }

        /// <summary>
        /// Attached to each expanded detail view. It cancels a new row only when a group is
        /// selected and the protectable-item service reports it as disabled.
        /// </summary>
        private void OnDetailViewAddingRow(object sender, CancelEventArgs e)
        {
            this.GetSelectedGroup(out var messageGroup, out _);
            e.Cancel = messageGroup != null && !this.protectableItemServiceLazy.Value.IsEnabled(messageGroup);
        }

        private void AddRenameGroupMenuItem()
        {
            if (this.gridControl.ContextMenuStrip == null)
            {
                return;
            }

            this.renameGroupMenuItem = this.gridControl.ContextMenuStrip.Items.Add(TextsIde.RenameSelectedGroup, null, this.OnRenameGroupClick);
        }

        private void AddPublicMenuItem()
        {
            if (this.gridControl.ContextMenuStrip == null || !this.featureSecurityServiceLazy.Value.IsActivated<TextLibraryGroupPublicPrivateFeature>())
            {
                return;
            }

            // The initial check state comes from the first group; OnContextMenuOpening replaces it
            // with the focused group's flag before the menu is shown.
            this.publicMenuItem = new ToolStripMenuItem(TextsIde.MessageLibraryDesignerView_Public, null, this.OnPublicMenuItemClick) { Checked = this.Library.Groups[0].IsPublic };
            this.gridControl.ContextMenuStrip.Items.Add(this.publicMenuItem);
        }

        /// <summary>
        /// Turns the add button into a split button whose drop-down holds "add text" and "add
        /// group". The asserts require the items not to exist yet, so this runs once per view.
        /// </summary>
        private void InitializeAddButton()
        {
            this.designerViewControl.AddButton.DropDownArrowStyle = DropDownArrowStyle.SplitButton;
            Assert.IsNull(this.addTextGroupButton, "Since BarManager cannot handle more than one BarButtonItem in the same page group, alignment will appear at page group level if two or more buttons are added.");
            Assert.IsNull(this.addTextButton, "Since BarManager cannot handle more than one BarButtonItem in the same page group, alignment will appear at page group level if two or more buttons are added.");
            // Both items belong to the add button's own bar manager and are placed in its popup
            // menu.
            this.addTextButton = new BarButtonItem(this.designerViewControl.AddButtonBarManager, TextsIde.AddText);
            this.addTextGroupButton = new BarButtonItem(this.designerViewControl.AddButtonBarManager, TextsIde.AddTextGroup);
            this.addTextButton.Name = "_addTextButton";
            this.addTextGroupButton.Name = "_addTextGroupButton";
            this.addTextButton.ItemClick += this.OnAddTextClick;
            this.addTextGroupButton.ItemClick += this.OnAddTextGroupClick;
            this.designerViewControl.AddButtonPopupMenu.AddItem(this.addTextButton);
            this.designerViewControl.AddButtonPopupMenu.AddItem(this.addTextGroupButton);
        }

        /// <summary>
        /// Mirrors InitializeAddButton for deletion: the delete split button gets "delete text" and
        /// "delete group" items in its popup menu.
        /// </summary>
        private void InitializeDeleteButton()
        {
            this.designerViewControl.DeleteButton.DropDownArrowStyle = DropDownArrowStyle.SplitButton;
            this.deleteTextButton = new BarButtonItem(this.designerViewControl.DeleteButtonBarManager, TextsIde.DeleteText);
            this.deleteTextGroupButton = new BarButtonItem(this.designerViewControl.DeleteButtonBarManager, TextsIde.DeleteTextGroup);
            this.deleteTextButton.Name = "_deleteTextButton";
            this.deleteTextGroupButton.Name = "_deleteTextGroupButton";
            this.deleteTextButton.ItemClick += this.OnDeleteTextClick;
            this.deleteTextGroupButton.ItemClick += this.OnDeleteTextGroupClick;
            this.designerViewControl.DeleteButtonPopupMenu.AddItem(this.deleteTextButton);
            this.designerViewControl.DeleteButtonPopupMenu.AddItem(this.deleteTextGroupButton);
        }

        /// <summary>
        /// Enables "add text" by the focused group's protection state; with no group selected, the
        /// button keeps its current state.
        /// </summary>
        private void UpdateAddButtonState(object sender, EventArgs e)
        {
            this.GetSelectedGroup(out var messageGroup, out _);
            if (messageGroup != null)
            {
                if (this.addTextButton != null)
                {
                    this.addTextButton.Enabled = this.protectableItemServiceLazy.Value.IsEnabled(messageGroup);
                }
            }
        }

        /// <summary>
        /// Both delete items follow the same protection check as "add text"; with no selection,
        /// nothing changes.
        /// </summary>
        private void UpdateDeleteButtonsState(object sender, EventArgs e)
        {
            this.GetSelectedGroup(out var messageGroup, out _);
            if (messageGroup != null)
            {
                if (this.deleteTextGroupButton != null)
                {
                    this.deleteTextGroupButton.Enabled = this.protectableItemServiceLazy.Value.IsEnabled(messageGroup);
                }

                if (this.deleteTextButton != null)
                {
                    this.deleteTextButton.Enabled = this.protectableItemServiceLazy.Value.IsEnabled(messageGroup);
                }
            }
        }

        /// <summary>
        /// Reacts to a MessageItem added in the designer host. It hands the added item and the last
        /// entry of its group's Messages to the root designer's SetValues. Any other component, a
        /// missing root designer, a missing group, or a last entry that is not an IMessageItem ends
        /// the handler with no change.
        /// </summary>
        private void OnComponentAdded(object sender, ComponentEventArgs e)
        {
            var messageItem = e.Component as MessageItem;

            if (messageItem == null || this.RootDesigner == null)
            {
                return;
            }

            var group = messageItem.MessageGroup;

            if (group == null)
            {
                return;
            }

            var newMsgItem = this.GetLastItem(group.Messages) as IMessageItem;

            if (newMsgItem == null)
            {
                return;
            }

            this.LibraryRootDesigner.SetValues(e.Component as MessageItem, newMsgItem);
        }

        private void InitializeDataGridView()
        {
            this.designerViewControl.InitializeDataGridView(this.DesignerBase);
        }

        private void InitializeDataSource()
        {
            // AutoCommitAllRows is switched on here although the designer file sets it off, so it
            // is on from the moment the bindings are attached.
            this.messageLibraryBindings = new MessageLibraryBindings(this.Library.Groups);
            this.gridControl.AutoCommitAllRows = true;
            this.gridControl.DataSource = this.messageLibraryBindings;
        }

        /// <summary>
        /// Null when the host's root is not a MessageLibrary, which is the case InitializeView
        /// checks for.
        /// </summary>
        private MessageLibrary Library => this.DesignerHost.RootComponent as MessageLibrary;

        private MessageLibraryRootDesigner LibraryRootDesigner => this.RootDesigner as MessageLibraryRootDesigner;

        /// <summary>
        /// Skips the work when the focused master row has no visible detail relation. Setting
        /// DataSource to null and back makes the grid rebuild from the bindings.
        /// BeginUpdate/EndUpdate keep it from repainting halfway, and the zoom brings back the
        /// detail view at rowIndex.
        /// </summary>
        private void RefreshDataSource(int rowIndex)
        {
            if (this.masterView.GetVisibleDetailRelationIndex(this.masterView.FocusedRowHandle) < 0)
            {
                return;
            }

            this.masterView.BeginUpdate();
            this.gridControl.DataSource = null;
            this.gridControl.DataSource = this.messageLibraryBindings;
            this.ZoomDetailView(rowIndex);
            this.masterView.EndUpdate();
        }

        /// <summary>
        /// Clamps the index to the group range before expanding and zooming. With 3 groups an index
        /// of 5 becomes 2; with 0 groups it becomes -1 and then 0. AllowZoomDetail is switched on
        /// only around the zoom and switched off again afterwards.
        /// </summary>
        private void ZoomDetailView(int detailRowIndex)
        {
            var gridView = this.gridControl.FocusedView as GridView;
            if (gridView.IsMasterRow(gridView.FocusedRowHandle))
            {
                if (detailRowIndex >= this.Library.Groups.Count)
                {
                    detailRowIndex = this.Library.Groups.Count - 1;
                }

                if (detailRowIndex < 0)
                {
                    detailRowIndex = 0;
                }

                this.masterView.OptionsDetail.AllowZoomDetail = true;
                gridView.SetMasterRowExpandedEx(gridView.FocusedRowHandle, detailRowIndex, true);
                // GetDetailView can return null; in that case the row stays expanded without a
                // zoom.
                var relationView = (ColumnView)gridView.GetDetailView(gridView.FocusedRowHandle, detailRowIndex);

                relationView?.ZoomView();

                this.masterView.OptionsDetail.AllowZoomDetail = false;
            }
        }

        public override ContextMenuStrip ContextMenuStrip => this.designerViewControl.ContextMenuStrip;

        /// <summary>
        /// Cleanup runs only when disposing and the designer container exists. It detaches what
        /// InitializeView attached, then disposes the designer components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                if (this.messageLibraryBindings != null)
                {
                    this.messageLibraryBindings.Clear();
                    this.messageLibraryBindings = null;
                }

                if (this.Library != null)
                {
                    this.Library.Groups.ListChanged -= this.OnGroupsListChanged;
                }

                if (this.componentChangeService != null)
                {
                    this.componentChangeService.ComponentAdded -= this.OnComponentAdded;
                }

                this.textIdProjectObserver?.Dispose();
                this.UnsubscribeEvents();

                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The flag is cleared before zooming, so a repaint caused by the zoom does not zoom again.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (this.zoomOnPaint)
            {
                this.zoomOnPaint = false;
                this.ZoomDetailView(0);
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// Each check covers the case where InitializeView returned early and never created or
        /// attached the object.
        /// </summary>
        private void UnsubscribeEvents()
        {
            if (this.designerViewControl != null)
            {
                this.designerViewControl.ImportButtonClick -= this.OnImportButtonClick;
                this.designerViewControl.ExportButtonClick -= this.OnExportButtonClick;
            }

            if (this.addTextButton != null)
            {
                this.addTextButton.ItemClick -= this.OnAddTextClick;
            }

            if (this.addTextGroupButton != null)
            {
                this.addTextGroupButton.ItemClick -= this.OnAddTextGroupClick;
            }

            if (this.deleteTextButton != null)
            {
                this.deleteTextButton.ItemClick -= this.OnDeleteTextClick;
            }

            if (this.deleteTextGroupButton != null)
            {
                this.deleteTextGroupButton.ItemClick -= this.OnDeleteTextGroupClick;
            }
        }

        /// <summary>
        /// Reuses the main add button's own click action for the "add text" item.
        /// </summary>
        private void OnAddTextClick(object sender, EventArgs e)
        {
            this.designerViewControl.AddButton.PerformClick();
        }

        /// <summary>
        /// Needs a focused group that is visible. It passes the last entry of that group's
        /// Messages, cast with as to MessageGroup, to CreateNewGroup; a non-matching entry becomes
        /// null.
        /// </summary>
        private void OnAddTextGroupClick(object sender, EventArgs e)
        {
            if (this.LibraryRootDesigner == null)
            {
                return;
            }

            var relationIndex = this.masterView.GetVisibleDetailRelationIndex(this.masterView.FocusedRowHandle);
            if (relationIndex < 0)
            {
                return;
            }

            IMessageGroup group = this.Library.Groups[relationIndex];
            MessageGroup message = this.GetLastItem(group.Messages) as MessageGroup;
            this.LibraryRootDesigner.CreateNewGroup(message);
        }

        private void OnDeleteTextClick(object sender, EventArgs e)
        {
            this.designerViewControl.DeleteButton.PerformClick();
        }

        /// <summary>
        /// Deletes the focused group only when more than one visible group would exist beforehand
        /// and the group is not protected. It then marks the designer dirty.
        /// </summary>
        private void OnDeleteTextGroupClick(object sender, EventArgs e)
        {
            if (!this.CanDeleteGroup())
            {
                return;
            }

            this.GetSelectedGroup(out var messageGroup, out _);

            if (messageGroup == null || !this.protectableItemServiceLazy.Value.IsEnabled(messageGroup))
            {
                return;
            }

            this.LibraryRootDesigner.DeleteGroup(messageGroup);
            this.SetDirty();
        }

        /// <summary>
        /// Counts only groups the protectable-item service reports visible: with 3 groups of which
        /// 2 are visible this is true, and with 1 visible it is false.
        /// </summary>
        private bool CanDeleteGroup()
        {
            return this.Library.Groups.Count(this.IsGroupVisible) > 1;
        }

        private void OnImportButtonClick(object sender, EventArgs e)
        {
            if (this.LibraryRootDesigner == null)
            {
                return;
            }

            this.LibraryRootDesigner.ImportGroups();
        }

        private void OnExportButtonClick(object sender, EventArgs e)
        {
            if (this.LibraryRootDesigner == null)
            {
                return;
            }

            this.LibraryRootDesigner.ExportGroups();
        }

        /// <summary>
        /// Returns null and -1 when there is no root designer, the library has no groups, or the
        /// focused master row shows no detail. Otherwise the visible detail relation index is used
        /// directly as the position in Library.Groups.
        /// </summary>
        private void GetSelectedGroup(out IMessageGroup messageGroup, out int groupIndex)
        {
            messageGroup = null;
            groupIndex = -1;
            if (this.LibraryRootDesigner == null)
            {
                return;
            }

            if (this.Library.Groups.Count == 0)
            {
                return;
            }

            groupIndex = this.masterView.GetVisibleDetailRelationIndex(this.masterView.FocusedRowHandle);
            if (groupIndex < 0)
            {
                return;
            }

            messageGroup = this.Library.Groups[groupIndex];
        }

        /// <summary>
        /// The root designer's IsValidName validates the new name from the rename dialog, and an
        /// empty result cancels. The cross-reference service may veto the rename before anything
        /// changes. The name is then set, the grid rebinds at the same group index, and references
        /// are updated from the captured old name.
        /// </summary>
        private void OnRenameGroupClick(object sender, EventArgs e)
        {
            this.GetSelectedGroup(out var messageGroup, out var groupIndex);

            if (messageGroup == null || !this.protectableItemServiceLazy.Value.IsEnabled(messageGroup))
            {
                return;
            }

            var nameService = ServiceContainerCF.Instance.GetService(typeof(INameService)) as INameService;
            if (nameService == null)
            {
                return;
            }

            var newName = nameService.ShowRenameDialog(messageGroup.Name);
            if (string.IsNullOrEmpty(newName))
            {
                return;
            }

            var msgErrorString = string.Empty;
            if (this.LibraryRootDesigner.IsValidName(messageGroup.Name, newName, ref msgErrorString))
            {
                // The old name is captured before assignment because UpdateNameByCrossReferences
                // needs both names after the group already carries the new one.
                var oldName = messageGroup.Name;
                var crossReferenceRenameService = this.crossReferenceRenameServiceLazy.Value;
                if (!crossReferenceRenameService.NameShouldBeUpdated<ITextLibraryCrossReferenceItem>(oldName, null, new[] { CrossReferenceTypes.TextLibrary.ToString() }))
                {
                    return;
                }

                messageGroup.Name = newName;
                this.RefreshDataSource(groupIndex);
                crossReferenceRenameService.UpdateNameByCrossReferences<ITextLibraryCrossReferenceItem>(
                    oldName,
                    newName,
                    null,
                    new[] { CrossReferenceTypes.TextLibrary.ToString() });
            }
            else
            {
                // A rejected name shows the validation text in an error box, and only when a
                // message-box service is registered.
                if (ServiceContainerCF.Instance.GetService(typeof(IMessageBoxServiceIde)) is IMessageBoxServiceIde)
                {
                    MessageBox.Show(msgErrorString, TextsIde.RenameSelectedGroupErrorMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Flips the menu check and copies it into the focused group's IsPublic; with no group
        /// selected, nothing changes.
        /// </summary>
        private void OnPublicMenuItemClick(object sender, EventArgs e)
        {
            this.GetSelectedGroup(out var messageGroup, out _);

            if (messageGroup == null)
            {
                return;
            }

            this.publicMenuItem.Checked = !this.publicMenuItem.Checked;
            messageGroup.IsPublic = this.publicMenuItem.Checked;
        }

        /// <summary>
        /// Always sets detailView as the template. It attaches OnDetailViewAddingRow to the detail
        /// view that the focused master row holds for this relation.
        /// </summary>
        private void OnMasterRowGetLevelDefaultView(object sender, MasterRowGetLevelDefaultViewEventArgs e)
        {
            e.DefaultView = this.detailView;
            var gridView = this.gridControl.FocusedView as GridView;
            if (gridView == null || !gridView.IsMasterRow(gridView.FocusedRowHandle))
            {
                return;
            }

            var selectionView = (PeldevioGridProtectableSelectionView)gridView.GetDetailView(gridView.FocusedRowHandle, e.RelationIndex);

            if (selectionView != null)
            {
                selectionView.AddingRow += this.OnDetailViewAddingRow;
            }
        }

        /// <summary>
        /// Rebinds after a group is added or deleted, or after a group's FileName property changes.
        /// A change at index 0 also sets zoomOnPaint and invalidates, so the next paint zooms into
        /// group 0. On deleting the last of 3 groups, NewIndex 2 is clamped in ZoomDetailView to 1.
        /// </summary>
        private void OnGroupsListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemAdded
                || e.ListChangedType == ListChangedType.ItemDeleted
                || (e.ListChangedType == ListChangedType.ItemChanged && e.PropertyDescriptor.Name == "FileName"))
            {
                if (e.NewIndex == 0)
                {
                    this.zoomOnPaint = true;
                }

                this.RefreshDataSource(e.NewIndex);
                if (this.zoomOnPaint)
                {
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// On first load, zooms into the first public group that HidePrivateGroups found, or group
        /// 0.
        /// </summary>
        private void OnGridControlLoad(object sender, EventArgs e)
        {
            this.ZoomDetailView(this.initialGroupIndex);
        }

        /// <summary>
        /// Visibility comes from the protectable-item service; CanDeleteGroup counts groups with
        /// it.
        /// </summary>
        private bool IsGroupVisible(IMessageGroup x)
        {
            return this.protectableItemServiceLazy.Value.IsVisible(x);
        }
    }
}
