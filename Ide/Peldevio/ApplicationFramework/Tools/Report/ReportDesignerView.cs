using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Controls.Grid;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Reporting;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Reporting;
using DevExpress.Utils.Extensions;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;

namespace Peldevio.ApplicationFramework.Tools.Report
{
    using Core.Controls.Api.Attributes;

    /// <summary>
    /// A view to design the reports.
    /// </summary>
    [HelpID("functions.html#reports-function")]
    public class ReportDesignerView : CaptionDesignerViewBase
    {
        #region Fields

        /// <summary> Model list for bindingsource.</summary>
        internal BindingList<ReportViewModel> _reportViewModels;

        private IContainer components;
        private PeldevioGridControl _reportViewsGrid;
        private PeldevioGridControl _reportDBQueriesGrid;
        private XtraTabPage _reportTabPage;
        private XtraTabPage _queryTabPage;
        private DesignerViewControl _reportViewsDesignerControl;
        private DesignerViewControl _reportDBQueriesDesignerControl;
        private EmptyFromStartGridCellSelectionView _reportViewsGridView;
        private EmptyFromStartGridCellSelectionView _reportDBQueriesView;
        private PeldevioGridColumn _reportViewNameColumn;
        private PeldevioGridColumn _reportViewFileNameColumn;
        private PeldevioGridColumn _reportViewFormatColumn;
        private PeldevioGridColumn _reportDBQueriesNameColumn;
        private PeldevioGridColumn _reportDBQueriesDatabaseColumn;
        private PeldevioGridColumn _reportDBQueriesTextColumn;
        private RepositoryItemTextEdit _reportGridTextEditRepositoryItem;
        private RepositoryItemButtonEdit _reportGridButtonEditRepositoryItem;
        private RepositoryItemButtonEdit _reportViewFormatComboBoxRepositoryItem;
        private RepositoryItemButtonEdit _reportDBQueriesComboBoxRepositoryItem;
        private XtraTabControl _finalTabControl;

        /// <summary> Model list for bindingsource.</summary>
        internal BindingList<ReportQueryViewModel> _reportDbQueryViewModels = new BindingList<ReportQueryViewModel>();
        #endregion

        // Constructor.................................
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportDesignerView"/> class.
        /// </summary>
        public ReportDesignerView()
        {
            this.InitializeComponent();
        }

        #endregion

        // Initialize..................................
        #region InitializeView

        /// <summary>
        /// Initialize View. Called from BaseView constructor.
        /// </summary>
        protected override void InitializeView()
        {
            // The base view must be initialised before the designer and its report lists are used
            // below.
            base.InitializeView();

            this.InitializeViewModel();
            this._reportViewsDesignerControl.AddingNew += this.NameViewGrid_AddingNew;
            this._reportViewsGridView.DeletingRow += this.OnDeletingViewsGridRow;
            this._reportDBQueriesView.DeletingRow += this.OnDeletingDBQueriesGridRow;
            this._reportDBQueriesDesignerControl.AddingNew += this.DbstatementsGrid_AddingNew;
            this._reportDBQueriesView.CellValueChanged += this.OnDbstatementsGridCellValueChanged;
            this._reportDBQueriesView.ValidatingEditor += this.OnDbstatementsGridValidatingEditor;
            this._finalTabControl.SelectedPageChanged += this.OnTabPageChanged;
        }

        /// <summary>
        /// Initializes view model.
        /// </summary>
        void InitializeViewModel()
        {
            // Init ReportViewModel
            this._reportViewModels = new BindingList<ReportViewModel>();
            // The view models are built before the list is bound, so the grid gets the full list
            // on its first bind.
            this.Designer.AvailableReports.ReportItems.ForEach(this.AddReport);
            this._reportViewsGrid.DataSource = this._reportViewModels;

            // Init StatementViewModel
            this._reportDbQueryViewModels = new BindingList<ReportQueryViewModel>();
            this.Designer.AvailableReports.ReportQueryItems.ForEach(this.AddStatement);
            // Subscribe only after the initial fill, otherwise queries added by the loop above
            // would be mirrored twice.
            this.Designer.AvailableReports.ReportQueryItems.ListChanged += this.OnReportQueryItemsListChanged;

            this._reportDBQueriesGrid.DataSource = this._reportDbQueryViewModels;

            // Refresh after list change.
            { 
                // As with the queries, the subscription comes after the initial report view models
                // exist, so existing reports are not added again.
                this.Designer.AvailableReports.ReportItems.ListChanged += this.OnReportItemsListChanged;
            }
        }

        /// <summary>
        /// Adds a view model for the report.
        /// </summary>
        /// <param name="report">The report.</param>
        void AddReport(IReport report)
        {
            this._reportViewModels.Add(new ReportViewModel(report));
        }

        /// <summary>
        /// Adds a view model for the query.
        /// </summary>
        /// <param name="statement">The query.</param>
        void AddStatement(ReportQuery statement)
        {
            this._reportDbQueryViewModels.Add(new ReportQueryViewModel(statement));
        }

        #endregion

        // (un)Subscribe events........................
        #region (un)Subscribing.

        /// <summary>
        /// Gets the report designer.
        /// This is the caller of this view.
        /// </summary>
        protected ReportRootDesigner Designer => (ReportRootDesigner)this.RootDesigner;

        /// <summary>
        /// Called when a cell value of the query grid has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CellValueChangedEventArgs"/> instance containing the event data.</param>
        void OnDbstatementsGridCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Negative row handles are rows with no data item behind them, such as the new-item
            // row, so they are ignored. Only edits to the query name are checked here.
            if (e.RowHandle < 0 || e.Column.FieldName != "Name")
            {
                return;
            } // If.

            string newName = e.Value.ToString();
            int rowHandle = e.RowHandle;
            // The list index stands in for the grid row handle, so a row is skipped only while the
            // query list and the grid rows keep the same order. Both lists are filled in the same
            // order at start, and later additions are appended to both.
            bool nameExists = this.Designer.AvailableReports.ReportQueryItems
                .Where((query, index) => index != rowHandle)
                .Any(query => query.Name == newName);

            if (nameExists)
            {
                // This is thrown from inside the grid's event, so it reaches whatever code raised
                // CellValueChanged. It does not come back as a validation message.
                throw new ArgumentException(TextsIde.QueryWithSameNameExist);
            } // If.
        }

        /// <summary>
        /// Validates the query name entered in the query grid.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="BaseContainerValidateEditorEventArgs"/> instance containing the event data.</param>
        void OnDbstatementsGridValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
        {
            var gridView = sender as GridView;
            // A null editor value is let through without the blank check. Only the name column is
            // validated. The sender is taken to be a GridView, and the "as" cast yields null for
            // any other view.
            if (gridView.FocusedColumn.FieldName != "Name" || e.Value == null)
            {
                return;
            } // If.

            // The entered text is trimmed before both checks, so "  " is rejected as blank rather
            // than as a duplicate.
            string name = e.Value.ToString().Trim();
            if (string.IsNullOrWhiteSpace(name))
            {
                e.Valid = false;
                e.ErrorText = TextsIde.QueryNameEmptyWhitespace;
                return;
            } // If.

            // Names are compared ignoring case and surrounding whitespace, so " Sales " and
            // "sales" count as the same. Every query in the list is checked, including the one
            // behind the row being edited.
            if (this.Designer.AvailableReports.ReportQueryItems.Any(query => string.Equals(query.Name.Trim(), name, StringComparison.OrdinalIgnoreCase)))
            {
                e.Valid = false;
                e.ErrorText = TextsIde.QueryWithSameNameExist;
                return;
            } // If.

            e.Valid = true;
            // Column errors are cleared only after both checks pass, so an earlier error text
            // stays visible until a valid name is entered.
            gridView.ClearColumnErrors();
        }

        /// <summary>
        /// Refreshes the grid of the selected tab page.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="TabPageChangedEventArgs"/> instance containing the event data.</param>
        void OnTabPageChanged(object sender, TabPageChangedEventArgs e)
        {
            // Each tab's grid is re-laid out and rebound when its page is shown, so changes made
            // while the page was hidden become visible.
            if (e.Page == this._reportTabPage)
            {
                this._reportViewsGridView.LayoutChanged();
                this._reportViewsGrid.RefreshDataSource();
                this._reportViewsGrid.Refresh();
            }
            else if (e.Page == this._queryTabPage)
            {
                this._reportDBQueriesView.LayoutChanged();
                this._reportDBQueriesGrid.RefreshDataSource();
                this._reportDBQueriesGrid.Refresh();
            } // If.
        }

        /// <summary>
        /// Called when [report query items list changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="ListChangedEventArgs"/> instance containing the event data.</param>
        void OnReportQueryItemsListChanged(object sender, ListChangedEventArgs args)
        {
            // Only additions are mirrored into the view models. Removals and other changes are not
            // handled here.
            if (args.ListChangedType != ListChangedType.ItemAdded)
            {
                return;
            } // If.

            // The model is read at NewIndex, but the view model is always appended at the end. The
            // two lists stay aligned only while additions arrive at the end of the source list.
            var statement = this.Designer.AvailableReports.ReportQueryItems[args.NewIndex];
            this._reportDbQueryViewModels.Add(new ReportQueryViewModel(statement));
        }

        /// <summary>
        /// Called when [report items list changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="ListChangedEventArgs"/> instance containing the event data.</param>
        void OnReportItemsListChanged(object sender, ListChangedEventArgs args)
        {
            if (args.ListChangedType != ListChangedType.ItemAdded)
            {
                return;
            } // If.

            // Same rule as for queries: the report is read at NewIndex and its view model is
            // appended at the end of the bound list.
            var report = this.Designer.AvailableReports.ReportItems[args.NewIndex];
            this._reportViewModels.Add(new ReportViewModel(report));
        }

        /// <summary>
        /// Called when viewGrid adding new.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="CancelEventArgs"/> instance containing the event data.</param>
        void NameViewGrid_AddingNew(object sender, CancelEventArgs args)
        {
            // The grid's own blank row is cancelled. The new report row appears instead through
            // the ItemAdded notification raised when the designer adds the report.
            args.Cancel = true;
            // The result is an empty string when there is no designer or the dialog returns false.
            // That empty string is still passed to NewReport.
            var result = this.ShowNewExcelFileDialog();
            this.Designer.AddReport(result);
        }

        void DbstatementsGrid_AddingNew(object sender, CancelEventArgs e)
        {
            // This add is not cancelled, so the grid's own add proceeds after the designer has
            // created the statement.
            this.Designer.AddQuery();
        }

        /// <summary>
        /// Called when viewGrid deleting.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="CancelEventArgs"/> instance containing the event data.</param>
        void OnDeletingViewsGridRow(object sender, CancelEventArgs args)
        {
            // Selected rows with an empty file name are not removed from the designer here.
            var models = this._reportViewsGrid.GetSelectedObjects().Cast<ReportViewModel>().Where(x => !string.IsNullOrEmpty(x.FileName));
            models.Each(
                modelView =>
                {
                    // The designer removes the report before it leaves the report list. The
                    // designer call therefore still sees the report as present.
                    this.Designer.FlagReportForDeletion(modelView.Model);
                    this.Designer.AvailableReports.ReportItems.Remove(modelView.Model);
                });
        }

        /// <summary>
        /// Called when [statement grid deleting].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CancelEventArgs"/> instance containing the event data.</param>
        void OnDeletingDBQueriesGridRow(object sender, CancelEventArgs e)
        {
            // Remove statement and delete it in model also
            this._reportDBQueriesGrid.GetSelectedObjects().Cast<ReportQueryViewModel>()
                .Each(statementView => this.Designer.AvailableReports.ReportQueryItems.Remove(statementView.Model));
        }

        /// <summary>
        /// Shows the new excel file dialog.
        /// </summary>
        /// <returns></returns>
        string ShowNewExcelFileDialog()
        {
            if (this.Designer == null)
            {
                return string.Empty;
            } // If.

            // Open the report dialog to get the report filename
            ReportDialog reportDialog = new ReportDialog { DataContext = new ReportDialogViewModel() };
            bool? dialogResult = reportDialog.ShowDialog();

            // ShowDialog returns a nullable bool. Only an explicit false counts as cancel, so a
            // null result still reads the path from the dialog's view model.
            if (dialogResult == false)
            {
                return string.Empty;
            } // If.

            // Returns the file path entered in the dialog.
            var filename = ((ReportDialogViewModel)reportDialog.DataContext).ExcelFilePath;
            return filename;
        }


        /// <summary>
        /// Called when [filename click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ButtonPressedEventArgs"/> instance containing the event data.</param>
        void OnFileNameClick(object sender, ButtonPressedEventArgs e)
        {
            // The dialog is shown before the selection is checked. If no report row is selected,
            // the chosen path is discarded.
            var filename = this.ShowNewExcelFileDialog();

            // Get the selected object.
            var modelView = this._reportViewsGrid.GetSelectedObject() as ReportViewModel;
            if (modelView == null)
            {
                return;
            } // If.

            // An empty path means the dialog was cancelled or there is no designer. The report
            // file is then left unchanged.
            if (string.IsNullOrEmpty(filename))
            {
                return;
            } // If.

            IReport report = modelView.Model;
            this.Designer.UpdateReport(report, filename);
            // The row is refreshed so the new file name shows without waiting for the data source
            // to be refreshed.
            this._reportViewsGridView.UpdateCurrentRow();
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Handlers are unsubscribed only when components exist. These are created in
                // InitializeGridComponents, so a view built through the constructor always has
                // them.
                if (this.components != null)
                {
                    // UnSubscribing events.
                    if (this.Designer.AvailableReports != null)
                    {
                        // Detaching from the shared report lists keeps them from calling back into
                        // a disposed view.
                        this.Designer.AvailableReports.ReportItems.ListChanged -= this.OnReportItemsListChanged;
                        this.Designer.AvailableReports.ReportQueryItems.ListChanged -= this.OnReportQueryItemsListChanged;
                    } // If.

                    // Disposing the container disposes both grids created with it. The handlers
                    // below are removed from views and controls that are not in the container.
                    this.components.Dispose();

                    if (this._reportViewsDesignerControl != null)
                    {
                        this._reportViewsDesignerControl.AddingNew -= this.NameViewGrid_AddingNew;
                    } // If.

                    if (this._reportViewsGridView != null)
                    {
                        this._reportViewsGridView.DeletingRow -= this.OnDeletingViewsGridRow;
                    } // If.

                    this._finalTabControl.SelectedPageChanged -= this.OnTabPageChanged;

                    if (this._reportDBQueriesDesignerControl != null)
                    {
                        this._reportDBQueriesDesignerControl.AddingNew -= this.DbstatementsGrid_AddingNew;
                    } // If.

                    if (this._reportDBQueriesView != null)
                    {
                        this._reportDBQueriesView.DeletingRow -= this.OnDeletingDBQueriesGridRow;
                    } // If.
                }
            }

            // The base class is disposed last, after this view's handlers and components are
            // released.
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            this.CreateComponents();

            var initializables = new List<ISupportInitialize>
            {
                (ISupportInitialize)this._reportViewsGrid,
                (ISupportInitialize)this._reportViewsGridView,
                (ISupportInitialize)this._reportGridTextEditRepositoryItem,
                (ISupportInitialize)this._reportGridButtonEditRepositoryItem
            };
            initializables.Add((ISupportInitialize)this._reportDBQueriesGrid);
            initializables.Add((ISupportInitialize)this._reportDBQueriesView);
            BeginInit(initializables.ToArray());

            this.SuspendLayout();

            // Setup
            this.InitializeReportTab();
            this.InitializeQueryTab();
            this.InitializeGridViews();
            this.SetExcelGridColumnColumnsProperties();
            this.SetDbstatementsGridColumnsProperties();
            this.SetButtonProperties();
            this.InitializeProperties();
            this.AddControls();

            this.EndInit(initializables.ToArray());

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Creates the components of the view.
        /// </summary>
        void CreateComponents()
        {
            // The grid components come first because they create the components container. The
            // grids are registered with that container, which Dispose relies on.
            this.InitializeGridComponents();
            this.InitializeRepositoryComponents();
            this.InitializeXtraTabControls();
        }

        /// <summary>
        /// Creates grids, grid views, columns and editors.
        /// </summary>
        void InitializeGridComponents()
        {
            this.components = new Container();
            this._reportViewsGrid = new PeldevioGridControl(this.components);
            this._reportDBQueriesGrid = new PeldevioGridControl(this.components);
            this._reportViewsGridView = new EmptyFromStartGridCellSelectionView();
            this._reportDBQueriesView = new EmptyFromStartGridCellSelectionView();
            this._reportViewNameColumn = new PeldevioGridColumn();
            this._reportViewFileNameColumn = new PeldevioGridColumn();
            this._reportViewFormatColumn = new PeldevioGridColumn();
            this._reportDBQueriesNameColumn = new PeldevioGridColumn();
            this._reportDBQueriesDatabaseColumn = new PeldevioGridColumn();
            this._reportDBQueriesTextColumn = new PeldevioGridColumn();
            this._reportGridTextEditRepositoryItem = new RepositoryItemTextEdit();
            this._reportGridButtonEditRepositoryItem = new RepositoryItemButtonEdit();
        }

        /// <summary>
        /// Initialize repository components. (combo-boxes)
        /// </summary>
        void InitializeRepositoryComponents()
        {
            // Format combobox
            {
                // This combo box and the database combo box below are not added to either grid's
                // RepositoryItems. They are referenced only through ColumnEdit.
                var repComboBox = new RepositoryItemComboBox();

                repComboBox.Items.Add(TextsIde.ReportFormatExcel);
                repComboBox.Items.Add(TextsIde.ReportFormatBoth);
                repComboBox.Items.Add(TextsIde.ReportFormatPdf);
                this._reportViewFormatComboBoxRepositoryItem = repComboBox;
            }

            // Statements combobox
            {
                var repComboBox = new RepositoryItemComboBox();

                repComboBox.Items.Add("Default");
                // The second choice is the alias held in DatabaseAliasName. "Default" is the only
                // fixed text in the list.
                repComboBox.Items.Add(DatabaseAliasName);
                this._reportDBQueriesComboBoxRepositoryItem = repComboBox;
            }
        }

        /// <summary>
        /// Initialize XtraTabControls
        /// </summary>
        void InitializeXtraTabControls()
        {
            this._finalTabControl = new XtraTabControl();

            // Tab control
            {
                this.Controls.Add(this._finalTabControl);
                this._finalTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            }
        }

        /// <summary>
        /// Sets grid properties.
        /// </summary>
        /// <param name="grid">Instance of grid.</param>
        void SetGridProperties(GridControl grid)
        {
            // With Dock set to Fill, the location and size below are replaced by the docked bounds
            // at layout time.
            grid.Dock = System.Windows.Forms.DockStyle.Fill;
            grid.Location = new System.Drawing.Point(0, 106);
            grid.Size = new System.Drawing.Size(393, 104);
        }

        /// <summary>
        /// Sets grid view properties.
        /// </summary>
        /// <param name="gridView">Instance of gridView.</param>
        /// <param name="grid">Instance of grid.</param>
        void SetGridViewProperties(PeldevioGridControl grid, BaseView gridView)
        {
            grid.AllowAddNewRow = true;
            grid.AllowEditRow = true;
            grid.AllowDeleteRow = true;
            // Both grids get the same name, so the name does not tell them apart.
            grid.Name = "Excel";
            grid.DesignerLoaderHost = null;
            grid.TabIndex = 93;
            grid.AutoCommitAllRows = false;
            grid.MainView = gridView;
            grid.ViewCollection.AddRange(new BaseView[] { gridView });
            // Moving down from the last row never creates a new row. New rows come only through
            // the designer controls' add action.
            grid.AllowNewRowOnGoingDownOnLast = false;
        }

        /// <summary>
        /// Sets designerControl properties.
        /// </summary>
        /// <param name="designerControl">Instance of peldevioGridControls</param>
        /// <param name="grid">Instance of designer base</param>
        void SetDesignerViewProperties(DesignerViewControl designerControl, PeldevioGridControl grid)
        {
            designerControl.AutoSize = true;
            designerControl.Size = new System.Drawing.Size(393, 104);
            designerControl.Dock = System.Windows.Forms.DockStyle.Top;
            designerControl.Location = new System.Drawing.Point(0, 0);
            designerControl.DesignerBase = null;
            designerControl.ShowImportExportButtons = false;
            designerControl.ShowExtraButton = false;
            designerControl.ShowSettingsButton = false;
            designerControl.Name = "工作表";
            designerControl.DesignerViewSerializationManager = null;
            designerControl.GridControl = grid;
            designerControl.TabIndex = 0;
        }

        /// <summary>
        /// Used to call XtraGrid function BeginInit to initialize rendering objects.
        /// </summary>
        /// <param name="objects"> List of objects.</param>
        static void BeginInit(params ISupportInitialize[] objects)
        {
            foreach (var obj in objects)
            {
                obj.BeginInit();
            } // Foreach.
        }

        /// <summary>
        /// Used to call XtraGrid function EndInit to complete rendering objects.
        /// </summary>
        /// <param name="objects">List of objects.</param>
        void EndInit(params ISupportInitialize[] objects)
        {
            foreach (var obj in objects)
            {
                obj.EndInit();
            } // Foreach.
        }

        /// <summary>
        /// Sets PeldevioGridView properties
        /// </summary>
        /// <param name="gridView">GridView Instance.</param>
        /// <param name="grid">Main grid.</param>
        static void SetPeldevioGridViewProperties(PeldevioGridViewBase gridView, GridControl grid)
        {
            gridView.GridControl = grid;
            // The horizontal scroll step is 30 pixels per step.
            gridView.HorzScrollStep = 30;
            gridView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(111)))), ((int)(((byte)(110)))), ((int)(((byte)(109)))));
            gridView.Appearance.FocusedCell.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(112)))), ((int)(((byte)(113)))), ((int)(((byte)(114)))));
            gridView.Appearance.FocusedCell.Options.UseBackColor = true;
            gridView.Appearance.FocusedCell.Options.UseForeColor = true;
            gridView.Appearance.FocusedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(112)))), ((int)(((byte)(113)))), ((int)(((byte)(114)))));
            gridView.Appearance.FocusedRow.Options.UseBackColor = true;
            gridView.Appearance.FocusedRow.Options.UseForeColor = true;
            // This FromArgb overload takes alpha first, so the even-row colour is partly
            // transparent. Its gradient runs to GhostWhite.
            gridView.Appearance.EvenRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            gridView.Appearance.EvenRow.BackColor2 = System.Drawing.Color.GhostWhite;
            gridView.Appearance.EvenRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            gridView.Appearance.EvenRow.Options.UseBackColor = true;
            gridView.Appearance.SelectedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(115)))), ((int)(((byte)(116)))));
            gridView.Appearance.SelectedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(112)))), ((int)(((byte)(113)))), ((int)(((byte)(114)))));
            gridView.Appearance.SelectedRow.Options.UseBackColor = true;
            gridView.Appearance.SelectedRow.Options.UseForeColor = true;
            gridView.FireSelectionDoneOnDoubleClick = false;
            // Editor buttons, including the file name button, are shown only in the focused row.
            gridView.OptionsView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowForFocusedRow;
            gridView.Name = System.FormattableString.Invariant($"peldevioGridView1");
            gridView.AutoCommitAllRows = false;
        }

        /// <summary>
        /// Sets GridColumn properties.
        /// </summary>
        /// <param name="gridColumn">GridColumn instance.</param>
        /// <param name="repositoryItem">Repository item. Combobox or TextEdit.</param>
        /// <param name="caption">Set caption.</param>
        /// <param name="fieldName">Set fieldName.</param>
        void SetGridColumnProperties(PeldevioGridColumn gridColumn, RepositoryItem repositoryItem, string caption, string fieldName)
        {
            gridColumn.Caption = caption;
            gridColumn.Visible = true;
            gridColumn.FieldName = fieldName;
            // Custom sort mode leaves the sort order of each column to custom sorting code.
            gridColumn.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            gridColumn.Name = System.FormattableString.Invariant($"peldevioGridColumn1");
            gridColumn.ColumnEdit = repositoryItem;
            gridColumn.CustomDataType = null;
        }

        /// <summary>
        /// Sets properties for excelGridColumns.
        /// </summary>
        void SetExcelGridColumnColumnsProperties()
        {
            this.SetGridColumnProperties(this._reportViewNameColumn, this._reportGridTextEditRepositoryItem, TextsIde.ColumnHeaderName, "Name");
            this._reportGridTextEditRepositoryItem.Name = "textBoxEdit";
            // The file name column is read-only, so a new path can be set only through the button
            // and its dialog.
            this._reportGridButtonEditRepositoryItem.ReadOnly = true;
            this._reportGridTextEditRepositoryItem.AutoHeight = false;
            this._reportViewFormatComboBoxRepositoryItem.TextEditStyle = TextEditStyles.HideTextEditor;
            this.SetGridColumnProperties(this._reportViewFileNameColumn, this._reportGridButtonEditRepositoryItem, TextsIde.ColumnFileName, "FileName");
            this.SetGridColumnProperties(this._reportViewFormatColumn, this._reportViewFormatComboBoxRepositoryItem, TextsIde.ColumnFormat, "Format");
        }

        /// <summary>
        /// Sets properties for DbstatementsGridColumns.
        /// </summary>
        void SetDbstatementsGridColumnsProperties()
        {
            this.SetGridColumnProperties(this._reportDBQueriesNameColumn, this._reportGridTextEditRepositoryItem, TextsIde.ColumnHeaderName, "Name");
            // This text edit item is shared by the name and statement columns of the query grid
            // and by the name column of the report grid. A setting changed on it affects all
            // three.
            this._reportGridTextEditRepositoryItem.AutoHeight = false;
            this._reportDBQueriesComboBoxRepositoryItem.TextEditStyle = TextEditStyles.HideTextEditor;
            this.SetGridColumnProperties(this._reportDBQueriesDatabaseColumn, this._reportDBQueriesComboBoxRepositoryItem, TextsIde.Database, "Database");
            this.SetGridColumnProperties(this._reportDBQueriesTextColumn, this._reportGridTextEditRepositoryItem, TextsIde.Query, "Statement");
        }

        /// <summary>
        /// Sets button properties.
        /// </summary>
        void SetButtonProperties()
        {
            this._reportGridButtonEditRepositoryItem.AutoHeight = false;
            this._reportGridButtonEditRepositoryItem.Name = "pushButtonEdit";
            this._reportGridButtonEditRepositoryItem.ReadOnly = true;
            this._reportGridButtonEditRepositoryItem.Buttons.AddRange(new[]
            {
                new EditorButton()
            });
            // The button opens the report dialog and renames the selected report's file.
            this._reportGridButtonEditRepositoryItem.ButtonClick += this.OnFileNameClick;
            this._reportViewFormatComboBoxRepositoryItem.TextEditStyle = TextEditStyles.HideTextEditor;
        }

        /// <summary>
        /// Sets properties about form.
        /// </summary>
        void InitializeProperties()
        {
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 10F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "包含两个表格'报表'和'查询'，两者均用DevExpress.XtraGrid设计而成。";
            this.Size = new System.Drawing.Size(401, 235);
        }

        /// <summary>
        /// Add all controls to corresponding container.
        /// </summary>
        void AddControls()
        {
            this._finalTabControl.TabPages.Add(this._reportTabPage);
            this._reportTabPage.Controls.Add(this._reportViewsGrid);
            // The child index fixes the z-order, which decides the order in which docked controls
            // are laid out. The designer control is docked at the top, and the grid fills the rest
            // of the page.
            this._reportTabPage.Controls.SetChildIndex(this._reportViewsGrid, 0);
            this._reportTabPage.Controls.Add(this._reportViewsDesignerControl);
            this._reportTabPage.Controls.SetChildIndex(this._reportViewsDesignerControl, 0);

            this._finalTabControl.TabPages.Add(this._queryTabPage);
            this._queryTabPage.Controls.Add(this._reportDBQueriesGrid);
            this._queryTabPage.Controls.SetChildIndex(this._reportDBQueriesGrid, 0);
            this._queryTabPage.Controls.Add(this._reportDBQueriesDesignerControl);
            this._queryTabPage.Controls.SetChildIndex(this._reportDBQueriesDesignerControl, 0);

            // The reports tab is selected at start. Its grid is refreshed again whenever the page
            // is reselected.
            this._finalTabControl.SelectedTabPage = this._reportTabPage;
            this._finalTabControl.BringToFront();
        }

        /// <summary>
        /// Creates instance TabPage.
        /// </summary>
        /// <param name="text">Header text.</param>
        /// <returns>Created XtraTabPage.</returns>
        static XtraTabPage CreateTabPage(string text)
        {
            XtraTabPage tabPage = new XtraTabPage();
            tabPage.Text = text;
            return tabPage;
        }

        /// <summary>
        /// Adds repository items to a grid.
        /// </summary>
        /// <param name="grid">Grid control.</param>
        /// <param name="repositoryItems">Repository items.</param>
        static void AddRepositoryItems(PeldevioGridControl grid, RepositoryItem[] repositoryItems)
        {
            grid.RepositoryItems.AddRange(repositoryItems);
        }

        /// <summary>
        /// Adds columns to a grid view.
        /// </summary>
        /// <param name="gridView">Grid view.</param>
        /// <param name="columns">Columns.</param>
        static void AddColumns(ColumnView gridView, GridColumn[] columns)
        {
            gridView.Columns.AddRange(columns);
        }

        /// <summary>
        /// Sets up the grid views and their columns.
        /// </summary>
        void InitializeGridViews()
        {
            SetPeldevioGridViewProperties(this._reportViewsGridView, this._reportViewsGrid);
            SetPeldevioGridViewProperties(this._reportDBQueriesView, this._reportDBQueriesGrid);

            AddColumns(this._reportViewsGridView, new GridColumn[]
            {
                this._reportViewNameColumn,
                this._reportViewFileNameColumn,
                this._reportViewFormatColumn
            });

            AddColumns(this._reportDBQueriesView, new GridColumn[]
            {
                this._reportDBQueriesNameColumn,
                this._reportDBQueriesDatabaseColumn,
                this._reportDBQueriesTextColumn
            });
        }

        /// <summary>
        /// Initialize excel tab.
        /// </summary>
        void InitializeReportTab()
        {
            this._reportTabPage = CreateTabPage(TextsIde.Reports);

            // Render.
            this.SetGridProperties(this._reportViewsGrid);
            this.SetGridViewProperties(this._reportViewsGrid, this._reportViewsGridView);

            this._reportViewsDesignerControl = new DesignerViewControl();
            this.SetDesignerViewProperties(this._reportViewsDesignerControl, this._reportViewsGrid);

            AddRepositoryItems(this._reportViewsGrid, new RepositoryItem[]
            {
                this._reportGridTextEditRepositoryItem,
                this._reportGridButtonEditRepositoryItem
            });
        }

        /// <summary>
        /// Initialize query tab.
        /// </summary>
        void InitializeQueryTab()
        {
            this._queryTabPage = CreateTabPage(TextsIde.Queries);

            // Render.
            this.SetGridProperties(this._reportDBQueriesGrid);
            this.SetGridViewProperties(this._reportDBQueriesGrid, this._reportDBQueriesView);

            this._reportDBQueriesDesignerControl = new DesignerViewControl();
            this.SetDesignerViewProperties(this._reportDBQueriesDesignerControl, this._reportDBQueriesGrid);

            AddRepositoryItems(this._reportDBQueriesGrid, new RepositoryItem[]
            {
                this._reportGridTextEditRepositoryItem
            });
        }
        #endregion
        
        #region Constants

        /// <summary> Database used for query.</summary>
        public static readonly string DatabaseAliasName = "我的设备";

        /// <summary> The fixed first choice of the query database list.</summary>
        public static readonly string DatabaseAliasNameReadonly = "Default";

        #endregion
    }
}
