/*
 * Implements a WPF window where the user picks an import module and a source file, maps the file's
 * columns to application properties, and confirms the import. Browsing for a file asks the
 * selected module for the separator, header and preview lines. UpdatePreview then rebuilds
 * m_PreviewGrid with a title, a row of mapping combo boxes, a header row and numbered data rows,
 * and marks the first row to import in green. Each combo box keeps its zero-based file column in
 * Tag, and StoreColumnMapping and ApplyColumnMapping copy the ImportTemplate's ColumnMapping to
 * and from the combos. For modules other than the Excel and text ones, a grid of parameter
 * checkboxes and a preview from IImportService can be shown instead. On import the mapping is
 * validated, parameters are pruned or collected, the connected file path is stored in the
 * provider's settings, and the dialog closes with DialogResult true.
 */
using Peldevio.ApplicationFramework.InformationDesignerImport.API;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Core.Api.Service;
using Core.Api.ProjectTarget;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    /// <summary>
    /// Interaction logic for ImportDialog.xaml
    /// </summary>
	public partial class ImportDialog : Window
    {
        /// <summary>
        /// Grid row indices of the column-mapping preview: title in row 0, mapping combo boxes in
        /// row 1, file title in row 2 and file header in row 3, with data lines from row 4. Rows
        /// are declared in the same order they are indexed, so these values match only while the
        /// builders run in that order.
        /// </summary>
        private const int TitleRow = 0;
        private const int MappingRow = 1;
        private const int FileTitleRow = 2;
        private const int FileHeaderRow = 3;
        private const int MinimumColumnCount = 2;
        private const int CellHeight = 30;
        private const int CellMargin = 5;
        /// <summary>
        /// Caps how many rows of module preview data are added to the grid.
        /// </summary>
        private const int MaxPreviewLineCount = 100;        
        /// <summary>
        /// Labels offered as checkboxes in the parameter selection grid, and also the prefixes used
        /// to match keys of the module preview data.
        /// </summary>
        private readonly IList<string> m_ParameterNames;
        /// <summary>
        /// Header line that the selected module reports for the current file; when it is empty,
        /// column names are generated from the first preview line.
        /// </summary>
        private string m_FileHeader;
        /// <summary>
        /// Choices shown in every mapping combo box; index 0 is always the skip-column entry added
        /// by SetProperties, followed by the supplied properties.
        /// </summary>
        private List<string> m_Properties;
        /// <summary>
        /// Column separator; only its first character is used when lines are split.
        /// </summary>
        private string m_Separator;
        /// <summary>
        /// Lines returned by the module's GetFilePreview for the current file and start row; they
        /// feed the preview grid and the column naming.
        /// </summary>
        private string[] m_PreviewLines;
        private List<IImportModule> m_ImportModules;
        private ImportTemplate m_ImportTemplate;
        /// <summary>
        /// Maps a property name to a zero-based file column; filled by ValidatePropertyMapping from
        /// the combos with a non-skip selection, and handed to the module in
        /// ConfigureSelectedModule.
        /// </summary>
        private Dictionary<string, int> m_PropertyMapping;
        private IImportModule m_SelectedModule;
        private string m_TerminalName;
        private IImportExportOptions m_ImportOptions;
        private readonly IImportViewProvider m_ImportViewProvider;
        /// <summary>
        /// Rows produced by a module preview, each a dictionary of key to value; it stays null
        /// until a module preview has run, and CompleteImport uses that to choose how parameters
        /// are handled.
        /// </summary>
        private IList<Dictionary<string, string>> m_ImportedPreviewData;
        /// <summary>
        /// Names of checked parameters, appended by CollectParametersToImport when no module
        /// preview data exists.
        /// </summary>
        private IList<string> m_ParametersToImport;

		/// <summary>
		/// Fills the parameter name list with Position first, then builds the controls;
		/// InitializeComponent must run before any named control is touched. The Import and save
		/// buttons start disabled, and setting Properties prepends the skip entry. When the
		/// provider's settings hold a connected import file path, the connect box is checked,
		/// Refresh is enabled and the file name is filled in.
		/// </summary>
		public ImportDialog(string[] properties, IImportViewProvider importViewProvider, IImportExportOptions importOptions)
		{
			this.m_ParameterNames = new List<string>()
			{
				TextsIde.ImportDialog_Position,
				TextsIde.Entries_Position_Name,
				TextsIde.Entries_Position_Description,
				TextsIde.Entries_Position_Type,
				TextsIde.Types_Position_Name,
				TextsIde.Types_Position_Description,
				TextsIde.NotificationLevels_Position_Status,
				TextsIde.UserManagement_Position_Password,
				TextsIde.UserGroups_Position_Priority,
				TextsIde.Languages_Position_IsUnicodeApplication
			};
			InitializeComponent();
			this.ParametersToImport = new List<string>();
			this.PropertyMapping = new Dictionary<string, int>();
			m_ImportButton.IsEnabled = false;
			m_SaveImportStepsButton.IsEnabled = false;
			this.AddSeparators();
			m_MoreSettings.IsExpanded = false;
			this.Properties = properties;
			this.m_ImportViewProvider = importViewProvider;
			this.m_ImportOptions = importOptions;
			if (string.IsNullOrEmpty(importViewProvider.ImportSettings.ConnectedImportFilePath) == false)
			{
				this.m_ConnectImportFileCheckBox.IsChecked = true;
				this.m_RefreshButton.IsEnabled = true;
				this.Filename = importViewProvider.ImportSettings.ConnectedImportFilePath;
			}
			else
			{
				this.m_ConnectImportFileCheckBox.IsChecked = false;
				this.m_RefreshButton.IsEnabled = false;
			}
		}
        /// <summary>
        /// Binds the modules to the selector and picks the initial selection in two steps. First it
        /// uses the index remembered in the options when that index is within the list, otherwise
        /// 0. It then overrides this with the first module flagged IsDefaultModule, which is also
        /// stored directly as the selected module. Example: remembered index 4 with three modules
        /// falls back to 0; if the second module is the default, index 1 wins.
        /// </summary>
        public List<IImportModule> ImportModules
        {
            get
            {
                return this.m_ImportModules;
            }
            set
            {
                this.m_ImportModules = value;
				this.m_ImportModule.ItemsSource = this.m_ImportModules;
				if (this.m_ImportOptions.SelectedModuleIndex <= this.m_ImportModules.Count - 1)
				{
					this.m_ImportModule.SelectedIndex = this.m_ImportOptions.SelectedModuleIndex;
				}
				else
				{
					this.m_ImportModule.SelectedIndex = 0;
				}
				int number = 0;
                foreach (var item in this.m_ImportModules)
                {
					if (item.IsDefaultModule)
					{
						this.SelectedImportExportModule = item;
						this.m_ImportModule.SelectedIndex = number;
						break;
					}
					number++;
                }
            }
        }
        /// <summary>
        /// Created on demand, so readers never get null, even after null has been assigned.
        /// </summary>
        public Dictionary<string, int> PropertyMapping
        {
            get
            {
                if (this.m_PropertyMapping == null)
				{
					this.m_PropertyMapping = new Dictionary<string, int>();
				}
                return this.m_PropertyMapping;
            }
            set
            {
                this.m_PropertyMapping = value;
            }
        }
        public string Separator
        {
            get
            {
                return this.m_Separator;
            }
            set
            {
                this.m_Separator = value;
            }
        }
        /// <summary>
        /// Both values come from the template, which the Template getter creates on first access;
        /// ConfigureSelectedModule passes them to the module.
        /// </summary>
        public int ImportStartRow
        {
            get
            {
                return this.Template != null ? this.Template.FirstImportRow : 1;
            }
        }
        public int ImportNumberOfRows
        {
            get
            {
                if (this.Template == null)
                {
                    return -1;
                }
                return this.Template.NumberOfImportRows;
            }
        }
        /// <summary>
        /// Backed directly by the file name text box, so typed text and browsed paths are the same
        /// value.
        /// </summary>
        public string Filename
        {
            get
            {
                return this.m_FileNameTextBox.Text;
            }
            set
            {
                this.m_FileNameTextBox.Text = value;
            }
        }
        /// <summary>
        /// Returns a new array with the skip entry at index 0 followed by the properties; assigning
        /// goes through SetProperties, which puts the skip entry in front.
        /// </summary>
        public string[] Properties
        {
            get
            {
                return this.m_Properties.ToArray();
            }
            set
            {
                this.SetProperties(value);
            }
        }
        public IImportModule SelectedImportExportModule
        {
            get
            {
                return this.m_SelectedModule;
            }
            set
            {
                this.m_SelectedModule = value;
            }
        }
        public IImportViewProvider ImportViewProvider
        {
            get
            {
                return this.m_ImportViewProvider;
            }
        }
        public IList<Dictionary<string, string>> ImportedPreviewData
        {
            get 
            {
                return this.m_ImportedPreviewData;
            }
            set
            {
                this.m_ImportedPreviewData = value;
            }
        }
        public IList<string> ParametersToImport
        {
            get
            {
                return this.m_ParametersToImport;
            }
            set
            {
                this.m_ParametersToImport = value;
            }
        }
        /// <summary>
        /// False for the Excel and text modules; for any other module, true only when the chosen
        /// file exists. OnBrowseFile uses it to decide whether to show the parameter checkbox grid.
        /// </summary>
        private bool IsParameterSelectionRequired
        {
            get
            {
				if (SelectedImportExportModule is ExcelImportModule || SelectedImportExportModule is TextImportModule)
				{
					return false;
				}
				return File.Exists(Filename);
            }
        }

        /// <summary>
        /// Requires a selected module; true when that module has no template file path.
        /// </summary>
        private bool IsTemplateFilePathEmpty()
        {
			return string.IsNullOrEmpty(this.m_SelectedModule.TemplateFilePath);
        }

        /// <summary>
        /// Created on first access, so it is never null when read. Assigning a template, as
        /// LoadTemplate does, rebuilds the preview at once when a file name is set, so the new
        /// start row and mapping take effect.
        /// </summary>
        private ImportTemplate Template
        {
            get
            {
                if (this.m_ImportTemplate == null)
				{
					this.m_ImportTemplate = new ImportTemplate();
				}
                return this.m_ImportTemplate;
            }
            set
            {
                this.m_ImportTemplate = value;
                if (string.IsNullOrEmpty(this.Filename) == false)
                {
                    this.RefreshPreview();
                }
            }
        }
        /// <summary>
        /// Copies the template's column-to-property mapping onto the combo boxes currently in the
        /// preview grid, using each combo's Tag as its zero-based file column. Columns missing from
        /// the mapping keep their current selection. It only has an effect once
        /// AddMappingComboBoxes has built the combos.
        /// </summary>
        private void ApplyColumnMapping()
        {
            foreach (object child in this.m_PreviewGrid.Children)
            {
                ComboBox comboBox = child as ComboBox;
                if (comboBox != null)
                {
                    int column = Convert.ToInt32(comboBox.Tag.ToString());
                    string property;
                    if (this.Template.ColumnMapping.TryGetValue(column, out property))
                    {
                        comboBox.SelectedValue = property;
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds the template's ColumnMapping from the combo boxes, with one entry per combo
        /// keyed by its Tag column; a combo with no selection maps to m_Properties[0], the skip
        /// entry. Clearing first leaves only the current combos in the mapping.
        /// </summary>
        private void StoreColumnMapping()
        {
            this.Template.ColumnMapping.Clear();
            foreach (object child in this.m_PreviewGrid.Children)
            {
                ComboBox comboBox = child as ComboBox;
                if (comboBox != null)
                {
                    int column = Convert.ToInt32(comboBox.Tag.ToString());
                    this.Template.ColumnMapping.Add(column, comboBox.SelectedValue != null ? comboBox.SelectedValue.ToString() : this.m_Properties[0]);
                }
            }
        }
        /// <summary>
        /// Builds PropertyMapping from each combo whose selection is above index 0, mapping the
        /// property name to the combo's Tag column. If a property is chosen in two combos, an error
        /// is shown and the mapping is cleared; the same happens when a required property is
        /// missing. Example: columns 0 and 2 both set to one property fail at column 2. Returns
        /// true only when each used property is unique and every required one is present.
        /// </summary>
        private bool ValidatePropertyMapping()
        {
            this.PropertyMapping.Clear();
            foreach (object child in this.m_PreviewGrid.Children)
            {
                ComboBox comboBox = child as ComboBox;
                if (comboBox != null && comboBox.SelectedIndex > 0)
                {
                    string property = (string)comboBox.SelectedItem;
                    int column;
                    if (this.PropertyMapping.TryGetValue(property, out column))
                    {
                        this.PropertyMapping.Clear();
                        System.Windows.MessageBox.Show(string.Format(TextsIde.ImportDialog_PropertyUsedMoreThanOnce, property), TextsIde.ImportDialog_MappingError, MessageBoxButton.OK);
                        return false;
                    }
                    this.PropertyMapping.Add(property, (int)comboBox.Tag);
                }
            }
            if (this.ValidateRequiredProperties() == false)
            {
                this.PropertyMapping.Clear();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Checks each of the module's RequiredImportProperties against PropertyMapping and stops
        /// with a message at the first missing one; a null list means nothing is required.
        /// </summary>
        private bool ValidateRequiredProperties()
        {
            if (this.m_SelectedModule.RequiredImportProperties != null)
            {
                foreach (var property in this.m_SelectedModule.RequiredImportProperties)
                {
                    if (this.PropertyMapping.ContainsKey(property) == false)
                    {
                        System.Windows.MessageBox.Show(string.Format(TextsIde.ImportDialog_PropertyMustBeUsed, property), TextsIde.ImportDialog_MappingError, MessageBoxButton.OK);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Decides whether the file can be mapped column by column and seeds the template mapping.
        /// If the only known property is the skip entry, the file's distinct column names become
        /// the properties. Fewer than two columns returns false, and UpdatePreview then shows a
        /// single-column fallback. With a template file path, the loaded mapping is only reapplied.
        /// Otherwise each column gets the property the module matches to its name, or the skip
        /// entry. Example: three columns where the module matches only the first two give 0 and 1
        /// their properties and 2 the skip entry.
        /// </summary>
        private bool PrepareColumnMapping()
        {
            List<string> columns = this.GetFileColumns();
            if (this.Properties.Length == 0 || (this.Properties.Length == 1 && this.Properties[0] == TextsIde.ImportDialog_SkipOfColumn))
            {
                this.Properties = columns.Distinct().ToArray();
            }
            if (columns.Count < 2)
            {
               return false;
            }
			if (string.IsNullOrEmpty(m_SelectedModule.TemplateFilePath) == false)
			{
                this.ApplyColumnMapping();
				return true;
            }
            this.Template.ColumnMapping.Clear();
			for (int index = 0; index < columns.Count; index++)
            {
                string property = this.m_SelectedModule.TryGetApplicationProperty(this.m_Properties.ToArray(), columns[index]);
                if (property == null)
                {
                    property = this.m_Properties[0];
                }
				this.Template.ColumnMapping.Add(index, property);
            }
			return true;
        }
        /// <summary>
        /// Splits on the first character of separator only and keeps empty fields; separator must
        /// be non-empty. Example: "a;b;;c" with ";" gives four columns: a, b, an empty one and c.
        /// </summary>
        private List<string> SplitLine(string separator, string text)
        {
			List<string> columns = new List<string>();
            string[] split = text.Split(separator[0]);
            int number = 0;
            while (number < split.Length)
            {
                string column = split[number];
                columns.Add(column);
                number++;
            }
			return columns;
        }

        /// <summary>
        /// Rebuilds m_Properties with the skip entry first, so combo index 0 always means skip;
        /// ValidatePropertyMapping and the fallbacks to m_Properties[0] rely on that position.
        /// </summary>
        private void SetProperties(string[] properties)
        {
            this.m_Properties = new List<string>();
            this.m_Properties.Add(TextsIde.ImportDialog_SkipOfColumn);
			string[] items = properties;
			int index = 0;
            while (index < items.Length)
            {
				string item = items[index];
				this.m_Properties.Add(item);
				index++;
            }
        }

        /// <summary>
        /// Adds one preview cell at the given grid position. Header cells after column 0 get a
        /// light gray background, the first row to import (Header2) gets a light green one, and
        /// other rows stay plain.
        /// </summary>
        private void AddTextBlockToRow(string content, int column, int row, ImportDialog.ImportRowType rowType)
        {
            TextBlock block = new TextBlock();
            block.Height = 30;
            block.Margin = new Thickness(2, 2, 30, 2);
            if (rowType == ImportDialog.ImportRowType.Header && column > 0)
            {
                block.Text = content;
                block.Background = new SolidColorBrush(Colors.LightGray);
            }
            else
            {
                block.Text = content;
                if (rowType == ImportDialog.ImportRowType.Header2)
                {
                    block.Background = new SolidColorBrush(Colors.LightGreen);
                }
            }
            this.m_PreviewGrid.Children.Add(block);
            Grid.SetRow(block, row);
            Grid.SetColumn(block, column);
        }

        /// <summary>
        /// Declares a new auto-height grid row and fills it. Except in header rows, column 0 shows
        /// the displayed row number, which is number minus rowNumberOffset, and the values follow
        /// from column 1. number is expected to be the index of the row just declared.
        /// </summary>
        private void AddPreviewRow(ImportDialog.ImportRowType rowType, int number, IEnumerable<string> columns, int rowNumberOffset)
        {
            int column = 1;
            var definition = new RowDefinition()
            {
                Name = "Preview_Row" + number,
                Height = GridLength.Auto
            };
            this.m_PreviewGrid.RowDefinitions.Add(definition);
            var rowNumber = number - rowNumberOffset;
            if (rowType != ImportDialog.ImportRowType.Header)
            {
                this.AddTextBlockToRow(rowNumber.ToString(), 0, number, rowType);
            }
            foreach (var text in columns)
            {
                this.AddTextBlockToRow(text, column, number, rowType);
                column++;
            }
        }
        /// <summary>
        /// Displayed line number of the first data row in the file preview: two before the first
        /// import row, but never below 1. Example: FirstImportRow 5 gives 3, and FirstImportRow 2
        /// gives 1.
        /// </summary>
        private int FirstPreviewRow
        {
            get
            {
                int previewRow = this.Template.FirstImportRow - 2;
                if (previewRow < 1)
                {
                    return 1;
                }
                return previewRow;
            }
        }
        /// <summary>
        /// Column names used for mapping. When a header exists, they are the header split by the
        /// separator; otherwise they are generated names Spalte1 to SpalteN, one per field of the
        /// first preview line. Example: no header and a first line "x,y,z" with "," give Spalte1,
        /// Spalte2 and Spalte3. Without a header, at least one preview line is required.
        /// </summary>
        private List<string> GetFileColumns()
        {
			List<string> columns = new List<string>();
            if (string.IsNullOrEmpty(this.m_FileHeader))
            {
                string[] fields = this.m_PreviewLines[0].Split(new char[]
				{
					this.Separator[0]
				});
				for (int i = 1; i <= fields.Length; i++)
				{
					string value = "Spalte" + i.ToString();
					columns.Add(value);
				}
				return columns;
            }
            columns = this.SplitLine(this.Separator, this.m_FileHeader);
            return columns;
        }

        /// <summary>
        /// Appends columnCount columns with default sizing, sharing the grid width equally.
        /// </summary>
        private void AddColumns(int columnCount, Grid grid)
        {
            int index = 0;
            while (index < columnCount)
            {
                ColumnDefinition definition = new ColumnDefinition();
                grid.ColumnDefinitions.Add(definition);
                index++;
            }
        }
        /// <summary>
        /// Declares a 30-pixel row and places a bold title spanning columnSpan columns. Each call
        /// adds one row definition, which keeps the declared rows in step with TitleRow and
        /// FileTitleRow when the builders run in order.
        /// </summary>
        private void AddTitle(string text, int columnSpan, int row, Grid grid)
        {
            RowDefinition rowDefinition = new RowDefinition()
            {
                Height = new GridLength(30)
            };
			grid.RowDefinitions.Add(rowDefinition);
			TextBlock block = new TextBlock
			{
				FontSize = 30,
				FontWeight = FontWeights.Bold,
				Text = text,
				Margin = new Thickness(2, 13, 2, 13)
			};
			grid.Children.Add(block);
			Grid.SetRow(block, row);
			Grid.SetColumn(block, 0);
			Grid.SetColumnSpan(block, columnSpan);
        }
        
        private int AddMappingRow(string text)
        {
			IList<string> columns = this.GetFileColumns();
			int row = this.AddMappingComboBoxes(text, columns);
			return row;
        }

        /// <summary>
        /// Builds the top of the mapping preview: one leading column for row numbers plus one per
        /// file column, the title in row 0, and in row 1 one combo box per file column listing
        /// m_Properties. Each combo's Tag is its zero-based file column, which the mapping methods
        /// read back. Returns the total column count, used as the span of later titles. Example:
        /// three file columns give four grid columns and combos tagged 0, 1 and 2.
        /// </summary>
        private int AddMappingComboBoxes(string text, IList<string> columns)
        {
            int columnCount = columns.Count + 1;
			this.AddColumns(columnCount, this.m_PreviewGrid);
			this.AddTitle(text, columnCount, TitleRow, this.m_PreviewGrid);
			RowDefinition rowDefinition = new RowDefinition()
			{
				Height = new GridLength(30)
			};
			this.m_PreviewGrid.RowDefinitions.Add(rowDefinition);
            int column = 1;
            foreach (var columnname in columns)
            {
                ComboBox comboBox = new ComboBox()
                {
                    Name = "ComboboxColumn" + column,
                    Tag = column - 1,
					Margin = new Thickness(2),
					ItemsSource = this.m_Properties
				};
				comboBox.Margin = new Thickness(5, 24, 5, 24);
				this.m_PreviewGrid.Children.Add(comboBox);
				Grid.SetColumn(comboBox, column);
				Grid.SetRow(comboBox, MappingRow);
				column++;
			}
            return columnCount;
        }

        /// <summary>
        /// Removes the cells and both row and column definitions, so the next build starts indexing
        /// from zero again.
        /// </summary>
        private void ClearPreviewGrid()
        {
            this.m_PreviewGrid.Children.Clear();
            this.m_PreviewGrid.ColumnDefinitions.Clear();
            this.m_PreviewGrid.RowDefinitions.Clear();
        }

        private void ClearParametersGrid()
        {
            this.m_ParametersGrid.Children.Clear();
            this.m_ParametersGrid.RowDefinitions.Clear();
            this.m_ParametersGrid.ColumnDefinitions.Clear();
        }
        /// <summary>
        /// Adds the file title in row 2, the header in row 3, and one row per preview line from row
        /// 4; when a header was reported, the first preview line is skipped. The row equal to
        /// FirstImportGridRow is marked Header2. With FirstImportRow 5, FirstPreviewRow is 3 and
        /// the offset is 1, so row 4 shows 3 and the green row 6 shows 5.
        /// </summary>
        private void AddFilePreviewRows(int columnSpan)
        {
            this.AddTitle(TextsIde.ImportDialog_BindFileColumnToTagColumn, columnSpan, FileTitleRow, this.m_PreviewGrid);
            var columns = this.GetFileColumns();
            int rowNumberOffset = FileHeaderRow - this.FirstPreviewRow + 1;
            this.AddPreviewRow(ImportDialog.ImportRowType.Header, FileHeaderRow, columns, rowNumberOffset);
            int row = 4;
            int lineIndex = 0;
            if (string.IsNullOrEmpty(this.m_FileHeader) == false)
            {
                lineIndex++;
            }
            for (; lineIndex < this.m_PreviewLines.Length; lineIndex++)
            {
                List<string> values = this.SplitLine(this.Separator, this.m_PreviewLines[lineIndex]);
                ImportDialog.ImportRowType rowType;
                if (row == this.FirstImportGridRow)
                {
                    rowType = ImportDialog.ImportRowType.Header2;
                }
                else
                {
                    rowType = ImportDialog.ImportRowType.HeaderImport;
                }
                this.AddPreviewRow(rowType, row, values, rowNumberOffset);
                row++;
            }
        }
        /// <summary>
        /// Grid row of the first row to import: 3 plus FirstImportRow for values 1 and 2 (rows 4
        /// and 5), and 6 for larger values, since the preview then starts two lines earlier at grid
        /// row 4.
        /// </summary>
        private int FirstImportGridRow
        {
            get
            {
                if (2 < this.Template.FirstImportRow)
                {
                    return 6;
                }
                return 3 + this.Template.FirstImportRow;
            }
        }
        /// <summary>
        /// Rebuilds the preview for the current file and keeps it hidden while it works. The header
        /// and mapping are prepared before the grids are cleared. On success, the mapping combos
        /// are rebuilt, the template mapping is applied, the file rows are added and Import is
        /// enabled. When the file cannot be split into at least two columns, a single title shows
        /// the raw header, or the first preview line if there is none, and Import is disabled.
        /// </summary>
        private void UpdatePreview()
        {
            this.m_Preview.Visibility = System.Windows.Visibility.Hidden;
			this.m_FileHeader = this.m_SelectedModule.GetFileHeader(this.Filename);
            bool result = this.PrepareColumnMapping();
            this.ClearPreviewGrid();
            this.ClearParametersGrid();
            if (result)
            {
				var row = this.AddMappingRow(TextsIde.ImportDialog_FileColumnsPreview);
				this.ApplyColumnMapping();
				this.AddFilePreviewRows(row);
				this.m_MoreSettings.Visibility = System.Windows.Visibility.Visible;
				this.EnableImport(true);
            }
            else
            {
                this.AddColumns(1, this.m_PreviewGrid);
                this.AddTitle((string.IsNullOrEmpty(this.m_FileHeader) ? this.m_PreviewLines[0] : this.m_FileHeader), 1, 2, this.m_PreviewGrid);
                this.EnableImport(false);
            }
            this.m_Preview.Visibility = System.Windows.Visibility.Visible;
        }
        /// <summary>
        /// These labels are what DetectSeparator and OnSeparatorSelectionChanged compare against;
        /// each one stands for one separator character.
        /// </summary>
        private void AddSeparators()
        {
            this.m_ComboBoxSeparators.Items.Add(TextsIde.ImportDialog_ColumnSeparatorComma);
            this.m_ComboBoxSeparators.Items.Add(TextsIde.ImportDialog_ColumnSeparatorSemiColon);
            this.m_ComboBoxSeparators.Items.Add(TextsIde.ImportDialog_ColumnSeparatorTab);
        }
        /// <summary>
        /// Asks the module for the file's separator and selects the matching combo entry; any
        /// separator other than comma, semicolon or tab leaves the combo unchanged. Separator is
        /// assigned before the combo changes, so if OnSeparatorSelectionChanged runs, the old and
        /// new values match and no second refresh happens. Returns false only when the module
        /// reports no separator; with no module selected it returns true.
        /// </summary>
        private bool DetectSeparator()
        {
			if (this.m_SelectedModule != null)
			{
				this.Separator = this.m_SelectedModule.GetFileSeparator(this.Filename);
				if (string.IsNullOrEmpty(this.Separator))
				{
					return false;
				}
				if (this.Separator == ",")
				{
					this.m_ComboBoxSeparators.SelectedItem = TextsIde.ImportDialog_ColumnSeparatorComma;
				}
				else if (this.Separator == ";")
				{
					this.m_ComboBoxSeparators.SelectedItem = TextsIde.ImportDialog_ColumnSeparatorSemiColon;
				}
				else if (this.Separator == "\t")
				{
					this.m_ComboBoxSeparators.SelectedItem = TextsIde.ImportDialog_ColumnSeparatorTab;
				}
			}
			return true;
		}
        /// <summary>
        /// Shows a file dialog filtered by the module's filter, with trailing semicolons trimmed,
        /// plus an all-files entry, starting in the last used folder. On OK, the file name is set
        /// and its folder is remembered in the options; on cancel it returns false and changes
        /// nothing.
        /// </summary>
        private bool BrowseForFile()
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
			openFileDialog.Filter = string.Format(TextsIde.ImportDialog_ImportFilter, m_SelectedModule.FileDialogFilter.TrimEnd(';'), TextsIde.ImportDialog_AllFilesFilter);
            openFileDialog.DefaultExt = this.m_SelectedModule.FileExtension;
            openFileDialog.InitialDirectory = this.m_ImportOptions.CurrentPath;
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.Filename = openFileDialog.FileName;
                this.m_ImportOptions.CurrentPath = Path.GetDirectoryName(openFileDialog.FileName);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Does nothing without a selected module and a file name. Otherwise it writes the start
        /// row back to its text box, reloads preview lines from the module for that start row and
        /// rebuilds the grid.
        /// </summary>
        private void RefreshPreview()
        {
            if (this.m_SelectedModule == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(this.Filename))
            {
                return;
            }
			this.m_TextBoxImportStartRow.Text = this.Template.FirstImportRow.ToString();
            this.m_PreviewLines = this.m_SelectedModule.GetFilePreview(this.Filename, this.Template.FirstImportRow);
            this.UpdatePreview();
        }
        /// <summary>
        /// Stores the combo selections into the template first, so the saved file matches the grid.
        /// </summary>
        private void SaveTemplate(string filename)
        {
            this.StoreColumnMapping();
			this.Template.Save(filename);
        }
        /// <summary>
        /// Going through the Template setter refreshes the preview when a file is set.
        /// </summary>
        private void LoadTemplate(string filename)
        {
            this.Template = this.Template.Load(filename);
        }
        /// <summary>
        /// Fills Items directly and selects the first entry.
        /// </summary>
        private void FillImportModules(List<IImportModule> importModules)
        {
            this.m_ImportModule.Items.Clear();
            foreach (var label in importModules)
            {
                this.m_ImportModule.Items.Add(label);
            }
			this.m_ImportModule.SelectedIndex = 0;
		}
        private void EnableImport(bool enabled)
        {
            this.m_ImportButton.IsEnabled = enabled;
        }
        /// <summary>
        /// Applies the start row typed by the user; text that is not a number, or is below 1,
        /// becomes 1. The combo selections are captured before RefreshPreview, because the rebuild
        /// can reseed the template mapping from the module. They are restored and reapplied
        /// afterwards, so the user's choices survive. Any exception resets the box to the
        /// template's current start row.
        /// </summary>
        private void ApplyImportStartRow()
        {
            try
            {
                int firstImportRow;
                if (int.TryParse(this.m_TextBoxImportStartRow.Text, out firstImportRow) == false || firstImportRow < 1)
                {
                    firstImportRow = 1;
					this.m_TextBoxImportStartRow.Text = "1";
                }
                this.Template.FirstImportRow = firstImportRow;
                this.StoreColumnMapping();
                var storedMapping = this.Template.ColumnMapping.ToList();
                this.RefreshPreview();
                this.Template.ColumnMapping.Clear();
                foreach (var entry in storedMapping)
                {
                    this.Template.ColumnMapping.Add(entry.Key, entry.Value);
                }
                this.ApplyColumnMapping();
            }
            catch (Exception)
            {
                this.m_TextBoxImportStartRow.Text = this.Template.FirstImportRow.ToString();
            }
        }

        /// <summary>
        /// For each unchecked parameter box, removes from every preview row the first key that
        /// starts with the box label, ignoring case under the current culture. Example: unchecking
        /// a label "Type" drops a key such as "Type1" and keeps the other keys. Boxes in the
        /// indeterminate state are left alone.
        /// </summary>
        private void RemoveUncheckedParameters()
        {
			foreach (var child in this.m_ParametersGrid.Children)
			{
				var checkbox = child as CheckBox;
				if (checkbox != null)
				{
					var value = checkbox.IsChecked;
					if (value.HasValue)
					{
						if (false == value.Value)
						{
							string parameter = checkbox.Content.ToString();
							foreach (var data in this.ImportedPreviewData)
							{
								string key = data.Keys.FirstOrDefault(item => item.StartsWith(parameter, StringComparison.CurrentCultureIgnoreCase));
								if (string.IsNullOrEmpty(key) == false)
								{
									data.Remove(key);
								}
							}
						}
					}
				}
			}
        }

        /// <summary>
        /// Appends the label of each checked box; the list is not cleared here, so each call adds
        /// to what is already there.
        /// </summary>
        private void CollectParametersToImport()
        {
			foreach (var child in this.m_ParametersGrid.Children)
            {
				var checkbox = child as CheckBox;
				if (checkbox != null)
				{
					var value = checkbox.IsChecked;
					if (value.HasValue)
					{
						if (value.Value)
						{
							this.ParametersToImport.Add(checkbox.Content.ToString());
						}
					}
				}
            }
        }

        /// <summary>
        /// Enables the save button only when the provider supports saving a mapping, the extra
        /// settings grid is visible, and the module is an Excel or text module; any other
        /// combination disables it.
        /// </summary>
        private void UpdateSaveImportStepsButton()
        {
            if (this.ImportViewProvider.SupportsSaveMapping)
			{
				if (this.m_MoreSettingsGrid.Visibility == System.Windows.Visibility.Visible)
				{
					if (this.SelectedImportExportModule is ExcelImportModule || this.SelectedImportExportModule is TextImportModule)
					{
						this.m_SaveImportStepsButton.IsEnabled = true;
						return;
					}
				}
            }
			this.m_SaveImportStepsButton.IsEnabled = false;
        }
        /// <summary>
        /// The module preview button is enabled only for modules other than the Excel and text
        /// ones, and only when the file exists.
        /// </summary>
        private void UpdateShowPreviewButton()
        {
            if (this.SelectedImportExportModule is ExcelImportModule ||
				this.SelectedImportExportModule is TextImportModule || File.Exists(this.Filename) == false)
			{
                this.m_ShowPreviewButton.IsEnabled = false;
            }
			else
			{
                this.m_ShowPreviewButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Switches the dialog to parameter selection. Both grids are cleared, six columns are
        /// declared with column 0 left empty, and the title spans five columns. Then one 30-pixel
        /// row is added for every five names, plus one. With ten names that gives three rows after
        /// the title row, and the boxes fill rows 1 and 2.
        /// </summary>
        private void ShowParameterSelection()
        {
            this.ShowParameterSettings();
			this.ClearPreviewGrid();
			this.ClearParametersGrid();
			this.AddColumns(6, this.m_ParametersGrid);
			this.AddTitle(TextsIde.ImportDialog_SelectParametersToImport, 5, 0, this.m_ParametersGrid);
			int rows = this.m_ParameterNames.Count / 5 + 1;
			for (int row = 0; row < rows; row++)
			{
				RowDefinition rowDefinition = new RowDefinition()
				{
					Height = new GridLength(30)
				};
				this.m_ParametersGrid.RowDefinitions.Add(rowDefinition);
			}
			this.AddParameterCheckBoxes();
		}
        /// <summary>
        /// Places one checked box per parameter name, five per row: index i goes to row 1 + i / 5
        /// and column 1 + i % 5, so index 7 lands in row 2, column 3. The Position box is disabled,
        /// so it stays checked and its data is never removed.
        /// </summary>
        private void AddParameterCheckBoxes()
        {
            int numberIndex = 0;
            foreach (var name in this.m_ParameterNames)
            {
                CheckBox checkBox = new CheckBox()
                {
					Content = name,
					IsChecked= true,
					Margin = new Thickness(5, 24, 10, 24)
				};
				if (name == TextsIde.ImportDialog_Position)
				{
					checkBox.IsEnabled = false;
				}
				int row = 1 + numberIndex / 5;
				int column = 1 + numberIndex - numberIndex / 5 * 5;
				Grid.SetColumn(checkBox, column);
				Grid.SetRow(checkBox, row);
				this.m_ParametersGrid.Children.Add(checkBox);
				numberIndex++;
            }
        }
        /// <summary>
        /// Shows the preview, settings and parameter areas, hides the separator and start-row
        /// inputs with their labels, and enables the preview button.
        /// </summary>
        private void ShowParameterSettings()
        {
            this.m_MoreSettings.Visibility = Visibility.Visible;
            this.m_ComboBoxSeparators.Visibility = Visibility.Collapsed;
            this.m_Preview.Visibility = Visibility.Visible;
            this.m_TextBoxImportStartRow.Visibility = Visibility.Collapsed;
            this.m_StartImportRowLabel.Visibility = Visibility.Collapsed;
            this.m_ColumnSeparatorLabel.Visibility = Visibility.Collapsed;
            this.m_MoreSettingsGrid.Visibility = Visibility.Visible;
            this.m_ShowPreviewButton.IsEnabled = true;
            this.m_ParametersGrid.Visibility = Visibility.Visible;
		}
        /// <summary>
        /// Pushes the dialog's settings into the selected module, asks the import service for
        /// preview rows, and draws them under a header of matched parameter names.
        /// ImportedPreviewData is stored even when empty, but the grid, the Import button and the
        /// controls change only when rows come back. On success the preview button is disabled.
        /// </summary>
        private void ShowModulePreview()
        {
            this.ConfigureSelectedModule();
            IImportService importService = ServiceContainerCF.GetService<IImportService>();
            this.ImportedPreviewData = importService.ImportPreviewFromModule(this.SelectedImportExportModule);
            if (this.ImportedPreviewData.IsNullOrEmpty())
            {
				return;
			}
			this.AddModulePreviewHeader();
			this.AddModulePreviewRows();
			this.EnableImport(true);
			this.m_ShowPreviewButton.IsEnabled = false;
            this.UpdateControlsAfterPreview();
        }

        /// <summary>
        /// Copies the file name, start row, separator, property mapping and row count onto the
        /// module before it is asked for a preview.
        /// </summary>
        private void ConfigureSelectedModule()
        {
            this.SelectedImportExportModule.FileName = this.Filename;
			this.SelectedImportExportModule.ImportStartRow = this.ImportStartRow;
			this.SelectedImportExportModule.Separator = this.Separator;
			this.SelectedImportExportModule.PropertyMapping = this.PropertyMapping;
			this.SelectedImportExportModule.ImportNumberOfRows = this.ImportNumberOfRows;
        }
        /// <summary>
        /// Declares one column for row numbers plus one per matched name, the title in row 0 and
        /// the header in row 1; header rows show no row number.
        /// </summary>
        private void AddModulePreviewHeader()
        {
			IList<string> properties = this.GetPreviewParameters();
            int count = properties.Count + 1;
            this.AddColumns(count, this.m_PreviewGrid);
			this.AddTitle(TextsIde.ImportDialog_Preview, count, 0, this.m_PreviewGrid);
            this.AddPreviewRow(ImportDialog.ImportRowType.Header, 1, properties, 1);
        }

        /// <summary>
        /// Header names come from the keys of the first preview row. Each key adds the first
        /// parameter name it starts with, ignoring case, and a key matching no name adds nothing.
        /// At least one preview row is required.
        /// </summary>
        private IList<string> GetPreviewParameters()
        {
            List<string> properties = this.ImportedPreviewData[0].Keys.ToList();
            List<string> usedNames = new List<string>();
			foreach (var property in properties)
			{
				foreach (var name in this.m_ParameterNames.Where((name) => property.StartsWith(name, StringComparison.InvariantCultureIgnoreCase)))
				{
					usedNames.Add(name);
					break;
				}
			}
            return usedNames;
        }

        /// <summary>
        /// Adds up to MaxPreviewLineCount data rows starting at grid row 2; with an offset of 1,
        /// the first row shows number 1. Values are laid out in the dictionary's enumeration order.
        /// </summary>
        private void AddModulePreviewRows()
        {
            int rows = 2;
            int previewRowCount = Math.Min(MaxPreviewLineCount, this.ImportedPreviewData.Count);
			for (int i = 0; i < previewRowCount; i++)
            {
                this.AddPreviewRow(ImportDialog.ImportRowType.HeaderImport, rows, this.ImportedPreviewData[i].Values.ToList<string>(), 1);
                rows++;
            }
        }
        /// <summary>
        /// Shows the file and settings controls, and hides the connected-file area and the Refresh
        /// button, once a module preview is on screen.
        /// </summary>
        private void UpdateControlsAfterPreview()
        {
            this.m_LabelFileName.Visibility = Visibility.Visible;
            this.m_FileNameTextBox.Visibility = Visibility.Visible;
            this.m_FileBrowseButton.Visibility = Visibility.Visible;
            this.m_MoreSettings.Visibility = Visibility.Visible;
            this.m_MoreSettingsGrid.Visibility = Visibility.Visible;
            this.m_ConnectedImportFileGrid.Visibility = Visibility.Collapsed;
            this.m_RefreshButton.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Finishes the dialog. With module preview data, the unchecked parameters are removed from
        /// it; otherwise the checked names are collected. A failed mapping check leaves the dialog
        /// open. recover true stores the file name as the connected path, and false clears it.
        /// </summary>
        private void CompleteImport(bool recover)
        {
            if(this.ImportedPreviewData != null)
            {
                this.RemoveUncheckedParameters();
            }
            else
            {
                this.CollectParametersToImport();
            }
			if (this.ValidatePropertyMapping() == false)
			{
                return;
            }
            this.ImportViewProvider.ImportSettings.ConnectedImportFilePath = (recover ? this.Filename : string.Empty);
            this.DialogResult = true;
            this.Close();
        }
        /// <summary>
        /// An item that is not an IImportModule leaves the selection null.
        /// </summary>
        private void OnImportModuleSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.SelectedImportExportModule = this.m_ImportModule.SelectedItem as IImportModule;
        }

        /// <summary>
        /// Maps the chosen label to its separator character and refreshes the preview only when the
        /// separator actually changed. A label matching none of the three keeps the previous
        /// separator. SelectedItem must be non-null.
        /// </summary>
        private void OnSeparatorSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
			string oldSeparator = this.Separator;
			if (this.m_ComboBoxSeparators.SelectedItem.ToString() == TextsIde.ImportDialog_ColumnSeparatorComma)
			{
				Separator = ",";
			}
			else if (this.m_ComboBoxSeparators.SelectedItem.ToString() == TextsIde.ImportDialog_ColumnSeparatorSemiColon)
			{
				Separator = ";";
			}
			else if (this.m_ComboBoxSeparators.SelectedItem.ToString() == TextsIde.ImportDialog_ColumnSeparatorTab)
			{
				Separator = "\t";
			}
            if (oldSeparator != this.Separator)
            {
                this.RefreshPreview();
            }
        }
        /// <summary>
        /// Both losing focus and pressing Enter commit the start row through ApplyImportStartRow.
        /// </summary>
        private void OnImportStartRowLostFocus(object sender, RoutedEventArgs e)
        {
            this.ApplyImportStartRow();
        }
        private void OnImportStartRowKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key == System.Windows.Input.Key.Enter)
			{
                this.ApplyImportStartRow();
            }
        }

        /// <summary>
        /// Modules that read a file need it to exist; the connect checkbox decides whether the file
        /// stays connected after the import.
        /// </summary>
        private void OnImportClick(object sender, RoutedEventArgs e)
        {
			if (this.m_SelectedModule.SupportFileName)
			{
				if (File.Exists(this.Filename) == false)
				{
					ServiceContainerCF.GetService<IMessageBoxServiceIde>().Show(TextsIde.FileDoesNotExist, TextsIde.Error);
					return;
				}
			}
			this.CompleteImport(this.m_ConnectImportFileCheckBox.IsChecked == true);
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
        /// <summary>
        /// Re-imports the connected file in single-import mode and keeps it connected. UpdateMode
        /// is set before the file check, so it changes even when the file is missing.
        /// </summary>
        private void OnRefreshClick(object sender, RoutedEventArgs e)
        {
            this.ImportViewProvider.UpdateMode = ImportMode.SingleImport;
            if (File.Exists(this.Filename) == false)
            {
                ServiceContainerCF.GetService<IMessageBoxServiceIde>().Show(TextsIde.FileDoesNotExist, TextsIde.Error);
                return;
            }
            this.CompleteImport(true);
        }

        /// <summary>
        /// Refresh is available only while the file is connected.
        /// </summary>
        private void OnConnectImportFileChecked(object sender, RoutedEventArgs e)
        {
            this.m_RefreshButton.IsEnabled = true;
        }

        private void OnConnectImportFileUnchecked(object sender, RoutedEventArgs e)
        {
            this.m_RefreshButton.IsEnabled = false;
        }

        private void OnMoreSettingsExpanded(object sender, RoutedEventArgs e)
        {
            this.UpdateSaveImportStepsButton();
        }

        private void OnMoreSettingsCollapsed(object sender, RoutedEventArgs e)
        {
            this.m_SaveImportStepsButton.IsEnabled = false;
        }

        /// <summary>
        /// Runs the file pick flow: browse, show the parameter grid when the module needs it,
        /// detect the separator, refresh the preview only when a separator was found, then enable
        /// Import. Any exception from these steps is shown in a message box with its message, and
        /// the dialog stays open.
        /// </summary>
        private void OnBrowseFile(object sender, RoutedEventArgs e)
        {
            try
            {
				if (this.BrowseForFile() == false)
				{
                    return;
                }
				if (this.IsParameterSelectionRequired)
				{
					this.ShowParameterSelection();
				}
				if (this.DetectSeparator())
				{
					this.RefreshPreview();
				}
				this.EnableImport(true);
            }
			catch (Exception exception)
			{
                string exceptionMessage = string.Format(TextsIde.FailedToOpenFileErrorDescription, exception.Message);
                ServiceContainerCF.GetService<IMessageBoxServiceIde>().Show(exceptionMessage, TextsIde.Error);
            }
        }
        /// <summary>
        /// The dialog result is not checked; cancelling leaves FileName empty, so nothing is saved.
        /// The template file extension sets both the filter and the default extension.
        /// </summary>
        private void OnSaveImportStepsClick(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.Title = TextsIde.ImportDialog_SaveSettingsTitle;
            saveFileDialog.InitialDirectory = this.m_SelectedModule.DefaultTemplateFolder;
			saveFileDialog.Filter = string.Format(TextsIde.ImportDialog_SavedSettingsFilter, this.m_SelectedModule.TemplateFileExtension);
			saveFileDialog.DefaultExt = this.m_SelectedModule.TemplateFileExtension;
			saveFileDialog.ShowDialog();
			if (string.IsNullOrEmpty(saveFileDialog.FileName) == false)
			{
				this.SaveTemplate(saveFileDialog.FileName);
			}
		}

        private void OnShowPreviewClick(object sender, RoutedEventArgs e)
        {
            this.ShowModulePreview();
        }
        /// <summary>
        /// The four rule settings are copied into the provider's import settings only when the
        /// rules dialog returns true; null or false leave them unchanged.
        /// </summary>
        private void OnConnectedImportFileSettingsClick(object sender, RoutedEventArgs e)
        {
            ImportRulesDialogWindow importRulesDialogWindow = new ImportRulesDialogWindow(this.ImportViewProvider.ImportSettings);
            bool? result = importRulesDialogWindow.ShowDialog();
            if (result == null || result == false)
            {
                return;
            }
            this.ImportViewProvider.ImportSettings.AutomaticImportRules = importRulesDialogWindow.ImportRules;
            this.ImportViewProvider.ImportSettings.UseVerificationDialog = importRulesDialogWindow.UseVerificationDialog;
			this.ImportViewProvider.ImportSettings.CompareAddresses = importRulesDialogWindow.CompareAddresses;
			this.ImportViewProvider.ImportSettings.DeleteUnused = importRulesDialogWindow.DeleteUnused;
        }

		/// <summary>
		/// Looked up once from the target service and cached; if the panel base name is null, it is
		/// looked up again on the next read.
		/// </summary>
		private string TerminalName
		{
			get
			{
				if (null == m_TerminalName)
				{
					var targetService = ServiceContainerCF.GetServiceSafe<ITargetService>();
					m_TerminalName = targetService.CurrentTargetInfo.TerminalDescription.PanelBaseName;
				}
				return m_TerminalName;
			}
		}

        /// <summary>
        /// Header rows show no row number and get gray cells, Header2 marks the first row to import
        /// in green, and HeaderImport is a plain data row.
        /// </summary>
        private enum ImportRowType
        {
            Header,
			Header2,
            HeaderImport
        }
    }
}
