namespace Peldevio.ApplicationFramework.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
#pragma warning disable HAA0502 // Explicit new reference type allocation
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Markup;
    using System.Windows.Media;
    using Microsoft.Win32;
    using Peldevio.ApplicationFramework.Attributes;
    using Peldevio.ApplicationFramework.Common.Converters;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Controls.DatabaseViewer;
    using Peldevio.ApplicationFramework.Controls.Logic;
    using Peldevio.ApplicationFramework.Controls.Script;
    using Peldevio.ApplicationFramework.Interfaces.Storage;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using Core.Api.DI.PlatformFactory;
    using Core.Api.GlobalReference;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Core.Controls.Api.Designer;
    using Core.Controls.Api.Attributes;
    using Core.Controls.Api.Lifecycle;
    using Core.Controls.Api.Mappings;
    using Core.Controls.Api.Variations;
    using Core.Controls.Api.Visualization;
    using Core.Utilities.Assertion;
    using Peldevio.ApplicationFramework.Common.Constants;
    using Peldevio.ApplicationFramework.Common.MultiLanguage;
    using Peldevio.ApplicationFramework.Interfaces;
    using Core.Controls.Api;
    using System.Data;

    /// <summary>
    /// Interaction logic for DatabaseViewer.xaml
    /// </summary>
    [HelpID("Objects-DatabaseViewerObject-E8690E30")]
    [NonRotatable]
    [RibbonDefaultContext("General")]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.DatabaseViewerSettingsViewModel, ControlsIde", SortOrder = 1)]
    [NoDefaultDataItem]
    [ControlMetadata(typeof(DatabaseViewerFX), Priority = 42, DefaultWidth = 512, DefaultHeight = 412, ImageName = "DatabaseViewer", GroupName = "ObjectsGalleryGroupNameHmiControls", DisplayName = "DatabaseViewerObject")]
    [ScriptAdapter(typeof(DatabaseViewerAdapter))]
    [MappedCFType(typeof(Peldevio.ApplicationFramework.Controls.DatabaseViewer.DatabaseViewerCF))]
    [MappedCFProperty("FontSize", "FontSizePixels")]
    [MappedCFEvent("MouseEnter", "MouseEnter")]
    [MappedCFEvent("MouseLeave", "MouseLeave")]
    [MappedCFEvent("MouseUp", "MouseUp")]
    [MappedCFEvent("MouseDown", "MouseDown")]
    [SupportsSaveVariation(false)]
    public partial class DatabaseViewerFX : UserControl, IDisposable, IHibernation
    {
        #region Properties
        public const string DatabaseNamePropertyName = "DatabaseName";
        public const string DataTableNamePropertyName = "DataTableName";

        public static readonly DependencyProperty DateTimeColumnProperty =
            DependencyProperty.Register("DateTimeColumn", typeof(Binding), typeof(DatabaseViewerFX), new UIPropertyMetadata(null));
        /// <summary>
        /// AffectsRender makes a brush change redraw the control.
        /// </summary>
        public static readonly DependencyProperty ColumnHeaderBackgroundProperty =
            DependencyProperty.Register("ColumnHeaderBackground", typeof(Brush), typeof(DatabaseViewerFX), new FrameworkPropertyMetadata(Brushes.LightGray, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// The constructor replaces this default on every instance.
        /// </summary>
        public static readonly DependencyProperty ButtonBackgroundProperty =
            DependencyProperty.Register("ButtonBackground", typeof(Brush), typeof(DatabaseViewerFX), new FrameworkPropertyMetadata(Brushes.LightGray, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Created per instance by the platform factory and disposed in Dispose, so this control
        /// owns its lifetime.
        /// </summary>
        private readonly IDatabaseViewerLogic databaseViewerLogic;
        /// <summary>
        /// Resolved only when CallExportDBMethods runs outside design mode.
        /// </summary>
        private readonly ILazy<IGlobalReferenceService> globalReferenceService;
        /// <summary>
        /// Holds the table names loaded by the last SetDatabasePath call; SetTable queries the
        /// names again rather than reading this list.
        /// </summary>
        private IList<string> tables;
        private bool isControlsVisible;
        private string dataTableName;
        /// <summary>
        /// Overwritten by SetDatabasePath, so after a file pick or a visible-controls
        /// SendSelectQuery it holds the current path rather than the configured one.
        /// </summary>
        private string databaseName;
        /// <summary>
        /// Table currently shown, used as part of the column-width key; SetTable assigns it only
        /// after the name has been validated.
        /// </summary>
        private string tableName;
        private DatabaseViewerColumnRepository repositoryColumns;
        /// <summary>
        /// Built on first use from the repository, keyed with DatabaseViewerColumnEqualityComparer;
        /// columns seen for the first time are added with their current width.
        /// </summary>
        private readonly Lazy<Dictionary<DatabaseViewerColumn, DataGridLength>> cachedColumnWidths;
        /// <summary>
        /// Evaluated once per control, so a later change of active screen does not alter the key;
        /// null when no screen manager is registered.
        /// </summary>
        private readonly Lazy<string> activeScreenName;

        [DisplayName("Property_DateTimeColumn")]
        public Binding DateTimeColumn
        {
            get { return (Binding)GetValue(DateTimeColumnProperty); }
            set { SetValue(DateTimeColumnProperty, value); }
        }

        [DisplayName("Property_DataTableName")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.DatabaseViewerDataEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public string DataTableName
        {
            // Setting this does not reload anything; call ShowData afterwards for the new value to
            // take effect.
            get { return this.dataTableName; }
            set { this.dataTableName = value; }
        }

        [DisplayName("Property_DatabaseName")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.DatabaseViewerDataEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public string DatabaseName
        {
            get { return this.databaseName; }
            set { this.databaseName = value; }
        }

        [DisplayName("Property_ColumnHeaderBackgroundColor")]
        public Brush ColumnHeaderBackground
        {
            get { return (Brush)GetValue(ColumnHeaderBackgroundProperty); }
            set { SetValue(ColumnHeaderBackgroundProperty, value); }
        }

        [DisplayName("Property_ButtonColor")]
        public Brush ButtonBackground
        {
            get { return (Brush)GetValue(ButtonBackgroundProperty); }
            set { SetValue(ButtonBackgroundProperty, value); }
        }

        [DisplayName("Property_IsControlsVisible")]
        public bool IsControlsVisible
        {
            get
            {
                return this.isControlsVisible;
            }

            set
            {
                // Applies the visibility immediately but does not reload data.
                this.isControlsVisible = value;
                this.ShowHideControls();
            }
        }

        /// <summary>
        /// True only when both names are non-empty; for example, a database of "a.db" with an empty
        /// table name gives false, so nothing is loaded.
        /// </summary>
        private bool IsPropertiesSet
        {
            get
            {
                if (string.IsNullOrEmpty(this.databaseName))
                {
                    return false;
                }

                return !string.IsNullOrEmpty(this.dataTableName);
            }
        }
        #endregion

        static DatabaseViewerFX()
        {
            // Gives every instance of this control type the application's default font unless one
            // is set explicitly.
            Control.FontFamilyProperty.OverrideMetadata(typeof(DatabaseViewerFX), new FrameworkPropertyMetadata(ApplicationConstants.DefaultFontFamily, FrameworkPropertyMetadataOptions.AffectsRender));
        }

        /// <summary>
        /// Resolves the reference service lazily from the service container.
        /// </summary>
        public DatabaseViewerFX()
            : this(ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>())
        {
        }

        public DatabaseViewerFX(ILazy<IGlobalReferenceService> globalReferenceService)
        {
            Assert.IsNotNull(globalReferenceService, nameof(globalReferenceService));

            this.globalReferenceService = globalReferenceService;

            var platformFactoryService = ServiceContainerCF.GetService<IPlatformFactoryService>();
            this.databaseViewerLogic = platformFactoryService.Create<IDatabaseViewerLogic>();

            // Lazy factories defer reading the repository file and querying the screen manager
            // until the first column is generated or widths are saved.
            this.cachedColumnWidths = new Lazy<Dictionary<DatabaseViewerColumn, DataGridLength>>(this.GetCachedColumnWidths);
            this.activeScreenName = new Lazy<string>(this.GetScreenNameFromActiveScreen);
            // Sets the field rather than the property, because ShowHideControls needs
            // m_ItemsContainerGrid, which exists only after InitializeComponent.
            this.isControlsVisible = true;

            InitializeComponent();

            this.Background = new SolidColorBrush(Color.FromRgb(0xF0, 0xF0, 0xF0));
            this.ButtonBackground = new SolidColorBrush(Color.FromRgb(0xF0, 0xF0, 0xF0));
            // WPF bindings format values with the element's Language, so this makes dates and
            // numbers in the grid follow the current culture.
            this.Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);

            // The file-picker button is shown only for a locally hosted storage provider; this
            // must follow InitializeComponent, which creates the button.
            this.m_SelectDatabaseButton.Visibility = this.databaseViewerLogic.IsLocallyHostedStorageProvider ? Visibility.Visible : Visibility.Collapsed;
        }

        #region Public Methods

        /// <summary>
        /// The grid is cleared first so that a null query result leaves it empty. SetDatabasePath
        /// clears the grid again, so it has to run before ItemsSource is assigned.
        /// </summary>
        public void SendSelectQuery(string sqlQuery, string databasePath)
        {
            this.ClearDataTable();

            var dataTable = this.databaseViewerLogic.SelectQuery(sqlQuery, databasePath);
            if (dataTable == null)
            {
                return;
            }

            if (this.isControlsVisible)
            {
                this.SetDatabasePath(databasePath);
            }

            this.m_DataTableGridView.ItemsSource = dataTable.DefaultView;
        }

        /// <summary>
        /// Re-applies DatabaseName and DataTableName at runtime.
        /// </summary>
        public void ShowData()
        {
            this.SetPropertiesIfExists();
        }

        /// <summary>
        /// Runs after XAML or deserialization has assigned the properties, so both names are
        /// present when loading starts.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();
            this.SetPropertiesIfExists();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Dispose
        /// </summary>
        protected virtual void Dispose()
        {
            // Widths are saved while the grid still holds its columns, and the logic object is
            // disposed only after that.
            this.UnregisterEvents();
            ((IDisposable)this.databaseViewerLogic).Dispose();
        }

        #endregion

        #region Private Methods

        #region GUI Visibility

        private void ShowHideControls()
        {
            if (this.isControlsVisible)
            {
                this.m_ItemsContainerGrid.Visibility = Visibility.Visible;
            }
            else
            {
                // Hidden keeps the strip's layout space, so the grid does not move when the
                // controls are hidden.
                this.m_ItemsContainerGrid.Visibility = Visibility.Hidden;
            }
        }

        #endregion

        #region Setting a database path

        private void OpenFileExplorer()
        {
            try
            {
                var initialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);

                if (string.IsNullOrWhiteSpace(initialDirectory))
                {
                    initialDirectory = @"C:\";
                }

                // Check if the directory is valid
                if (!Directory.Exists(initialDirectory))
                {
                    // Create the directory if it does not exist
                    Directory.CreateDirectory(initialDirectory);
                }
            }
            catch (Exception)
            {
            }

            // The dialog starts in the application startup folder and lists database files;
            // cancelling leaves the current path and grid unchanged.
            var fileDialog = new OpenFileDialog();

            fileDialog.InitialDirectory = PeldevioApplication.StartupPath;
            fileDialog.Filter = FileDialogFilters.DatabaseFiles.Value;

            if (fileDialog.ShowDialog() == true)
            {
                this.SetDatabasePath(fileDialog.FileName);
            }
        }

        /// <summary>
        /// Replaces the current database path, refills the table combo box from that database and
        /// clears the grid so that rows from the previous database are not shown.
        /// </summary>
        private void SetDatabasePath(string databasePath)
        {
            this.databaseName = databasePath;

            this.tables = this.databaseViewerLogic.GetTableNames(this.databaseName).ToList();
            // Clearing first prevents names from a previous database from remaining in the list.
            this.m_TableComboBox.Items.Clear();
            foreach (var table in this.tables)
            {
                this.m_TableComboBox.Items.Add(table);
            }

            ClearDataTable();
        }

        #endregion

        #region Setting data table

        /// <summary>
        /// Ignores empty names and names that are not in the current database, so an invalid
        /// DataTableName leaves the grid untouched.
        /// </summary>
        private void SetTable(string tableName)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                return;
            }

            var tables = this.databaseViewerLogic.GetTableNames(this.DatabaseName);
            if (!tables.Contains(tableName))
            {
                return;
            }

            this.tableName = tableName;
            ClearDataTable();
            // Runs before the data is read, so the alarm table can be prepared for export before
            // its contents are loaded.
            this.CallExportDBMethods(tableName);

            // Get table contents
            DataTable dataTable = null;
            try
            {
                dataTable = this.databaseViewerLogic.GetTableData(tableName);
            }
            catch (Exception ex)
            {
                // A load failure is reported in a message box whose caption is the translated
                // failure text followed by the table name; the grid stays cleared.
                var messageBoxService = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceCF>();

                var caption = string.Format("{0} {1}", TextsCF.FailedToLoadTable.GetTranslation(), tableName);
                messageBoxService.Show(ex.Message, caption, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);
            }

            if (dataTable == null)
            {
                return;
            }

            // Attached before ItemsSource is set so that the columns generated for the new source
            // pass through the width and date handling.
            this.m_DataTableGridView.AutoGeneratingColumn += new System.EventHandler<DataGridAutoGeneratingColumnEventArgs>(this.DataTableGridView_AutoGeneratingColumn);
            this.m_DataTableGridView.ItemsSource = dataTable.DefaultView;
        }

        private string GetScreenNameFromActiveScreen()
        {
            var screenManager = ServiceContainerCF.GetServiceSafe<IScreenManager>();

            if (screenManager != null)
            {
                return screenManager.ActiveScreen.Name;
            }

            return null;
        }

        /// <summary>
        /// Builds the width key from the header, control name, screen, database and table, and
        /// applies a remembered width or records the current one. If no table has been selected
        /// yet, it falls back to DataTableName.
        /// </summary>
        private void DataTableGridView_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            if (string.IsNullOrEmpty(this.tableName))
            {
                this.tableName = DataTableName;
            }

            var databaseViewerColumn = new DatabaseViewerColumn
            {
                ColumnName = e.Column.Header.ToString(),
                Control = this.Name,
                Screen = this.activeScreenName.Value,
                Database = this.DatabaseName,
                Table = this.tableName
            };

            if (this.cachedColumnWidths.Value.ContainsKey(databaseViewerColumn))
            {
                e.Column.Width = this.cachedColumnWidths.Value[databaseViewerColumn];
            }
            else
            {
                databaseViewerColumn.ColumnWidth = (int)e.Column.ActualWidth;
                this.cachedColumnWidths.Value.Add(databaseViewerColumn, e.Column.Width);
            }

            if (e.PropertyType != typeof(DateTime))
            {
                return;
            }

            e.Column = this.GenerateDateTimeColumn(e);
        }

        /// <summary>
        /// Writes each visible column's ActualWidth to the repository under the current table. It
        /// runs before SetTable changes tableName, so the widths are stored for the table being
        /// left. The file is saved only when the grid has at least one column.
        /// </summary>
        private void UnregisterEvents()
        {
            foreach (var column in this.m_DataTableGridView.Columns)
            {
                var dataTableColumn = new DatabaseViewerColumn
                {
                    Screen = this.activeScreenName.Value,
                    Database = this.DatabaseName,
                    Table = this.tableName,
                    Control = Name,
                    ColumnName = column.Header.ToString(),
                    ColumnWidth = (int)column.ActualWidth
                };

                this.RepositoryColumns.Update(dataTableColumn);
            }

            if (this.m_DataTableGridView.Columns != null && this.m_DataTableGridView.Columns.Count > 0)
            {
                this.RepositoryColumns.Save();
            }
        }

        private void ClearDataTable()
        {
            this.m_DataTableGridView.ItemsSource = null;
        }

        #endregion

        #region Init

        /// <summary>
        /// Does nothing in design mode or while either name is unset. With the controls visible, it
        /// fills the combo box through SetDatabasePath; otherwise it only passes the path to the
        /// logic. The table is loaded only if the database exists.
        /// </summary>
        private void SetPropertiesIfExists()
        {
            // ReSharper disable once InconsistentNaming
            var IsInDesignMode = PeldevioDesignerProperties.IsInDesignMode;

            if (IsInDesignMode)
            {
                return;
            }

            // Not set
            // variational (control/config), de-serializations
            if (!this.IsPropertiesSet)
            {
                return;
            }

            if (this.isControlsVisible)
            {
                this.SetDatabasePath(this.databaseName);
            }
            else
            {
                this.databaseViewerLogic.DatabasePath = this.databaseName;
            }

            if (!this.databaseViewerLogic.Exists())
            {
                return;
            }

            this.SetTable(this.dataTableName);
        }

        #endregion

        #region Repository

        private Dictionary<DatabaseViewerColumn, DataGridLength> GetCachedColumnWidths()
        {
            // Dictionary.Add throws on a duplicate key, and under this comparer two stored entries
            // with the same identity count as duplicates.
            var result = new Dictionary<DatabaseViewerColumn, DataGridLength>(new DatabaseViewerColumnEqualityComparer());

            foreach (var columnWithWidth in this.RepositoryColumns.LoadComponentDatabaseViewerColumns(null))
            {
                result.Add(columnWithWidth, new DataGridLength(columnWithWidth.ColumnWidth));
            }

            return result;
        }

        /// <summary>
        /// One repository per process is shared through the service container, backed by
        /// Data\DatabaseViewerColumns.xml under the startup path. The first control that needs it
        /// registers it, and each control then caches the instance.
        /// </summary>
        private DatabaseViewerColumnRepository RepositoryColumns
        {
            get
            {
                if (this.repositoryColumns is not null)
                {
                    return this.repositoryColumns;
                }

                var configurationFilePath = string.Format(@"{0}\Data\DatabaseViewerColumns.xml", PeldevioApplication.StartupPath);
                if (!ServiceContainerCF.Instance.IsServicePresent<DatabaseViewerColumnRepository>())
                {
                    ServiceContainerCF.Instance.AddService(typeof(DatabaseViewerColumnRepository), new DatabaseViewerColumnRepository(configurationFilePath));
                }

                this.repositoryColumns = ServiceContainerCF.GetService<DatabaseViewerColumnRepository>();

                return this.repositoryColumns;
            }
        }

        #endregion

        #region DataBase synchronization

        /// <summary>
        /// Only acts outside design mode, when a global "AlarmServer" object exists and the
        /// requested table is its table; the import/export service then prepares the alarm
        /// database.
        /// </summary>
        private void CallExportDBMethods(string tableName)
        {
            // ReSharper disable once InconsistentNaming
            var IsInDesignMode = PeldevioDesignerProperties.IsInDesignMode;

            if (IsInDesignMode)
            {
                return;
            }

            var alarmServer = this.globalReferenceService.Value.GetObject<IAlarmServer>("AlarmServer");

            // ReSharper disable once MergeIntoPattern
            if (alarmServer is null || tableName != alarmServer.DataBaseTableName)
            {
                return;
            }

            var databaseExportService = ServiceContainerCF.GetService<IDatabaseImportExportService>();
            databaseExportService.PrepareAlarmDatabaseForExport();
        }

        #endregion

        private DataGridTextColumn GenerateDateTimeColumn(DataGridAutoGeneratingColumnEventArgs args)
        {
            var dateTimeConverter = new DateTimeToStringConverter();

            var column = new DataGridTextColumn();
            column.Header = args.Column.Header;
            var columnBinding = new Binding(args.PropertyName);
            columnBinding.Converter = dateTimeConverter;
            column.Binding = columnBinding;

            return column;
        }

        #endregion

        #region Event Handler Methods

        private void SelectDatabaseButton_Click(object sender, RoutedEventArgs e)
        {
            this.OpenFileExplorer();
        }

        private void TableComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBoxSelecteditem = m_TableComboBox.SelectedItem;

            // The selection becomes null when OnDeactivated resets the index or when the items are
            // cleared; in that case nothing is saved or loaded.
            if (comboBoxSelecteditem is null)
            {
                return;
            }

            // Saves widths for the outgoing table before SetTable switches tableName.
            this.UnregisterEvents();
            this.SetTable(m_TableComboBox.SelectedItem.ToString());
        }

        /// <summary>
        /// Routes the interface call to the protected virtual Dispose so that subclasses can extend
        /// it.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose();
        }

        void IHibernation.OnDeactivated()
        {
            // Resetting the index raises SelectionChanged with no item, which that handler
            // ignores.
            this.m_TableComboBox.SelectedIndex = -1;
            this.ClearDataTable();
        }

        void IHibernation.OnActivated()
        {
            // Reloads from DatabaseName and DataTableName, so a table picked by hand before
            // deactivation is not restored.
            this.SetPropertiesIfExists();
        }

        #endregion
    }
}
#pragma warning restore HAA0502 // Explicit new reference type allocation
