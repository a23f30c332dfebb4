/*
 * Shows the rows of a database table in a WPF data grid. The user can pick a database file and a
 * table, or the control loads the database and table set in DatabaseName and DataTableName when
 * initialization ends, when ShowData is called, or when it is reactivated. All database access
 * goes through an IDatabaseViewerLogic instance made by the platform factory. Table names fill the
 * combo box, and the chosen table's DataTable becomes the grid's ItemsSource. Column widths are
 * keyed by screen, control, database, table and column name. Saved widths are applied as columns
 * are generated, and current widths are written back before a table switch and on disposal.
 */
using Core.Api.DI.PlatformFactory;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Attributes;
using Core.Controls.Api;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Lifecycle;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;
using Core.Controls.Api.Variations;
using Core.Controls.Api.Visualization;
using Microsoft.Win32;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Converters;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.Logic;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Controls.DatabaseViewer
{
	[HelpID("objects.html#database-viewer-object")]
	[ScriptAdapter(typeof(DatabaseViewerAdapter))]
	[ControlMetadata(typeof(DatabaseViewerFX), DefaultWidth = 512d, DefaultHeight = 412d, DisplayName = "DatabaseViewerObject", GroupName = "ObjectsGalleryGroupNameHmiControls", FontIconUniCodeCharacter = "\uEFD5", Priority = 42)]
	[MappedCFType(typeof(DatabaseViewerCF))]
	[MappedCFEvent("MouseEnter", "MouseEnter")]
	[MappedCFEvent("MouseLeave", "MouseLeave")]
	[MappedCFEvent("MouseUp", "MouseUp")]
	[MappedCFEvent("MouseDown", "MouseDown")]
	[NonRotatable]
	[MappedCFProperty("FontSize", "FontSizePixels")]
	[NoDefaultDataItem]
	[SupportsSaveVariation(false)]
	[RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.DatabaseViewerSettingsViewModel, ControlsIde", SortOrder = 1)]
	[RibbonDefaultContext("General")]
	public partial class DatabaseViewerFX : UserControl, IDisposable, IHibernation, IFontInitialInfo
	{
		public const string DatabaseNamePropertyName = "DatabaseName";

		public const string DataTableNamePropertyName = "DataTableName";

		/// <summary>
		/// Runs queries, lists tables and checks whether the database exists; it is disposed
		/// together with the control in Dispose.
		/// </summary>
		private readonly IDatabaseViewerLogic databaseViewerLogic;

		private readonly ILazy<IGlobalReferenceService> globalReferenceService;

		/// <summary>
		/// Snapshot of the table names read by the most recent OpenDatabase call; nothing else
		/// assigns it.
		/// </summary>
		private IList<string> tableNames;

		/// <summary>
		/// When false, the selection area is hidden and configured data is loaded without filling
		/// the table combo box.
		/// </summary>
		private bool isControlsVisible = true;

		private string dataTableName;

		private string databaseName;

		/// <summary>
		/// Table whose columns are currently shown, used as part of each column-width key; column
		/// generation falls back to DataTableName while it is empty.
		/// </summary>
		private string tableNameValue;

		private DatabaseViewerColumnRepository repository;

		/// <summary>
		/// Built from the repository on first use and compared with
		/// DatabaseViewerColumnEqualityComparer; columns seen for the first time are added with
		/// their current width.
		/// </summary>
		private readonly Lazy<Dictionary<DatabaseViewerColumn, DataGridLength>> columnWidths;

		/// <summary>
		/// Active screen name, resolved once on first use; null when no IScreenManager service is
		/// registered.
		/// </summary>
		private readonly Lazy<string> screeNameValue;

		private FontFamily initialFont;

		private double initialFontSize;

		public static readonly DependencyProperty DateTimeColumnProperty = DependencyProperty.Register("DateTimeColumn", typeof(Binding), typeof(DatabaseViewerFX), new UIPropertyMetadata(null));

		public static readonly DependencyProperty ColumnHeaderBackgroundProperty = DependencyProperty.Register("ColumnHeaderBackground", typeof(Brush), typeof(DatabaseViewerFX), new FrameworkPropertyMetadata(Brushes.LightGray, FrameworkPropertyMetadataOptions.AffectsMeasure));

		public static readonly DependencyProperty ButtonBackgroundProperty = DependencyProperty.Register("ButtonBackground", typeof(Brush), typeof(DatabaseViewerFX), new FrameworkPropertyMetadata(Brushes.LightGray, FrameworkPropertyMetadataOptions.AffectsMeasure));

		[DisplayName("Property_DateTimeColumn")]
		public Binding DateTimeColumn
		{
			get
			{
				return (Binding)GetValue(DateTimeColumnProperty);
			}
			set
			{
				SetValue(DateTimeColumnProperty, value);
			}
		}

		[DisplayName("Property_DataTableName")]
		[PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.DatabaseViewerDataEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		public string DataTableName
		{
			get
			{
				return dataTableName;
			}
			set
			{
				dataTableName = value;
			}
		}

		[DisplayName("Property_DatabaseName")]
		[PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.DatabaseViewerDataEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		public string DatabaseName
		{
			get
			{
				return databaseName;
			}
			set
			{
				databaseName = value;
			}
		}

		[DisplayName("Property_ColumnHeaderBackgroundColor")]
		public Brush ColumnHeaderBackground
		{
			get
			{
				return (Brush)GetValue(ColumnHeaderBackgroundProperty);
			}
			set
			{
				SetValue(ColumnHeaderBackgroundProperty, value);
			}
		}

		[DisplayName("Property_ButtonColor")]
		public Brush ButtonBackground
		{
			get
			{
				return (Brush)GetValue(ButtonBackgroundProperty);
			}
			set
			{
				SetValue(ButtonBackgroundProperty, value);
			}
		}

		[DisplayName("Property_IsControlsVisible")]
		public bool IsControlsVisible
		{
			get
			{
				return isControlsVisible;
			}
			set
			{
				isControlsVisible = value;
				UpdateControlsVisibility();
			}
		}

		/// <summary>
		/// True only when both the database and the table name are non-empty.
		/// </summary>
		private bool IsPropertySet
		{
			get
			{
				if (!string.IsNullOrEmpty(databaseName))
				{
					return !string.IsNullOrEmpty(dataTableName);
				}
				return false;
			}
		}

		public DatabaseViewerFX()
			: this(ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>())
		{
		}

		/// <summary>
		/// InitializeComponent must run before the named elements such as m_SelectDatabaseButton
		/// are touched; the select-database button appears only for a locally hosted storage
		/// provider.
		/// </summary>
		public DatabaseViewerFX(ILazy<IGlobalReferenceService> globalReferenceService)
		{
			Assert.IsNotNull(globalReferenceService, "globalReferenceService");
			InitializeComponent();
			columnWidths = new Lazy<Dictionary<DatabaseViewerColumn, DataGridLength>>(InitializeColumnWidths);
			this.globalReferenceService = globalReferenceService;
			screeNameValue = new Lazy<string>(GetActiveScreenName);
			IPlatformFactoryService service = ServiceContainerCF.GetService<IPlatformFactoryService>();
			databaseViewerLogic = service.Create<IDatabaseViewerLogic>();
			// Setting Language from the current culture makes WPF bindings format numbers and
			// dates in that culture rather than en-US.
			Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
			Background = new SolidColorBrush(Color.FromRgb(40, 40, 40));
			ButtonBackground = new SolidColorBrush(Color.FromRgb(40, 40, 40));
			m_SelectDatabaseButton.Visibility = (databaseViewerLogic.IsLocallyHostedStorageProvider ? Visibility.Visible : Visibility.Collapsed);
		}

		/// <summary>
		/// Sets the default font family for every instance of this control.
		/// </summary>
		static DatabaseViewerFX()
		{
			FontFamilyProperty.OverrideMetadata(typeof(DatabaseViewerFX), new FrameworkPropertyMetadata(ApplicationConstants.DefaultFontFamily, FrameworkPropertyMetadataOptions.AffectsMeasure));
		}

		/// <summary>
		/// Refreshes the table list only when the selection controls are visible; the query result
		/// itself is shown in either case.
		/// </summary>
		public void SendSelectQuery(string sqlQuery, string databasePath)
		{
			ClearTable();
			// The grid is cleared first, so it stays empty when the logic returns null.
			DataTable dataTable = databaseViewerLogic.SelectQuery(sqlQuery, databasePath);
			if (dataTable != null)
			{
				if (isControlsVisible)
				{
					OpenDatabase(databasePath);
				}
				m_DataTableGridView.ItemsSource = dataTable.DefaultView;
			}
		}

		public void ShowData()
		{
			ShowDataSettedUnderControlDescription();
		}

		/// <summary>
		/// Values set in markup are in place only after base.EndInit, so configured data is loaded
		/// after it.
		/// </summary>
		public override void EndInit()
		{
			base.EndInit();
			ShowDataSettedUnderControlDescription();
		}

		/// <summary>
		/// Column widths are persisted while the logic object is still alive, then the logic is
		/// disposed.
		/// </summary>
		protected virtual void Dispose()
		{
			UnsubscribeFromColumnEvents();
			databaseViewerLogic.Dispose();
		}

		/// <summary>
		/// Hidden keeps the container's layout space, unlike Collapsed.
		/// </summary>
		private void UpdateControlsVisibility()
		{
			if (isControlsVisible)
			{
				m_ItemsContainerGrid.Visibility = Visibility.Visible;
			}
			else
			{
				m_ItemsContainerGrid.Visibility = Visibility.Hidden;
			}
		}

		/// <summary>
		/// Makes sure the common application data folder exists and ignores any error while doing
		/// so; the dialog itself starts in the application startup path.
		/// </summary>
		private void OpenDatabaseFromDialog()
		{
			try
			{
				string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				if (string.IsNullOrWhiteSpace(folderPath))
				{
					folderPath = "C:\\ProgramData";
				}
				if (!Directory.Exists(folderPath))
				{
					Directory.CreateDirectory(folderPath);
				}
			}
			catch (Exception)
			{
			}
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.RestoreDirectory = true;
			openFileDialog.Filter = FileDialogFilters.DatabaseFiles.Value;
			openFileDialog.InitialDirectory = PeldevioApplication.StartupPath;
			bool? dialogResult = openFileDialog.ShowDialog();
			bool? flag = true;
			// True only when the dialog returned true; cancel (false) or null leaves the current
			// database unchanged.
			if (dialogResult.GetValueOrDefault() == flag.GetValueOrDefault() & dialogResult.HasValue)
			{
				OpenDatabase(openFileDialog.FileName);
			}
		}

		/// <summary>
		/// Stores the path in databaseName so that GetTableData checks tables against this
		/// database; the combo box is refilled and the grid emptied until a table is chosen.
		/// </summary>
		private void OpenDatabase(string filePath)
		{
			databaseName = filePath;
			m_TableComboBox.Items.Clear();
			tableNames = Enumerable.ToList<string>(databaseViewerLogic.GetTableNames(databaseName));
			foreach (string tableName in tableNames)
			{
				m_TableComboBox.Items.Add(tableName);
			}
			ClearTable();
		}

		/// <summary>
		/// Ignores empty names and names that are not in the current database's table list. A load
		/// failure shows a message box captioned with the translated failure text plus the quoted
		/// table name, and the grid stays empty.
		/// </summary>
		private void GetTableData(string selectedTable)
		{
			if (!string.IsNullOrEmpty(selectedTable) && Enumerable.Contains<string>(databaseViewerLogic.GetTableNames(DatabaseName), selectedTable))
			{
				tableNameValue = selectedTable;
				ClearTable();
				// The alarm database is prepared before the table is read, so the data shown comes
				// after that step.
				ProvideAlarmDatabaseBackup(selectedTable);
				DataTable dataTable = null;
				try
				{
					dataTable = databaseViewerLogic.GetTableData(selectedTable);
				}
				catch (Exception ex)
				{
					IMessageBoxServiceCF serviceSafe = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceCF>();
					string caption = string.Format("{0} '{1}'.", TextsCF.FailedToLoadTable.GetTranslation(), selectedTable);
					serviceSafe.Show(ex.Message, caption, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Hand, PeldevioDialogResult.None);
				}
				if (dataTable != null)
				{
					// The handler is attached before ItemsSource is set, so it sees every column
					// the grid generates for this table.
					m_DataTableGridView.AutoGeneratingColumn += OnDataGridColumnGeneration;
					m_DataTableGridView.ItemsSource = dataTable.DefaultView;
				}
			}
		}

		private string GetActiveScreenName()
		{
			IScreenManager serviceSafe = ServiceContainerCF.GetServiceSafe<IScreenManager>();
			if (serviceSafe == null)
			{
				return null;
			}
			return serviceSafe.ActiveScreen.Name;
		}

		/// <summary>
		/// Example: the first time column "Value" of a given table appears, its key is stored with
		/// the column's current width; on later loads the same key matches and the stored width is
		/// applied.
		/// </summary>
		private void OnDataGridColumnGeneration(object sender, DataGridAutoGeneratingColumnEventArgs e)
		{
			if (string.IsNullOrEmpty(tableNameValue))
			{
				tableNameValue = DataTableName;
			}
			DatabaseViewerColumn key = new DatabaseViewerColumn
			{
				ColumnName = e.Column.Header.ToString(),
				Control = Name,
				Screen = screeNameValue.Value,
				Database = DatabaseName,
				Table = tableNameValue
			};
			if (columnWidths.Value.ContainsKey(key))
			{
				e.Column.Width = columnWidths.Value[key];
			}
			else
			{
				key.ColumnWidth = (int)e.Column.ActualWidth;
				columnWidths.Value.Add(key, e.Column.Width);
			}
			// Columns whose property type is exactly DateTime are replaced with a text column that
			// formats through a converter.
			if (!(e.PropertyType != typeof(DateTime)))
			{
				e.Column = GenerateDateTimeColumn(e);
			}
		}

		/// <summary>
		/// Writes each column's current actual width to the repository under the same key fields
		/// used during generation, then saves, but only when the grid has columns.
		/// </summary>
		private void UnsubscribeFromColumnEvents()
		{
			IEnumerator<DataGridColumn> enumerator = m_DataTableGridView.Columns.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					DataGridColumn current = enumerator.Current;
					DatabaseViewerColumn column = new DatabaseViewerColumn
					{
						Screen = screeNameValue.Value,
						Database = DatabaseName,
						Table = tableNameValue,
						Control = Name,
						ColumnName = current.Header.ToString(),
						ColumnWidth = (int)current.ActualWidth
					};
					Repository.Update(column);
				}
			}
			finally
			{
				if (enumerator != null)
				{
					enumerator.Dispose();
				}
			}
			if (m_DataTableGridView.Columns != null && m_DataTableGridView.Columns.Count > 0)
			{
				Repository.Save();
			}
		}

		private void ClearTable()
		{
			m_DataTableGridView.ItemsSource = null;
		}

		/// <summary>
		/// Does nothing in design mode or when either name is unset. Visible controls get a filled
		/// combo box; otherwise only the logic's path is set. The table loads only if the database
		/// exists.
		/// </summary>
		private void ShowDataSettedUnderControlDescription()
		{
			if (!PeldevioDesignerProperties.IsInDesignMode && IsPropertySet)
			{
				if (isControlsVisible)
				{
					OpenDatabase(databaseName);
				}
				else
				{
					databaseViewerLogic.DatabasePath = databaseName;
				}
				if (databaseViewerLogic.Exists())
				{
					GetTableData(dataTableName);
				}
			}
		}

		/// <summary>
		/// Dictionary.Add throws if the repository returns two columns that the comparer treats as
		/// equal.
		/// </summary>
		private Dictionary<DatabaseViewerColumn, DataGridLength> InitializeColumnWidths()
		{
			Dictionary<DatabaseViewerColumn, DataGridLength> dictionary = new Dictionary<DatabaseViewerColumn, DataGridLength>(new DatabaseViewerColumnEqualityComparer());
			using (IEnumerator<DatabaseViewerColumn> enumerator = Repository.LoadComponentDatabaseViewerColumns(null).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					DatabaseViewerColumn current = enumerator.Current;
					dictionary.Add(current, new DataGridLength(current.ColumnWidth));
				}
			}
			return dictionary;
		}

		/// <summary>
		/// One repository is shared through the service container: the first instance registers it
		/// with a file name built from the common application data path, later instances reuse it,
		/// and each caches it in its own field.
		/// </summary>
		private DatabaseViewerColumnRepository Repository
		{
			get
			{
				if (repository == null)
				{
					string text = string.Format(ApplicationConstants.DatabaseViewerUserSettingsFileName, GlobalsBase.Environment.Application.CommonApplicationData);
					if (!ServiceContainerCF.Instance.IsServicePresent<DatabaseViewerColumnRepository>())
					{
						ServiceContainerCF.Instance.AddService(typeof(DatabaseViewerColumnRepository), new DatabaseViewerColumnRepository(text));
					}
					repository = ServiceContainerCF.GetService<DatabaseViewerColumnRepository>();
				}
				return repository;
			}
		}

		/// <summary>
		/// Runs the export preparation only outside design mode, and only when the selected table's
		/// name exactly equals the alarm server's table name.
		/// </summary>
		private void ProvideAlarmDatabaseBackup(string selectedTable)
		{
			if (!PeldevioDesignerProperties.IsInDesignMode)
			{
				IAlarmServer alarmServer = globalReferenceService.Value.GetObject<IAlarmServer>("$AlarmObject");
				if (alarmServer != null && !(selectedTable != alarmServer.DataBaseTableName))
				{
					ServiceContainerCF.GetService<IDatabaseImportExportService>().PrepareAlarmDatabaseForExport();
				}
			}
		}

		/// <summary>
		/// Keeps the original header and binds to the same property name, so only the display
		/// format changes.
		/// </summary>
		private DataGridTextColumn GenerateDateTimeColumn(DataGridAutoGeneratingColumnEventArgs dataGridAutoGeneratingColumnEventArgs)
		{
			DataGridTextColumn column = new DataGridTextColumn
			{
				Header = dataGridAutoGeneratingColumnEventArgs.Column.Header
			};
			Binding binding = new Binding(dataGridAutoGeneratingColumnEventArgs.PropertyName);
			binding.Converter = new DateTimeToStringConverter();
			column.Binding = binding;
			return column;
		}

		private void OnButtonClick(object sender, RoutedEventArgs e)
		{
			OpenDatabaseFromDialog();
		}

		/// <summary>
		/// A null selection, which happens when the items are cleared or the index is reset to -1,
		/// is ignored. Otherwise the outgoing table's widths are saved before the new table loads.
		/// </summary>
		private void OnSelectTableChanged(object sender, SelectionChangedEventArgs e)
		{
			if (m_TableComboBox.SelectedItem != null)
			{
				UnsubscribeFromColumnEvents();
				GetTableData(m_TableComboBox.SelectedItem.ToString());
			}
		}

		void IDisposable.Dispose()
		{
			Dispose();
		}

		FontFamily IFontInitialInfo.InitialFont
		{
			get
			{
				return initialFont;
			}
			set
			{
				initialFont = value;
			}
		}

		double IFontInitialInfo.InitialFontSize
		{
			get
			{
				return initialFontSize;
			}
			set
			{
				initialFontSize = value;
			}
		}

		/// <summary>
		/// Resetting the selection raises a change with a null item, which the handler ignores, so
		/// no widths are saved here.
		/// </summary>
		void IHibernation.OnDeactivated()
		{
			m_TableComboBox.SelectedIndex = -1;
			ClearTable();
		}

		/// <summary>
		/// Reloads the configured database and table.
		/// </summary>
		void IHibernation.OnActivated()
		{
			ShowDataSettedUnderControlDescription();
		}
	}
}
