/*
 * A grid-based designer view that edits the LogItems list of an IDataLogger root component.
 * InitializeComponent builds the grid, its columns and its editors. InitializeView then binds a
 * shared binding source to the logger's LogItems. Rows added through that binding source get their
 * item from the root designer and a field name that no other row uses. Edits in the Name column
 * are checked in ValidatingEditor, which may also copy the new name into the item's field name.
 */
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Attributes;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DataSourcesObservers;
using DataItemBrowseControl = Peldevio.ApplicationFramework.Controls.DataItemBrowseControl;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Controls.Grid;
using Peldevio.ApplicationFramework.Controls.Grid.Editors;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.DataLogger
{
    [HelpID("functions.html#data-logger-function")]
    public class DataLoggerDesignerView : CaptionDesignerViewBase
    {
        private const string COLUMN_NAME = "Name";

        /// <summary>
        /// Only read through Value in InitializeView, so the service is not touched while the view
        /// is being constructed.
        /// </summary>
        private readonly ILazy<IDesignerViewControlService> designerViewControlService;

        #region Designer-generated fields

        private IContainer components;

        private IDataLogger dataLogger;

        private DesignerViewControl designerViewControl;

        private PeldevioGridControl grid;

        private GloballyAvailableDataSourcesObserver globalDataSourcesObserver;

        private DataItemBrowseControl.DevExpress.DataConnectionGridCombobox gridDataConnectionComboBox;

        private RepositoryItemTextEdit repositoryItemTextEditName;

        private PeldevioGridCellSelectionView gridView;

        private RepositoryItemExpressionButtonEdit colDataConnection_RepositoryItemButtonEdit;

        private PeldevioGridColumn colName;

        private PeldevioGridColumn colDataConnection;
        private PeldevioGridColumn colDataBaseFieldName;

        #endregion Designer-generated fields

        /// <summary>
        /// Resolves the lazy service from the global service container; the other constructor lets
        /// a caller pass its own.
        /// </summary>
        public DataLoggerDesignerView()
            : this(ServiceContainerCF.GetServiceLazy<IDesignerViewControlService>())
        {
        }

        public DataLoggerDesignerView(ILazy<IDesignerViewControlService> designerViewControlService)
        {
            InitializeComponent();
            // Filters on this column compare the shown text instead of the underlying expression
            // value.
            colDataConnection.FilterMode = ColumnFilterMode.DisplayText;
            // The grid only exists once InitializeComponent has run, so the handler can only be
            // attached after that call.
            grid.GridView.ValidatingEditor += gridView_ValidatingEditor;
            this.designerViewControlService = designerViewControlService;
        }

        public IDataLogger DataLogger
        {
            get { return dataLogger; }
            private set { dataLogger = value; }
        }

        /// <summary>
        /// Turning this off stops the binding source from adding rows, so AddingNewHandler is not
        /// reached for user-added rows.
        /// </summary>
        public bool AllowCreateNewRow
        {
            get { return DesignerBindingSource.AllowNew; }
            set { DesignerBindingSource.AllowNew = value; }
        }

        protected override void InitializeView()
        {
            base.InitializeView();
            // When the root component is not an IDataLogger, the view stays unbound and keeps no
            // handlers.
            DataLogger = DesignerHost.RootComponent as IDataLogger;
            if (DataLogger == null)
                return;
            // RootDesigner here is this class's own property, so the value passed is null when the
            // base designer is not a DataLoggerRootDesigner.
            designerViewControl.InitializeDataGridView(RootDesigner);
            // Only an empty Guid is replaced, so a logger that already has one keeps it across
            // reloads.
            if (Guid.Empty.Equals(DataLogger.Guid))
                DataLogger.Guid = Guid.NewGuid();
            // The logger's name is kept in step with the root component's site name.
            DataLogger.Name = DesignerHost.RootComponent.Site.Name;
            // DataSource and DataMember are set, and AddingNew is hooked up, before the grid is
            // bound, so the grid sees the LogItems list from the start.
            DesignerBindingSource.DataSource = DataLogger;
            DesignerBindingSource.DataMember = nameof(DataLogger.LogItems);
            DesignerBindingSource.AddingNew += AddingNewHandler;
            designerViewControlService.Value.SetButtonStates(designerViewControl);
            grid.DataSource = DesignerBindingSource;
        }

        public override ContextMenuStrip ContextMenuStrip
        {
            get { return designerViewControl.ContextMenuStrip; }
        }

        #region TextBox

        /// <summary>
        /// True when any row's DatabaseFieldName equals name by ordinary string equality; false for
        /// an empty list.
        /// </summary>
        private bool UsingDatabaseFieldName(string name)
        {
            return DesignerBindingSource.Cast<LogItem>().Any(a => a.DatabaseFieldName == name);
        }

        /// <summary>
        /// Returns the prefix followed by the smallest number from 1 upward that no row in the
        /// binding source already uses as its field name, e.g. "LogItem1", then "LogItem2" once
        /// that one is taken. Matching is exact and case-sensitive.
        /// </summary>
        private string GenerateNewNameForDataBase(string newDatabaseName)
        {
            string newName = string.Empty;
            int count = 1;
            var unusedName = false;
            // Tries 1, 2, 3 and so on until a free name turns up. For example, with rows
            // "LogItem1" and "LogItem3", 1 is taken and 2 is free, so "LogItem2" is returned. The
            // loop ends because the list is finite.
            while (unusedName == false)
            {
                newName = newDatabaseName + count.ToString();
                if (UsingDatabaseFieldName(newName) == false)
                    unusedName = true;
                count++;
            }
            return newName;
        }

        /// <summary>
        /// Hides the base property with a cast, giving null for any other designer type; callers
        /// check for that null.
        /// </summary>
        private new DataLoggerRootDesigner RootDesigner => base.RootDesigner as DataLoggerRootDesigner;

        #endregion TextBox

        #region View command handlers

        /// <summary>
        /// When RootDesigner is null, e.NewObject is left unset.
        /// </summary>
        private void AddingNewHandler(object sender, AddingNewEventArgs e)
        {
            if (RootDesigner == null)
                return;
            // A new row is created as a child of the last existing item, or as a fresh item when
            // the list is empty, and then gets a field name no other row uses.
            var last = GetLastItem(DesignerBindingSource) as LogItem;
            LogItem newItem = last == null ? RootDesigner.CreateLogItem() : RootDesigner.CreateLogItemFrom(last);
            // The new item is not in the binding source yet. Its own field name, which may have
            // been copied from the last item, therefore does not count as taken when the unique
            // name is generated.
            e.NewObject = newItem;

            // The prefix is the runtime type name of the new item, so a derived item type gives
            // its own prefix.
            newItem.DatabaseFieldName = GenerateNewNameForDataBase(newItem.GetType().Name);
        }
        #endregion View command handlers

        /// <summary>
        /// Wired to SettingButtonClick in InitializeComponent.
        /// </summary>
        private void designerViewControl_SettingButtonClick(object sender, EventArgs e)
        {
            ShowPropertySettings(null);
        }

        #region Grid

        private void gridView_ValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
        {
            // This runs before the sender check, so it reads e.Value for every column's edit.
            string newName = Convert.ToString(e.Value);
            if (!(sender is GridView view))
                return;
            // Only edits in the Name column are checked here. This literal has to match
            // colName.FieldName.
            if (view.FocusedColumn.FieldName != "Name")
                return;
            // Uses the grid's selected object rather than the focused row. With no LogItem
            // selected, the edit is not checked.
            LogItem selectedItem = grid.GetSelectedObject() as LogItem;
            if (selectedItem == null)
                return;
            // Renaming an item to its current name, compared ordinally, skips every check, so an
            // unchanged name that is now reserved still passes.
            if (!selectedItem.Name.Equals(newName, StringComparison.Ordinal))
            {
                // Default message, used unless IsValidName supplies a more specific one.
                string textKey = TextsIde.NameIsReservedOrContainsInvalidChars;
                // IsValidName may replace textKey with a more specific message, which then becomes
                // the error text shown in the editor.
                if (RootDesigner.IsValidName(selectedItem.Name, newName, ref textKey) == false)
                {
                    e.Valid = false;
                    e.ErrorText = textKey;
                }
                else if (DataLoggerStorageReservedNameHelper.IsReservedName(newName))
                {
                    e.Valid = false;
                    e.ErrorText = TextsIde.ReservedName;
                }
                else
                {
                    e.Valid = true;
                    // The field name only follows the item name while the two are equal or the
                    // field name is empty. A field name that was set on its own is kept when the
                    // item is renamed.
                    if (!string.IsNullOrEmpty(selectedItem.DatabaseFieldName) && selectedItem.Name != selectedItem.DatabaseFieldName)
                        return;

                    // For example, an item named "Temp" whose field name is also "Temp" becomes
                    // "Pressure" in both. A field name such as "T_col" stays as it is.
                    selectedItem.DatabaseFieldName = newName;
                }
            }
        }

        #endregion Grid

        #region Designer generated code

        /// <summary>
        /// components owns the grid, which is created with components as its container. It is
        /// disposed only on an explicit dispose, not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each editor and the grid are wrapped in BeginInit and EndInit, so their settings are
        /// applied together. colName's FieldName "Name" is the value that gridView_ValidatingEditor
        /// compares against. The two SetChildIndex calls at the end leave grid at index 0 and
        /// designerViewControl at index 1.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DataLoggerDesignerView));
            globalDataSourcesObserver = new GloballyAvailableDataSourcesObserver();
            gridDataConnectionComboBox = new DataItemBrowseControl.DevExpress.DataConnectionGridCombobox();
            designerViewControl = new DesignerViewControl("Peldevio.ApplicationFramework.Tools.DataLogger.DataLoggerDesignerView", (control) => control.ShowSettingsButton = true);
            grid = new PeldevioGridControl(components);
            gridView = new PeldevioGridCellSelectionView();
            colName = new PeldevioGridColumn();
            repositoryItemTextEditName = new RepositoryItemTextEdit();
            colDataConnection = new PeldevioGridColumn();
            colDataBaseFieldName = new PeldevioGridColumn();
            colDataConnection_RepositoryItemButtonEdit = new RepositoryItemExpressionButtonEdit();
            ((ISupportInitialize)gridDataConnectionComboBox).BeginInit();
            ((ISupportInitialize)grid).BeginInit();
            ((ISupportInitialize)gridView).BeginInit();
            ((ISupportInitialize)repositoryItemTextEditName).BeginInit();
            ((ISupportInitialize)colDataConnection_RepositoryItemButtonEdit).BeginInit();
            SuspendLayout();
            AutoScaleMode = AutoScaleMode.Font;
            AutoScaleDimensions = CurrentAutoScaleDimensions;
            //
            // gridDataConnectionComboBox
            //
            resources.ApplyResources(gridDataConnectionComboBox, "gridDataConnectionComboBox");
            gridDataConnectionComboBox.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            gridDataConnectionComboBox.CloseOnLostFocus = false;
            gridDataConnectionComboBox.CloseOnOuterMouseClick = false;
            gridDataConnectionComboBox.Name = "gridDataConnectionComboBox";
            gridDataConnectionComboBox.TextEditStyle = TextEditStyles.Standard;
            gridDataConnectionComboBox.DataSourcesObserver = globalDataSourcesObserver;
            //
            // designerViewControl
            //
            resources.ApplyResources(designerViewControl, "designerViewControl1");
            designerViewControl.DesignerBase = null;
            designerViewControl.DesignerViewSerializationManager = null;
            designerViewControl.GridControl = grid;
            designerViewControl.Name = "designerViewControl1";
            designerViewControl.ShowExtraButton = false;
            designerViewControl.ShowImportExportButtons = false;
            designerViewControl.ShowSettingsButton = false;
            designerViewControl.SettingButtonClick += designerViewControl_SettingButtonClick;
            //
            // grid
            //
            grid.AllowAddNewRow = true;
            grid.AllowDeleteRow = true;
            grid.AllowEditRow = true;
            grid.AutoCommitAllRows = false;
            resources.ApplyResources(grid, "grid");
            grid.EmbeddedNavigator.Name = "";
            grid.MainView = gridView;
            grid.Name = "grid";
            grid.RepositoryItems.AddRange(new RepositoryItem[] { repositoryItemTextEditName, gridDataConnectionComboBox, colDataConnection_RepositoryItemButtonEdit });
            grid.ViewCollection.AddRange(new BaseView[] { gridView });
            // 
            // gridView
            // 
            gridView.Appearance.EvenRow.BackColor = Color.FromArgb(50, 240, 240, 240);
            gridView.Appearance.EvenRow.BackColor2 = Color.GhostWhite;
            gridView.Appearance.EvenRow.GradientMode = LinearGradientMode.ForwardDiagonal;
            gridView.Appearance.EvenRow.Options.UseBackColor = true;
            gridView.Appearance.FocusedCell.BackColor = Color.FromArgb(51, 153, 255);
            gridView.Appearance.FocusedCell.ForeColor = Color.FromArgb(255, 255, 255);
            gridView.Appearance.FocusedCell.Options.UseBackColor = true;
            gridView.Appearance.FocusedCell.Options.UseForeColor = true;
            gridView.Appearance.FocusedRow.ForeColor = Color.FromArgb(255, 255, 255);
            gridView.Appearance.FocusedRow.Options.UseBackColor = true;
            gridView.Appearance.FocusedRow.Options.UseForeColor = true;
            gridView.Appearance.SelectedRow.BackColor = Color.FromArgb(51, 102, 204);
            gridView.Appearance.SelectedRow.ForeColor = Color.FromArgb(255, 255, 255);
            gridView.Appearance.SelectedRow.Options.UseBackColor = true;
            gridView.Appearance.SelectedRow.Options.UseForeColor = true;
            gridView.AutoCommitAllRows = false;
            gridView.Columns.AddRange(new GridColumn[] { colName, colDataConnection, colDataBaseFieldName });
            gridView.FireSelectionDoneOnDoubleClick = false;
            gridView.GridControl = grid;
            gridView.Name = "gridView";
            gridView.OptionsView.ShowButtonMode = ShowButtonModeEnum.ShowForFocusedRow;
            //
            // colName
            //
            resources.ApplyResources(colName, "colName");
            colName.ColumnEdit = repositoryItemTextEditName;
            colName.CustomDataType = null;
            colName.FieldName = "Name";
            colName.Name = "colName";
            colName.SortMode = ColumnSortMode.Custom;
            //
            // repositoryItemTextEditName
            //
            resources.ApplyResources(repositoryItemTextEditName, "repositoryItemTextEditName");
            repositoryItemTextEditName.Name = "repositoryItemTextEditName";
            //
            // colDataConnection
            //
            resources.ApplyResources(colDataConnection, "colDataConnection");
            colDataConnection.ColumnEdit = gridDataConnectionComboBox;
            colDataConnection.CustomDataType = null;
            colDataConnection.FieldName = "DataConnectionMemberExpression";
            colDataConnection.Name = "colDataConnection";
            //
            // colDataBaseFieldName
            //
            resources.ApplyResources(colDataBaseFieldName, "colDataBaseFieldName");
            colDataBaseFieldName.ColumnEdit = colDataConnection_RepositoryItemButtonEdit;
            colDataBaseFieldName.CustomDataType = null;
            colDataBaseFieldName.FieldName = "DataBaseFieldName";
            colDataBaseFieldName.Name = "colDataBaseFieldName";
            //
            // colDataConnection_RepositoryItemButtonEdit
            //
            resources.ApplyResources(colDataConnection_RepositoryItemButtonEdit, "colDataConnection_RepositoryItemButtonEdit");
            colDataConnection_RepositoryItemButtonEdit.Buttons.AddRange(new EditorButton[] { new EditorButton() });
            colDataConnection_RepositoryItemButtonEdit.Name = "colDataConnection_RepositoryItemButtonEdit";
            //
            // DataLoggerDesignerView
            //
            resources.ApplyResources(this, "$this");
            Controls.Add(grid);
            Controls.Add(designerViewControl);
            Name = "DataLoggerDesignerView";
            Controls.SetChildIndex(designerViewControl, 0);
            Controls.SetChildIndex(grid, 0);
            ((ISupportInitialize)gridDataConnectionComboBox).EndInit();
            ((ISupportInitialize)grid).EndInit();
            ((ISupportInitialize)gridView).EndInit();
            ((ISupportInitialize)repositoryItemTextEditName).EndInit();
            ((ISupportInitialize)colDataConnection_RepositoryItemButtonEdit).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion Designer generated code
    }
}
