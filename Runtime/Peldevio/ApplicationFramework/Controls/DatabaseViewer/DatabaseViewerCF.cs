/*
 * Shows the rows of one database table in a grid, above which a panel holds a browse button and a
 * table picker. EndInit and OnActivated call SelectDefaultTable, which on WinCE, when both
 * DatabaseName and DataTableName are set, refills the picker, points the logic object at the
 * database and, if the file exists, posts SelectedDefaultTableUi to load DataTableName. Picking a
 * table in the picker runs UiDatabaseTablesOnSelectedIndexChanged, which stores the name and calls
 * FillTablesDataGrid: that checks the name against the database's tables, may prepare the alarm
 * database for export, reads the data, builds column styles and binds the grid. SendSelectQuery
 * runs a caller's query and binds its result instead. The brush and font properties copy colours
 * and fonts onto the child controls.
 */
namespace Peldevio.ApplicationFramework.Controls.DatabaseViewer
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.Data;
    using Peldevio.ApplicationFramework.Attributes;
    using Peldevio.ApplicationFramework.Common.Constants;
    using Peldevio.ApplicationFramework.Common.Graphics.Logic;
    using Peldevio.ApplicationFramework.Common.MultiLanguage;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using global::Core.Utilities.Assertion;
    using Peldevio.ApplicationFramework.Controls.Controls;
    using Peldevio.ApplicationFramework.Controls.Dialogs;
    using Peldevio.ApplicationFramework.Controls.DataGrids;
    using Peldevio.ApplicationFramework.Controls.Script;
    using Peldevio.ApplicationFramework.Controls.TouchComboBox;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Controls.Logic;
    using Peldevio.ApplicationFramework.Interfaces.Storage;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using Peldevio.ApplicationFramework.Storage.Settings;

    using Core.Api.GlobalReference;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Core.Component.Api.ComponentModel;
    using Core.Controls.Api.Designer;
    using Core.Controls.Api.Lifecycle;
    using Core.Api.DI.PlatformFactory;

    /// <summary>
    /// DatabaseViewer control for CF platform.
    /// </summary>
    [ScriptAdapter(typeof(DatabaseViewerCFAdapter))]
    public partial class DatabaseViewerCF : UserControl, ISupportInitialize, IHibernation, IFontObject
    {
        #region Fields

        /// <summary>
        /// Database access object made by the platform factory for this control alone; it lists
        /// tables, reads table data, runs queries and checks that the database exists, and CleanUp
        /// disposes it.
        /// </summary>
        private readonly IDatabaseViewerLogic logic;

        /// <summary>
        /// Read only by CheckIfAlarmClearIsNeeded, and only outside design mode, so the service is
        /// not resolved while designing.
        /// </summary>
        private readonly ILazy<IGlobalReferenceService> serviceGlobalRefLazy;

        /// <summary>
        /// Builds one grid column style per data column in ApplyTableStyles; it is reset whenever
        /// the user picks a table and disposed in CleanUp.
        /// </summary>
        private readonly DataGridStylingHelper dataGridStylingHelper;

        /// <summary>
        /// Snapshot of the table names from the last FillComboBox call; it stays null until the
        /// picker has been filled once.
        /// </summary>
        private IList<string> tableNames;

        /// <summary>
        /// Cache behind viewerControlMessageBoxService, null until the first warning is shown.
        /// </summary>
        private IMessageBoxServiceCF messageBox;

        /// <summary>
        /// Backs IsControlsVisible; when false the top panel is hidden, and SendSelectQuery and
        /// SelectDefaultTable do not refill the picker.
        /// </summary>
        private bool controlsVisible;

        /// <summary>Sets and Gets Foreground brush.</summary>
        private BrushCF foregroundBrush;
        /// <summary>Sets and Gets Background brush.</summary>
        private BrushCF backgroundBrush;
        /// <summary>Sets and Gets ColumnHeaderBackground brush.</summary>
        private BrushCF columnHeaderBackgroundBrush;
        /// <summary>Sets and Gets ButtonBackground brush.</summary>
        private BrushCF buttonBackgroundBrush;

        /// <summary>
        /// Assigned only inside AbsoluteProjectPath, so the first path it computes is kept for the
        /// life of the control.
        /// </summary>
        private string projectPath;

        /// <summary>
        /// Font is for designer.
        /// </summary>
        private string initialFontFamily;

        /// <summary>
        /// Font is for designer.
        /// </summary>
        private int initialFontSize;

        /// <summary>
        /// Name of the table to show; set by the host or by a pick in the picker, and read by
        /// SelectDefaultTable and as the fallback table name in ApplyTableStyles.
        /// </summary>
        private string dataTableName;

        /// <summary>
        /// Database path that the logic object reads from; FillComboBox overwrites it with the
        /// browsed or queried file.
        /// </summary>
        private string databaseName;

        /// <summary>
        /// Font is for designer.
        /// </summary>
        private string fontFamily;

        /// <summary>
        /// Font is for designer.
        /// </summary>
        private int fontSizePixels;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseViewerCF"/> class. 
        /// </summary>
        public DatabaseViewerCF()
            : this(ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseViewerCF"/> class.
        /// </summary>
        /// <param name="globalReferenceService">The global reference service.</param>
        public DatabaseViewerCF(ILazy<IGlobalReferenceService> globalReferenceService)
        {
            // Fails at once here rather than later, when the alarm check dereferences the service.
            Assert.IsNotNull(globalReferenceService, "Global pointers service is null");

            this.serviceGlobalRefLazy = globalReferenceService;

            // Must run before the lines below, which use the child controls that it creates.
            this.InitializeComponent();

            // These only store values; the Font object is built later, in EndInit.
            this.FontFamily = "Microsoft Sans Serif";
            this.FontSizePixels = 11;

            this.btnBrowse.Text = TextsCF.BrowseDatabase;

            this.selectTable.Text = TextsCF.SelectTableComboBoxItem;

            // The panel starts visible, and IsControlsVisible is the only way to hide it.
            this.controlsVisible = true;

            this.dataGridStylingHelper = new DataGridStylingHelper();

            this.logic = ServiceContainerCF.GetService<IPlatformFactoryService>()
                .Create<IDatabaseViewerLogic>();

            // A pick in the picker is the only user action that loads a table into the grid.
            this.selectTable.SelectedValueChanged += this.UiDatabaseTablesOnSelectedIndexChanged;

            // Without locally hosted storage there is nothing to browse, so the button is hidden
            // and the picker moves left onto its spot, from x 119 to x 3, leaving no gap.
            if (!this.logic.IsLocallyHostedStorageProvider)
            {
                this.selectTable.Left = this.btnBrowse.Left;
                this.btnBrowse.Visible = false;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the data table that must be shown.
        /// </summary>
        public string DataTableName
        {
            get
            {
                return this.dataTableName;
            }

            // Only stored; a new name shows up the next time SelectDefaultTable runs, from EndInit
            // or OnActivated.
            set
            {
                this.dataTableName = value;
            }
        }

        /// <summary>
        /// Gets or sets the database file.
        /// </summary>
        public string DatabaseName
        {
            get
            {
                return this.databaseName;
            }

            set
            {
                this.databaseName = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is controls visible.
        /// </summary>
        public bool IsControlsVisible
        {
            get
            {
                return this.controlsVisible;
            }

            set
            {
                // The field must be set first, because SetControlsVisibility reads it.
                this.controlsVisible = value;

                this.SetControlsVisibility();
            }
        }

        /// <summary>
        /// Gets or sets the font family.
        /// </summary>
        public string FontFamily
        {
            get
            {
                return this.fontFamily;
            }

            // Unlike IFontObject.FontFamily, this setter does not rebuild Font; the change takes
            // effect only when Font is next assigned.
            set
            {
                this.fontFamily = value;
            }
        }

        /// <summary>
        /// Gets or sets the font size in pixels.
        /// </summary>
        public int FontSizePixels
        {
            get
            {
                return this.fontSizePixels;
            }

            set
            {
                this.fontSizePixels = value;
            }
        }

        /// <summary>
        /// Gets or sets the font.
        /// </summary>
        public override System.Drawing.Font Font
        {
            get
            {
                return base.Font;
            }

            set
            {
                // The picker also takes its size and family from FontSizePixels and FontFamily, so
                // those must hold the wanted values before Font is assigned.
                base.Font = value;
                this.selectTable.Font = value;
                this.selectTable.FontSize = this.FontSizePixels;
                this.selectTable.FontName = this.FontFamily;
                this.btnBrowse.Font = value;
                this.mainGrid.Font = value;
            }
        }

        /// <summary>Gets or sets Foreground brush. </summary>
        [PeldevioDefaultValue(typeof(BrushCF), ";;None")]
        public virtual BrushCF Foreground
        {
            get
            {
                return this.foregroundBrush;
            }

            set
            {
                // The same brush again returns early and skips the repaint.
                if (this.foregroundBrush == value)
                {
                    return;
                }

                // A null brush becomes BrushCF.Empty, so the StartColor reads below need no null
                // check.
                value = value ?? BrushCF.Empty;
                this.foregroundBrush = value;

                // Only the brush's start colour is used, so a gradient turns into one solid colour
                // on these child controls.
                this.mainGrid.ForeColor = value.StartColor;

                this.mainGrid.HeaderForeColor = value.StartColor;

                this.btnBrowse.ForeColor = value.StartColor;

                this.selectTable.Foreground = value.StartColor;

                this.selectTable.AlternateForeground = value.StartColor;

                this.Invalidate();
            }
        }

        /// <summary>Gets or sets Background brush. </summary>
        [PeldevioDefaultValue(typeof(BrushCF), ";;None")]
        public virtual BrushCF Background
        {
            get
            {
                return this.backgroundBrush;
            }

            set
            {
                if (this.backgroundBrush == value)
                {
                    return;
                }

                value = value ?? BrushCF.Empty;
                this.backgroundBrush = value;

                // Both colours are set so the rows and the empty area behind them match.
                this.mainGrid.BackColor = value.StartColor;

                this.mainGrid.BackgroundColor = value.StartColor;

                this.AutoPanel.BackColor = value.StartColor;

                this.Invalidate();
            }
        }

        /// <summary>Gets or sets ColumnHeaderBackground brush. </summary>
        [PeldevioDefaultValue(typeof(BrushCF), ";;None")]
        public virtual BrushCF ColumnHeaderBackground
        {
            get
            {
                return this.columnHeaderBackgroundBrush;
            }

            set
            {
                if (this.columnHeaderBackgroundBrush == value)
                {
                    return;
                }

                this.columnHeaderBackgroundBrush = value;

                // Only the grid's column headers take this colour, and no repaint is requested.
                this.mainGrid.HeaderBackColor = value.StartColor;
            }
        }

        /// <summary>Gets or sets ButtonBackground brush. </summary>
        [PeldevioDefaultValue(typeof(BrushCF), ";;None")]
        public virtual BrushCF ButtonBackground
        {
            get
            {
                return this.buttonBackgroundBrush;
            }

            set
            {
                if (this.buttonBackgroundBrush == value)
                {
                    return;
                }

                value = value ?? BrushCF.Empty;
                this.buttonBackgroundBrush = value;

                this.btnBrowse.BackColor = value.StartColor;

                // The picker's brushes are rebuilt from the start colour alone, which replaces the
                // gradient set in the designer.
                this.selectTable.Background = (BrushCF)value.StartColor;
                this.selectTable.AlternateBackground = (BrushCF)value.StartColor;

                this.Invalidate();
            }
        }

        #endregion

        #region Private properties

        private IMessageBoxServiceCF viewerControlMessageBoxService
        {
            get
            {
                // The service is resolved on first use and then cached in messageBox.
                return this.messageBox ?? (this.messageBox = ServiceContainerCF.GetService<IMessageBoxServiceCF>());
            }
        }

        private bool IsPanelsVisible
        {
            get
            {
                // Both names are needed; for example DatabaseName "a.sdf" with an empty
                // DataTableName gives false, and SelectDefaultTable then does nothing.
                if (string.IsNullOrEmpty(this.DatabaseName) || string.IsNullOrEmpty(this.DataTableName))
                {
                    return false;
                }

                return true;
            }
        }

        private string AbsoluteProjectPath
        {
            get
            {
                if (string.IsNullOrEmpty(this.projectPath))
                {
                    // Only locally hosted storage has a root directory; a leading backslash is
                    // added, so RootDirectory "Project" becomes "\Project".
                    var storageProviderSettings = PeldevioApplication.ProjectStorageProviderSettings as ILocallyHostedStorageProviderSettings;
                    if (storageProviderSettings != null && !string.IsNullOrEmpty(storageProviderSettings.RootDirectory))
                    {
                        this.projectPath = @"\" + storageProviderSettings.RootDirectory;
                    }

                    // Falls back to the application startup path when storage is not locally
                    // hosted or has no root directory.
                    if (string.IsNullOrEmpty(this.projectPath))
                    {
                        this.projectPath = PeldevioApplication.StartupPath;
                    }
                }

                return this.projectPath;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sends a select query.
        /// </summary>
        /// <param name="sqlQuery">The SQL query.</param>
        /// <param name="databasePath">The database path, relative to the project path on the target.</param>
        public void SendSelectQuery(string sqlQuery, string databasePath)
        {
            // The grid is cleared first, so a query that returns null leaves it empty rather than
            // showing old rows.
            this.NoDataToShow();

            if (PeldevioApplication.IsWinCEPlatform)
            {
                // Path.Combine joins the two placeholders with the directory separator, and Format
                // fills them in; project path "\Project" with "db\a.sdf" gives
                // "\Project\db\a.sdf".
                databasePath = string.Format(Path.Combine("{0}", "{1}"), this.AbsoluteProjectPath, databasePath);
            }

            var dataTable = this.logic.SelectQuery(sqlQuery, databasePath);

            if (dataTable == null)
            {
                // A null result leaves both the grid and the picker as they are after the clear
                // above.
                return;
            }

            if (this.controlsVisible)
            {
                // FillComboBox also clears the grid, so the picker must be refilled before the
                // result is bound below.
                this.FillComboBox(databasePath);
            }

            this.mainGrid.DataSource = dataTable;
        }

        /// <summary>
        /// Shows the data.
        /// </summary>
        public void ShowData()
        {
            this.SelectDefaultTable();
        }
        #endregion

        #region Private Methods

        private void SetControlsVisibility()
        {
            if (this.controlsVisible)
            {
                this.AutoPanel.Visible = true;
            }
            else
            {
                this.AutoPanel.Visible = false;
            }
        }

        private void ButtonBrowseOnClick(object sender, EventArgs e)
        {
            this.BrowseDatabaseFile();
        }

        private void BrowseDatabaseFile()
        {
            // Browsing works only on WinCE; on other platforms a warning box is shown instead.
            if (PeldevioApplication.IsWinCEPlatform)
            {
                using (var openFileDialog = new FileBrowser(TextsCF.SelectDatabase.GetTranslation()))
                {
                    openFileDialog.Filters.AddRange(FileDialogFilters.DatabaseFilesCF.Value);

                    // Limits the dialog to the project folder from AbsoluteProjectPath.
                    openFileDialog.RootFolders.Add(this.AbsoluteProjectPath);

                    openFileDialog.ShowDialog();

                    // If no file was chosen, the current database and picker stay as they are.
                    if (string.IsNullOrEmpty(openFileDialog.SelectedFile))
                    {
                        return;
                    }

                    // The chosen file becomes DatabaseName; no table loads until the user picks
                    // one.
                    this.FillComboBox(openFileDialog.SelectedFile);
                }
            }
            else
            {
                this.viewerControlMessageBoxService.Show(TextsCF.ThisIsNotValidSimulationMode, TextsCF.Warning);
            }
        }

        private void FillComboBox(string selectedFile)
        {
            IValueSelector databaseTableSelector = this.selectTable;

            // Must be set before GetTableNames, which is passed this property.
            this.DatabaseName = selectedFile;

            // Clears out the previous database's names so they don't mix with the new ones.
            databaseTableSelector.Clear();

            // ToList takes a snapshot of the names, so the loop works on a fixed list.
            this.tableNames = this.logic.GetTableNames(this.DatabaseName).ToList();

            foreach (var tableName in this.tableNames)
            {
                databaseTableSelector.Add(tableName);
            }

            // Clears the grid so it no longer shows a table from the previous database.
            this.NoDataToShow();
        }

        private void CheckIfAlarmClearIsNeeded(string tableName)
        {
            // In the designer there is no alarm server to check, so the global reference service
            // is left untouched.
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            // Only when the chosen table is the alarm server's own table is the alarm database
            // prepared for export; any other table, or no "AlarmServer" object, returns.
            var alarmServer = this.serviceGlobalRefLazy.Value.GetObject<IAlarmServer>("AlarmServer");
            if (alarmServer == null || tableName != alarmServer.DataBaseTableName)
            {
                return;
            }

            ServiceContainerCF.GetService<IDatabaseImportExportService>().PrepareAlarmDatabaseForExport();
        }

        private void FillTablesDataGrid(string tableName)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                return;
            }

            // Asks the logic object again instead of reading tableNames, which stays null when the
            // picker was never filled, for example when the controls are hidden.
            var fail = !this.logic.GetTableNames(this.DatabaseName).Contains(tableName);

            if (fail)
            {
                return;
            }

            var noOpTableName = tableName;
            // Runs before GetTableData, so the export preparation is done before the alarm table
            // is read.
            this.CheckIfAlarmClearIsNeeded(noOpTableName);
            this.mainGrid.DataSource = null;

            DataTable data = null;
            // A read failure is shown in a box titled with the failure text and the table name;
            // data stays null, so the grid stays empty.
            try
            {
                data = this.logic.GetTableData(tableName);
            }
            catch (Exception ex)
            {
                var serviceMsgBox = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceCF>();
                serviceMsgBox.Show(ex.Message, String.Format("{0} {1}", TextsCF.FailedToLoadTable.GetTranslation(), tableName), PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Exclamation, PeldevioDialogResult.OK);
            }

            if (data == null)
            {
                return;
            }

            // Styles go on before binding so the grid uses them when it binds.
            this.ApplyTableStyles(data);
            this.mainGrid.DataSource = data;
        }

        private void ApplyTableStyles(DataTable data)
        {
            // The previous table's style is removed, so only one style exists at a time.
            this.mainGrid.TableStyles.Clear();
            var style = new CustomDataGridTableStyle();
            // The grid applies a table style only to the table whose name matches MappingName.
            style.MappingName = data.TableName;
            foreach (DataColumn item in data.Columns)
            {
                // Each column records the parent screen's name, this control's name, the database
                // and the table; the table is the picked item, or DataTableName when nothing is
                // picked, as on a default load with hidden controls. Parent must be set here.
                var column = new DatabaseViewerColumn() { ColumnName = item.ColumnName, Screen = this.Parent.Name, Control = this.Name, Database = this.DatabaseName, Table = (this.selectTable.SelectedItem != null) ? this.selectTable.SelectedItem.ToString() : this.DataTableName };
                CustomDataGridTextBoxColumn customTextCol = this.dataGridStylingHelper.GetColumn(column);
                style.GridColumnStyles.Add(customTextCol);
            }

            this.mainGrid.TableStyles.Add(style);
        }

        private void NoDataToShow()
        {
            this.mainGrid.DataSource = null;
        }

        private void SelectDefaultTable()
        {
            // Off WinCE no default table is ever loaded.
            if (!PeldevioApplication.IsWinCEPlatform)
            {
                return;
            }

            if (!this.IsPanelsVisible)
            {
                return;
            }

            if (this.controlsVisible)
            {
                // Refilling the picker also clears the grid before the default table loads.
                this.FillComboBox(this.DatabaseName);
            }

            // The logic object needs the database path before Exists can check it.
            this.logic.DatabasePath = this.DatabaseName;

            if (!this.logic.Exists())
            {
                return;
            }
            else
            {
                // BeginInvoke posts the load to the message loop, so it runs after EndInit or
                // OnActivated has returned.
                this.BeginInvoke(new Action(this.SelectedDefaultTableUi));
            }
        }

        private void UiDatabaseTablesOnSelectedIndexChanged(object sender, EventArgs e)
        {
            string selectedItem;

            if (this.selectTable.SelectedItem == null)
            {
                return;
            }

            // Resets the helper so the new table's columns don't reuse styles from the previous
            // table.
            this.dataGridStylingHelper.Reset();

            selectedItem = this.selectTable.SelectedItem.ToString();

            // Stored so the next activation reloads this same table.
            this.DataTableName = selectedItem;

            this.FillTablesDataGrid(selectedItem);
        }

        private void SelectedDefaultTableUi()
        {
            // If the stored name is not a table in the database, FillTablesDataGrid returns
            // without changing the grid.
            this.FillTablesDataGrid(this.DataTableName);
        }
        #endregion

        #region Interface Implementation

        /// <summary>
        /// Notifies the Control that initialization is complete.
        /// </summary>
        protected virtual void EndInit()
        {
            // The default table loads before the font is built; the Font setter then applies the
            // font to the children, grid included.
            this.SelectDefaultTable();

            // Builds the real font from the family and pixel size stored in the constructor or by
            // the designer.
            this.Font = TextMeasurementHelper.CreateFont(this.FontFamily, this.FontSizePixels, false, false, false);
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
            this.EndInit();
        }

        /// <summary>
        /// Gets or sets the font family name for use in Peldevio designer properties.
        /// </summary>
        string IFontObject.FontFamily
        {
            get
            {
                return this.FontFamily;
            }

            set
            {
                if (this.FontFamily == value)
                {
                    return;
                }

                this.FontFamily = value;

                // Rebuilds Font at once, which the public FontFamily property does not do.
                this.Font = TextMeasurementHelper.GetFont(this.FontFamily, this.FontSizePixels, false, false, false);
            }
        }

        /// <summary>
        /// Gets or sets the font size in pixels for use in Peldevio designer properties.
        /// </summary>
        int IFontObject.FontSize
        {
            get
            {
                return this.FontSizePixels;
            }

            set
            {
                if (this.FontSizePixels == value)
                {
                    return;
                }

                this.FontSizePixels = value;

                // Same as the family setter: a changed pixel size rebuilds the font and pushes it
                // to the children.
                this.Font = TextMeasurementHelper.GetFont(this.FontFamily, this.FontSizePixels, false, false, false);
            }
        }

        /// <summary>
        /// Gets or sets a value for use in Peldevio designer properties.
        /// </summary>
        string IFontObject.InitialFontFamily
        {
            get
            {
                return this.initialFontFamily;
            }

            set
            {
                // In the designer the value is ignored and the stored initial family is kept.
                if (PeldevioDesignerProperties.IsInDesignMode)
                {
                    return;
                }

                if (this.initialFontFamily == value)
                {
                    return;
                }

                this.initialFontFamily = value;
            }
        }

        /// <summary>
        /// Gets or sets a value for use in Peldevio designer properties.
        /// </summary>
        int IFontObject.InitialFontSize
        {
            get
            {
                return this.initialFontSize;
            }

            set
            {
                // As for the family: ignored in the designer, and equal values return early.
                if ((PeldevioDesignerProperties.IsInDesignMode) || this.initialFontSize == value)
                {
                    return;
                }

                this.initialFontSize = value;
            }
        }

        /// <summary>
        /// Method gets called when runtime deactivates current screen where control is located.
        /// </summary>
        public void OnDeactivated()
        {
            // If clearing the selection raises SelectedValueChanged, the handler sees a null item
            // and returns; the grid is then emptied.
            this.selectTable.SelectedItem = null;
            this.NoDataToShow();
        }

        /// <summary>
        /// Method gets called when runtime activates current screen where control is located.
        /// </summary>
        public void OnActivated()
        {
            // Reloads the default table that OnDeactivated cleared away.
            this.SelectDefaultTable();
        }

        private void CleanUp()
        {
            this.dataGridStylingHelper?.Dispose();
            // This control owns the logic object made in the constructor, so it disposes it here.
            this.logic?.Dispose();
        }

        /// <summary>
        /// Releases the unmanaged resources used by the System.Windows.Forms.ScrollableControl and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    // Disposes the designer's component container, if it was created.
                    this.components.Dispose();
                }

                this.CleanUp();
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
