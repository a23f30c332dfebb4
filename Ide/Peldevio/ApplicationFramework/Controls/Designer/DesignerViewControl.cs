using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Core.Api.Service;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using Peldevio.ApplicationFramework.Controls.Grid;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Designer
{
    /// <summary>What a copied row is copied from and to.</summary>
    public class HandleCopyItemArgs
    {
        public HandleCopyItemArgs(object sourceObject, object destinationObject, int destinationRowIndex)
        {
            SourceObject = sourceObject;
            DestinationObject = destinationObject;
            DestinationRowIndex = destinationRowIndex;
        }

        public object SourceObject { get; }

        public object DestinationObject { get; }

        public int DestinationRowIndex { get; }
    }

    public delegate void HandleCopyItemEventHandler(HandleCopyItemArgs args);

    /// <summary>
    /// The button bar over a designer view's grid: add, delete, copy, import/export, settings and the
    /// view's own buttons, and a filter text that hides the rows not holding it. Which buttons show is
    /// set by the button-state action registered for the designed type (IDesignerViewControlService).
    /// </summary>
    public class DesignerViewControl : UserControl, IDesignerViewControl
    {
        private readonly FlowLayoutPanel homeTab;
        private readonly ContextMenuStrip gridMenu;
        private readonly ToolStripMenuItem removeUnusedTagsMenuItem;
        private readonly ToolStripMenuItem createSeriesMenuItem;
        private GridControl gridControl;
        private bool showFilterText = true;

        public DesignerViewControl()
        {
            homeTab = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, WrapContents = true };
            AddButton = NewButton<DropDownButton>("Add", (s, e) => AddRow());
            DeleteButton = NewButton<DropDownButton>("Delete", (s, e) => DeleteSelectedRows());
            CopyButton = NewButton<SimpleButton>("Copy", (s, e) => CopySelectedRows());
            ImportButton = NewButton<DropDownButton>("Import", (s, e) => ImportButtonClick?.Invoke(this, e));
            ExportButton = NewButton<SimpleButton>("Export", (s, e) => ExportButtonClick?.Invoke(this, e));
            SettingsButton = NewButton<SimpleButton>("Settings", (s, e) => SettingButtonClick?.Invoke(this, e));
            ExtraButton = NewButton<SimpleButton>(string.Empty, (s, e) => ExtraButtonClick?.Invoke(this, e));
            SyncButton = NewButton<SimpleButton>("Synchronize", (s, e) => SyncButtonClick?.Invoke(this, e));
            CrossReferenceButton = NewButton<SimpleButton>("Cross Reference", (s, e) => CrossReferenceButtonClick?.Invoke(this, e));
            SelectAllButton = NewButton<SimpleButton>("Select All", (s, e) => SelectAllButtonClick?.Invoke(this, e));
            DeselectAllButton = NewButton<SimpleButton>("Deselect All", (s, e) => DeselectAllButtonClick?.Invoke(this, e));
            FdaRadioButton = new RadioButton { Text = "FDA", AutoSize = true };
            CircularLoggingRadioButton = new RadioButton { Text = "Circular logging", AutoSize = true };
            MaxSizeTextBox = new System.Windows.Forms.TextBox { Width = 60 };
            FilterTextBox = new System.Windows.Forms.TextBox { Width = 150 };
            FilterTextBox.TextChanged += (s, e) => ApplyFilter();
            homeTab.Controls.AddRange(new Control[] { FdaRadioButton, CircularLoggingRadioButton, MaxSizeTextBox, SelectAllButton, DeselectAllButton, FilterTextBox });

            AddButtonBarManager = new BarManager();
            DeleteButtonBarManager = new BarManager();
            ImportButtonBarManager = new BarManager();
            AddButtonPopupMenu = new PopupMenu(AddButtonBarManager);
            DeleteButtonPopupMenu = new PopupMenu(DeleteButtonBarManager);
            ImportButtonPopupMenu = new PopupMenu(ImportButtonBarManager);
            AddButton.DropDownControl = AddButtonPopupMenu;
            DeleteButton.DropDownControl = DeleteButtonPopupMenu;
            ImportButton.DropDownControl = ImportButtonPopupMenu;

            gridMenu = new ContextMenuStrip();
            gridMenu.Items.Add("Add", null, (s, e) => AddRow());
            gridMenu.Items.Add("Delete", null, (s, e) => DeleteSelectedRows());
            removeUnusedTagsMenuItem = new ToolStripMenuItem("Remove unused tags", null, (s, e) => RemoveUnusedTagsClick?.Invoke(this, e)) { Visible = false };
            createSeriesMenuItem = new ToolStripMenuItem("Create series", null, (s, e) => CreateSeriesButtonClick?.Invoke(this, e)) { Visible = false };
            gridMenu.Items.Add(removeUnusedTagsMenuItem);
            gridMenu.Items.Add(createSeriesMenuItem);
            ContextMenuStrip = gridMenu;

            Controls.Add(homeTab);
            Dock = DockStyle.Top;
            AutoSize = true;
            ShowCopyButton = false;
            ShowSyncButton = false;
            ShowCrossReferenceButton = false;
            ShowSelectionButton = false;
            ShowAuditTrailButtons = false;
            ShowExtraButton = false;
            ShowSettingsButton = false;
        }

        /// <summary>
        /// A bar whose buttons are set by <paramref name="setButtonStates"/>: it becomes the
        /// identifier's button-state action (Normal priority, so a High one registered for the same
        /// identifier wins) and is applied at once.
        /// </summary>
        public DesignerViewControl(string identifier, Action<DesignerViewControl> setButtonStates)
            : this()
        {
            Identifier = identifier;
            var service = ServiceContainerCF.GetServiceSafe<IDesignerViewControlService>();
            if (service == null || string.IsNullOrEmpty(identifier))
            {
                setButtonStates?.Invoke(this);
                return;
            }

            if (setButtonStates != null)
            {
                service.ReplaceSetButtonStatesAction(identifier, control => setButtonStates((DesignerViewControl)control), ButtonStateActionPriority.Normal);
            }

            service.SetButtonStates(this);
        }

        public event EventHandler ImportButtonClick;
        public event EventHandler ExportButtonClick;
        public event EventHandler SettingButtonClick;
        public event EventHandler ExtraButtonClick;
        public event EventHandler SyncButtonClick;
        public event EventHandler CrossReferenceButtonClick;
        public event EventHandler CreateSeriesButtonClick;
        public event EventHandler RemoveUnusedTagsClick;
        public event EventHandler SelectAllButtonClick;
        public event EventHandler DeselectAllButtonClick;

        /// <summary>Raised before a row is added; a handler that cancels adds the row itself (or none).</summary>
        public event CancelEventHandler AddingNew;

        /// <summary>Raised for each row copied, with the row it was copied to.</summary>
        public event HandleCopyItemEventHandler HandleCopyItem;

        public DropDownButton AddButton { get; }

        public DropDownButton DeleteButton { get; }

        public SimpleButton CopyButton { get; }

        public DropDownButton ImportButton { get; }

        public SimpleButton ExportButton { get; }

        public SimpleButton SettingsButton { get; }

        public SimpleButton ExtraButton { get; }

        public SimpleButton SyncButton { get; }

        public SimpleButton CrossReferenceButton { get; }

        public SimpleButton SelectAllButton { get; }

        public SimpleButton DeselectAllButton { get; }

        public RadioButton FdaRadioButton { get; }

        public RadioButton CircularLoggingRadioButton { get; }

        public System.Windows.Forms.TextBox MaxSizeTextBox { get; }

        public System.Windows.Forms.TextBox FilterTextBox { get; }

        public BarManager AddButtonBarManager { get; }

        public BarManager DeleteButtonBarManager { get; }

        public BarManager ImportButtonBarManager { get; }

        public PopupMenu AddButtonPopupMenu { get; }

        public PopupMenu DeleteButtonPopupMenu { get; }

        public PopupMenu ImportButtonPopupMenu { get; }

        public IDesignerBase DesignerBase { get; set; }

        public object DesignerViewSerializationManager { get; set; }

        public IDesignerLoaderHost DesignerLoaderHost { get; set; }

        /// <summary>The name the button-state actions are keyed by: given to the constructor, else the designed component's type's full name (InitializeDataGridView).</summary>
        public string Identifier { get; private set; }

        /// <summary>The field names of the columns the filter text searches; null: the grid view's (PeldevioGridViewBase.FilteringActivatedColumns).</summary>
        public string[] FilteringActivatedColumns { get; set; }

        /// <summary>The grid the buttons act on; it gets the bar's context menu.</summary>
        public GridControl GridControl
        {
            get { return gridControl; }
            set
            {
                gridControl = value;
                if (gridControl != null)
                {
                    gridControl.Grid.ContextMenuStrip = gridMenu;
                }
            }
        }

        public bool ShowAddButton { get { return AddButton.Visible; } set { AddButton.Visible = value; } }

        public bool ShowDeleteButton { get { return DeleteButton.Visible; } set { DeleteButton.Visible = value; } }

        public bool ShowCopyButton { get { return CopyButton.Visible; } set { CopyButton.Visible = value; } }

        public bool ShowImportExportButtons
        {
            get { return ImportButton.Visible; }
            set { ImportButton.Visible = value; ExportButton.Visible = value; }
        }

        public bool ShowSettingsButton { get { return SettingsButton.Visible; } set { SettingsButton.Visible = value; } }

        public bool ShowExtraButton { get { return ExtraButton.Visible; } set { ExtraButton.Visible = value; } }

        public bool ShowSyncButton { get { return SyncButton.Visible; } set { SyncButton.Visible = value; } }

        public bool ShowCrossReferenceButton { get { return CrossReferenceButton.Visible; } set { CrossReferenceButton.Visible = value; } }

        public bool ShowSelectionButton
        {
            get { return SelectAllButton.Visible; }
            set { SelectAllButton.Visible = value; DeselectAllButton.Visible = value; }
        }

        /// <summary>Shows the audit trail's logging choice (FDA or circular, with its size).</summary>
        public bool ShowAuditTrailButtons
        {
            get { return FdaRadioButton.Visible; }
            set { FdaRadioButton.Visible = value; CircularLoggingRadioButton.Visible = value; MaxSizeTextBox.Visible = value; }
        }

        public bool ShowFilterText
        {
            get { return showFilterText; }
            set { showFilterText = value; FilterTextBox.Visible = value; if (!value) FilterTextBox.Text = string.Empty; }
        }

        public bool ShowRemoveUnusedTagsInContextMenu { get { return removeUnusedTagsMenuItem.Visible; } set { removeUnusedTagsMenuItem.Visible = value; } }

        public bool ShowCreateSeriesInContextMenu { get { return createSeriesMenuItem.Visible; } set { createSeriesMenuItem.Visible = value; } }

        /// <summary>Whether the bar (the home tab with its buttons) is shown.</summary>
        public bool ShowDesignerTabControl { get { return homeTab.Visible; } set { homeTab.Visible = value; } }

        /// <summary>Enables or disables the bar's own buttons and filter text (the controls a view placed on the bar keep their state).</summary>
        public void EnableDisableButtons(bool isEnabled)
        {
            foreach (Control control in new Control[] { AddButton, DeleteButton, CopyButton, ImportButton, ExportButton, SettingsButton, ExtraButton, SyncButton, CrossReferenceButton, SelectAllButton, DeselectAllButton, FilterTextBox })
            {
                control.Enabled = isEnabled;
            }
        }

        /// <summary>Places a view's own control on the bar.</summary>
        public void InjectToHomeTab(Control control)
        {
            homeTab.Controls.Add(control);
        }

        /// <summary>Takes the designed component's type as the identifier and lets the registered action set the buttons.</summary>
        public void InitializeDataGridView(object designer)
        {
            DesignerBase = designer as IDesignerBase ?? DesignerBase;
            if (string.IsNullOrEmpty(Identifier))
            {
                Identifier = (designer as ComponentDesigner)?.Component?.GetType().FullName;
            }

            ServiceContainerCF.GetServiceSafe<IDesignerViewControlService>()?.SetButtonStates(this);
        }

        /// <summary>Adds a row to the grid, unless an AddingNew handler cancels (it then adds the row itself).</summary>
        public void AddRow()
        {
            var args = new CancelEventArgs();
            AddingNew?.Invoke(this, args);
            if (!args.Cancel)
            {
                (gridControl?.MainView as DevExpress.XtraGrid.Views.Base.ColumnView)?.AddNewRow();
            }
        }

        public void DeleteSelectedRows()
        {
            (gridControl?.MainView as DevExpress.XtraGrid.Views.Base.ColumnView)?.DeleteSelectedRows();
        }

        /// <summary>Adds one row per selected row; HandleCopyItem handlers copy the values into it.</summary>
        public void CopySelectedRows()
        {
            if (!(gridControl?.MainView is DevExpress.XtraGrid.Views.Base.ColumnView view))
            {
                return;
            }

            foreach (var source in view.GetSelectedRows().Select(view.GetRow).Where(row => row != null).ToList())
            {
                int before = view.RowCount;
                view.AddNewRow();
                if (view.RowCount > before)
                {
                    int rowHandle = view.FocusedRowHandle;
                    HandleCopyItem?.Invoke(new HandleCopyItemArgs(source, view.GetRow(rowHandle), view.GetDataSourceRowIndex(rowHandle)));
                }
            }
        }

        /// <summary>Hides the rows none of whose filtered columns (FilteringActivatedColumns, or all) shows the filter text.</summary>
        private void ApplyFilter()
        {
            var grid = gridControl?.Grid;
            if (grid == null)
            {
                return;
            }

            string text = FilterTextBox.Text.Trim();
            var columns = FilteringActivatedColumns ?? (gridControl as PeldevioGridControl)?.GridView?.FilteringActivatedColumns;
            var currencyManager = grid.DataSource != null ? (CurrencyManager)BindingContext[grid.DataSource, grid.DataMember] : null;
            currencyManager?.SuspendBinding();
            if (text.Length > 0)
            {
                // the current row cannot be hidden
                grid.CurrentCell = null;
            }

            try
            {
                foreach (DataGridViewRow row in grid.Rows)
                {
                    if (row.IsNewRow)
                    {
                        continue;
                    }

                    bool visible = text.Length == 0 || row.Cells.Cast<DataGridViewCell>()
                        .Where(cell => columns == null || columns.Length == 0 || columns.Contains(grid.Columns[cell.ColumnIndex].DataPropertyName))
                        .Any(cell => (cell.FormattedValue?.ToString() ?? string.Empty).IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0);
                    if (row.Visible != visible)
                    {
                        row.Visible = visible;
                    }
                }
            }
            finally
            {
                currencyManager?.ResumeBinding();
            }
        }

        private T NewButton<T>(string text, EventHandler click)
            where T : SimpleButton, new()
        {
            var button = new T { Text = text, AutoSize = true };
            button.Click += click;
            homeTab.Controls.Add(button);
            return button;
        }

        /// <summary>The focused row's object of the grid's main view, or null.</summary>
        public object GetSelectedItem()
        {
            var view = gridControl?.MainView as DevExpress.XtraGrid.Views.Base.ColumnView;
            return view?.GetRow(view.FocusedRowHandle);
        }
    }
}
