/*
 * Edits a recipe component in two tabs: a grid of recipe items bound through DesignerBindingSource
 * to the recipe's RecipeItems, and a grid of runtime data rows bound through
 * m_RuntimeDataBindingSource to a DataTable taken from the recipe. InitializeView takes the recipe
 * from the designer host, wires the grid and table handlers, and loads the table. Runtime grid
 * edits, new rows, deletions and copies are written back into the recipe and mark the designer
 * dirty. The runtime table is rebuilt by RefreshRuntimeData when its tab is selected, after an
 * import and on Close. The "ID" column holds each row's field name and is kept unique, and Dispose
 * unhooks the handlers wired in the constructor and InitializeView.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Core.Api.Utilities;
using Core.Controls.Api.Attributes;
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using log4net;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DataSourcesObservers;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DevExpress;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Controls.Grid;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.ImportExport.Recipes.Views;
using INameCreationService = Peldevio.ApplicationFramework.Interfaces.INameCreationService;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
	///<summary>
	/// Class for the recipe designer view.
	///</summary>
	[HelpIDAttribute("functions.html#recipe-function")]
	public class RecipeDesignerView : CaptionDesignerViewBase
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof(Recipe));
		private const string RecipeTitle = "RecipeTitle";
		/// <summary>
		/// The three services are resolved lazily, on first use through the MessageBox,
		/// NameCreationService and InformationProgressService properties.
		/// </summary>
		private readonly ILazy<IMessageBoxServiceIde> m_MessageBoxService;
		private readonly ILazy<INameCreationService> m_NameCreationService;
		private readonly ILazy<IInformationProgressService> m_InformationProgressService;
		/// <summary>
		/// Set in InitializeView from the designer host's root component; most handlers read it
		/// without a check and so expect InitializeView to have found an IRecipe.
		/// </summary>
		private IRecipe m_Recipe;
		private IContainer components;
		/// <summary>
		/// Its DataSource is the runtime DataTable, read and written through DesignTimeDataTable; a
		/// null DataSource means the table has not been loaded yet.
		/// </summary>
		private BindingSource m_RuntimeDataBindingSource;
		private XtraTabControl m_TabControl;
		private XtraTabPage m_RecipeItemsTabPage;
		private XtraTabPage m_RuntimeDataTabPage;
		private PeldevioGridControl m_RecipeItemsGrid;
		private DesignerViewControl m_RecipeItemsDesignerViewControl;
		private GloballyAvailableDataSourcesObserver m_DataSourcesObserver;
		private DataConnectionGridCombobox m_DataConnectionComboBox;
		private RepositoryItemComboBox m_DataTypeComboBox;
		private PeldevioGridControl m_RuntimeDataGrid;
		private DesignerViewControl m_RuntimeDataDesignerViewControl;
		private RepositoryItemTextEdit m_NameTextEdit;
		private PeldevioGridCellSelectionView m_RecipeItemsView;
		private PeldevioGridColumn m_NameColumn;
		private PeldevioGridColumn m_VisualSortOrderColumn;
		private PeldevioGridColumn m_DataConnectionColumn;
		private PeldevioGridColumn m_ColumnNameColumn;
		private PeldevioGridColumn m_DataTypeColumn;
		private PeldevioGridCellSelectionView m_RuntimeDataView;

		///<summary>
		/// Creates a new instance of the <see cref="RecipeDesignerView"/> class.
		///</summary>
		public RecipeDesignerView()
			: this(Core.Api.Service.ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>(),
				   Core.Api.Service.ServiceContainerCF.GetServiceLazy<INameCreationService>(),
				   Core.Api.Service.ServiceContainerCF.GetServiceLazy<IInformationProgressService>())
		{
		}

		///<summary>
		/// Creates a new instance of the <see cref="RecipeDesignerView"/> class.
		///</summary>
		///<param name="messageBoxService">MessageBoxService used for information.</param>
		///<param name="nameCreationService">Service used for creating unique names.</param>
		///<param name="informationProgressService">Service that displays a status message.</param>
		public RecipeDesignerView(ILazy<IMessageBoxServiceIde> messageBoxService, ILazy<INameCreationService> nameCreationService, ILazy<IInformationProgressService> informationProgressService)
		{
			m_MessageBoxService = messageBoxService;
			m_NameCreationService = nameCreationService;
			m_InformationProgressService = informationProgressService;
			InitializeComponent();
			// Runs after InitializeComponent, which creates the columns; the item grid is kept
			// sorted by VisualSortOrder ascending with that column hidden, and nothing changes if
			// no such column exists.
			GridColumn visualSortOrderColumn = m_RecipeItemsGrid.GridView.Columns["VisualSortOrder"];
			if (visualSortOrderColumn != null)
			{
				m_RecipeItemsGrid.GridView.SortInfo.ClearAndAddRange(new[] { new GridColumnSortInfo(visualSortOrderColumn, ColumnSortOrder.Ascending) });
				visualSortOrderColumn.Visible = false;
			}
			m_RuntimeDataDesignerViewControl.ImportButtonClick += OnImportButtonClick;
			m_DataConnectionColumn.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
			m_RuntimeDataDesignerViewControl.ExportButtonClick += OnExportButtonClick;
			m_TabControl.SelectedPageChanged += OnSelectedPageChanged;
			SetDropDownArrowStyles();
		}

		private void SetDropDownArrowStyles()
		{
			m_RecipeItemsDesignerViewControl.AddButton.DropDownArrowStyle = DropDownArrowStyle.SplitButton;
			m_RecipeItemsDesignerViewControl.ImportButton.DropDownArrowStyle = DropDownArrowStyle.SplitButton;
		}

		private IMessageBoxServiceIde MessageBox
		{
			get { return m_MessageBoxService.Value; }
		}

		private void OnImportButtonClick(object sender, EventArgs e)
		{
			ImportRecipe();
		}

		private void ImportRecipe()
		{
			// The dialog is owned by the main application window and ShowDialog blocks until it
			// closes; the runtime table is then reloaded so imported rows appear.
			var importDialog = new ImportRecipeDialogView { Owner = System.Windows.Application.Current.MainWindow };
			importDialog.ViewModel.SetSelectedRecipe(Designer.Component.Site.Name);
			importDialog.ShowDialog();
			RefreshRuntimeData();
		}

		private void OnExportButtonClick(object sender, EventArgs e)
		{
			// Unlike import, no reload follows the export dialog.
			var exportDialog = new ExportRecipeDialog { Owner = System.Windows.Application.Current.MainWindow };
			exportDialog.ViewModel.SetSelectedRecipe(Designer.Component.Site.Name);
			exportDialog.ShowDialog();
		}

		private INameCreationService NameCreationService
		{
			get { return m_NameCreationService.Value; }
		}

		private IInformationProgressService InformationProgressService
		{
			get { return m_InformationProgressService.Value; }
		}

		///<summary>
		/// Gets the context menu strip.
		///</summary>
		public override ContextMenuStrip ContextMenuStrip
		{
			get
			{
				// The menu of whichever designer view control sits on the selected tab is
				// returned; null when the tab holds neither.
				DesignerViewControl designerViewControl = null;
				if (m_TabControl.SelectedTabPage.Controls.Contains(m_RecipeItemsDesignerViewControl))
					designerViewControl = m_RecipeItemsDesignerViewControl;
				else if (m_TabControl.SelectedTabPage.Controls.Contains(m_RuntimeDataDesignerViewControl))
					designerViewControl = m_RuntimeDataDesignerViewControl;

				return designerViewControl == null ? null : designerViewControl.ContextMenuStrip;
			}
		}

		///<summary>
		/// Returns the <see cref="RecipeRootDesigner"/> root designer.
		///</summary>
		protected RecipeRootDesigner Designer
		{
			// Null when the root designer is not a RecipeRootDesigner; OnAddingNew checks for
			// that.
			get { return RootDesigner as RecipeRootDesigner; }
		}

		///<summary>
		/// Closes this view.
		///</summary>
		protected override void Close()
		{
			base.Close();
			// The runtime table is reloaded after the base close has run.
			RefreshRuntimeData();
		}

		///<summary>
		/// Raises the IsVisibleChanged event.
		///</summary>
		///<param name="e">A EventParameter, that contains the event data.</param>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// The table is loaded only the first time the view becomes visible with no data
			// source; later visibility changes leave the loaded table alone.
			if (m_RuntimeDataBindingSource.DataSource != null)
				return;
			if (!Visible)
				return;
			LoadDesignTimeDataTable();
		}

		///<summary>
		/// Initializes the view.
		///</summary>
		protected override void InitializeView()
		{
			base.InitializeView();
			m_Recipe = DesignerHost.RootComponent as IRecipe;
			if (m_Recipe == null)
				return;

			// The table name is taken from the recipe name each time the view initializes.
			m_Recipe.TableName = m_Recipe.Name;
			// An empty Guid is replaced by a new one; an existing Guid is kept.
			if (m_Recipe.Guid == default(Guid))
				m_Recipe.Guid = Guid.NewGuid();
			// AllowNew together with OnAddingNew makes a new grid row build its item through the
			// designer instead of the list's default creation.
			DesignerBindingSource.AllowNew = true;
			DesignerBindingSource.AddingNew += OnAddingNew;

			m_RecipeItemsGrid.DataSource = DesignerBindingSource;
			var componentChangeService = DesignerHost as IComponentChangeService;
			if (componentChangeService != null)
				componentChangeService.ComponentRename += OnComponentRename;
			// The items list is attached after the grid is bound to DesignerBindingSource.
			DesignerBindingSource.DataSource = m_Recipe.RecipeItems;
			LoadDesignTimeDataTable();
			m_RuntimeDataDesignerViewControl.ShowImportExportButtons = true;
			m_RecipeItemsView.ShowingEditor += OnShowingEditor;
			m_RuntimeDataGrid.GridView.CellValueChanged += OnCellValueChanged;
			m_RecipeItemsDesignerViewControl.InitializeDataGridView(RootDesigner);
			m_RecipeItemsView.AutoCommitAllRows = true;
			m_RuntimeDataGrid.GridView.ColumnChanged += OnColumnChanged;
			m_RuntimeDataGrid.AutoCommitAllRows = true;
			m_RuntimeDataGrid.DataSource = m_RuntimeDataBindingSource;
			m_RuntimeDataDesignerViewControl.HandleCopyItem += OnHandleCopyItem;
			// The data type editor offers the friendly names of the data types.
			m_DataTypeComboBox.Items.AddRange(BEDATATYPETypeConverterHelper.GetFriendlyNames());
			m_RuntimeDataGrid.GridView.ValidatingEditor += OnValidatingEditor;
			m_RecipeItemsView.RowCellStyle += OnRowCellStyle;
			m_RuntimeDataDesignerViewControl.InitializeDataGridView(RootDesigner);
		}

		/// <summary>
		/// A copy happens only when both source and destination are DataRowView objects; anything
		/// else is ignored.
		/// </summary>
		private void OnHandleCopyItem(HandleCopyItemArgs args)
		{
			DataRow sourceRow = null;
			var sourceRowView = args.SourceObject as DataRowView;
			if (sourceRowView != null)
				sourceRow = sourceRowView.Row;

			DataRow destinationRow = null;
			var destinationRowView = args.DestinationObject as DataRowView;
			if (destinationRowView != null)
				destinationRow = destinationRowView.Row;

			if (sourceRow != null && destinationRow != null)
				CopyRow(sourceRow, destinationRow, args.DestinationRowIndex);
		}

		private void CopyRow(DataRow sourceRow, DataRow destinationRow, int destinationRowIndex)
		{
			// Every column of the source table except "ID" is copied, and each value is also
			// stored in the recipe under the destination row's current field name.
			List<string> columnNames = new List<string>();
			foreach (DataColumn column in sourceRow.Table.Columns)
				columnNames.Add(column.ColumnName);

			// "ID" is left out so the destination keeps its own field name while the loop stores
			// runtime data under it.
			columnNames.Remove("ID");

			foreach (string columnName in columnNames)
			{
				destinationRow[columnName] = sourceRow[columnName];
				m_Recipe.SetNewRuntimeData(columnName, (string)destinationRow["ID"], sourceRow[columnName]);
			}

			// Only after the data is copied does the destination get a new name, formatted from
			// the source ID, made unique and registered at the destination's row index.
			var fieldName = string.Format(TextsIde.RecipeCopiedFieldName, sourceRow["ID"]);
			fieldName = GetUniqueName(fieldName, 1, m_Recipe.FieldNames);
			destinationRow["ID"] = fieldName;
			m_Recipe.SetFieldName(destinationRowIndex, fieldName);
		}

		/// <summary>
		/// A number is always appended, starting at 1 and counting up by recursion until free; with
		/// base "A" and existing {"A1", "A2"} the result is "A3", even when "A" itself is unused.
		/// </summary>
		private string GetUniqueName(string baseName, int number, ICollection<string> existingNames)
		{
			string name = baseName + number;
			if (existingNames.Contains(name))
				return GetUniqueName(baseName, ++number, existingNames);

			return name;
		}

		private void LoadDesignTimeDataTable()
		{
			// Handlers leave the old table first so each stays attached once, even if the same
			// table instance comes back.
			if (DesignTimeDataTable != null)
			{
				DesignTimeDataTable.RowDeleting -= OnRowDeleting;
				DesignTimeDataTable.TableNewRow -= OnTableNewRow;
			}

			try
			{
				// Clearing first means a failed load leaves no stale table bound; the error is
				// shown and DataSource stays null.
				DesignTimeDataTable = null;
				DesignTimeDataTable = GetDataTable();
			}
			catch(Exception exception)
			{
				this.MessageBox.Show(exception.Message, TextsIde.Error, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);
			}

			// Handlers are attached only when a table was actually loaded.
			if (DesignTimeDataTable != null)
			{
				DesignTimeDataTable.RowDeleting += OnRowDeleting;
				DesignTimeDataTable.TableNewRow += OnTableNewRow;
			}
		}

		/// <summary>
		/// Every new runtime row gets a unique field name based on "ID". That name is registered
		/// with the recipe, stored in the row's "ID" column, and then filled with
		/// existing runtime data.
		/// </summary>
		private void OnTableNewRow(object sender, DataTableNewRowEventArgs e)
		{
			// The new name is built from the base "ID" and checked against the recipe's field
			// names with culture-sensitive comparison.
			var fieldName = NameCreationService.CreateUniqueName("ID", m_Recipe.FieldNames, StringComparison.CurrentCulture);
			m_Recipe.AddFieldName(fieldName, true);
			e.Row["ID"] = fieldName;
			SetDirty();
			m_Recipe.UpdateDataRowWithRuntimeData(e.Row, fieldName);
		}
		/// <summary>
		/// A data source that is not a DataTable reads as null here.
		/// </summary>
		private DataTable DesignTimeDataTable
		{
			get { return m_RuntimeDataBindingSource.DataSource as DataTable; }
			set { m_RuntimeDataBindingSource.DataSource = value; }
		}

		/// <summary>
		/// The field name is read from "ID", the same column OnTableNewRow writes it
		/// to.
		/// </summary>
		private void OnRowDeleting(object sender, DataRowChangeEventArgs e)
		{
			// The "as" cast gives null when the cell holds DBNull or a non-string value.
			var fieldName = e.Row["ID"] as string;

			SetDirty();
			m_Recipe.DeleteRuntimeData(fieldName);
		}

		private void OnCellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			var gridView = sender as GridView;
			if (gridView != null && e.RowHandle >= 0)
			{
				// The row handle is turned into the index within the data source so sorting or
				// filtering in the grid cannot shift the row the recipe updates.
				var rowIndex = gridView.GetDataSourceRowIndex(e.RowHandle);
				if (rowIndex < 0)
					return;

				// Column handle 0 is the "ID" field name column, so editing it renames the field;
				// any other column is keyed by its caption and the row's field name.
				if (e.Column.ColumnHandle == 0)
					m_Recipe.SetFieldName(rowIndex, e.Value.ToString());
				else
					m_Recipe.SetNewRuntimeData(e.Column.Caption, m_Recipe.FieldNames[rowIndex], e.Value);
			}
			// Dirtying and ending the edit also run when the sender is not a GridView or the
			// handle is negative, but not when the data source index is negative.
			SetDirty();
			m_RuntimeDataBindingSource.EndEdit();
		}

		///<summary>
		/// Raises the <see cref="Form.Load"/> event.
		///</summary>
		///<param name="e">A EventParameter, that contains the event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The runtime grid is enabled only when the recipe has at least one item.
			m_RuntimeDataGrid.Enabled = m_Recipe.RecipeItems.Any();
		}

		private static bool IsValueUnique(object value, GridView gridView, GridColumn column)
		{
			// An active filter is switched off during the scan so RowCount covers every data row,
			// then switched back on.
			bool isFilterEmpty = string.IsNullOrEmpty(gridView.ActiveFilter.Expression);
			if (!isFilterEmpty)
				gridView.ActiveFilterEnabled = false;

			bool isUnique = true;
			for (int rowCount = gridView.RowCount, rowHandle = 0; rowHandle < rowCount; rowHandle++)
			{
				var cellValue = gridView.GetRowCellValue(rowHandle, column);
				// The focused row is skipped so a row never clashes with itself; a null value
				// always counts as unique.
				if (value != null && value.Equals(cellValue) && rowHandle != gridView.FocusedRowHandle)
				{
					isUnique = false;
					break;
				}
			}

			if (!isFilterEmpty)
			{
				gridView.ActiveFilterEnabled = true;
				// Only when a filter was active and the value is unique is the value written into
				// the focused row before returning.
				if (isUnique)
					gridView.SetRowCellValue(gridView.FocusedRowHandle, column, value);
			}

			return isUnique;
		}

		private DataTable GetDataTable()
		{
			// The progress message is shown while the recipe builds its table and is ended when
			// the using block returns.
			using (var progressTask = InformationProgressService.BeginTask(TextsIde.LoadingRecipeRuntimeData, false, null, true))
				return m_Recipe.DataTable;
		}

		private void RenameRecipeFieldsColumn(string oldName, string newName, BEDATATYPE dataType)
		{
			m_Recipe.RenameRecipeFieldsColumn(oldName, newName, dataType);
		}

		private string CreateUniqueColumnName(IRecipeItem recipeItem)
		{
			// The cast to RecipeItem assumes every item in the list is that type; the new item's
			// name is then made unique against all existing column names.
			var columnNames = m_Recipe.RecipeItems.Cast<RecipeItem>().Select(item => item.ColumnName).ToList();
			return NameCreationService.CreateUniqueName(recipeItem.ColumnName, columnNames, StringComparison.CurrentCulture);
		}

		private void RefreshRuntimeData()
		{
			using (var progressTask = InformationProgressService.BeginTask(TextsIde.LoadingRecipeRuntimeData, false, null, true))
			{
				// The focused row handle is saved so focus and selection can be restored after the
				// columns are rebuilt.
				var focusedRowHandle = m_RuntimeDataView.FocusedRowHandle;
				m_RuntimeDataView.BeginUpdate();
				m_RuntimeDataBindingSource.DataSource.DisposeDisposable();
				m_RuntimeDataGrid.Enabled = true;
				// Columns are cleared so the grid regenerates them from the newly loaded table.
				m_RuntimeDataView.Columns.Clear();
				LoadDesignTimeDataTable();

				List<string> columnNames = m_Recipe.ColumnNames;
				columnNames.Sort(new NaturalSortComparer());
				// Reordering happens only when the grid has exactly one column more than the
				// recipe has names, that extra one being "ID"; with 3 names and 4 columns the
				// names take visible positions 1, 2 and 3, leaving position 0 to "ID".
				if (columnNames.Count + 1 == m_RuntimeDataView.Columns.Count)
				{
					for (int index = 0; index < columnNames.Count; index++)
						m_RuntimeDataView.Columns[columnNames[index]].ColVIndex = index + 1;
				}

				// Date editors and captions are fixed after the regenerated columns exist and
				// before EndUpdate redraws the grid.
				DisallowNullDateInput();
				UpdateColumnCaptions();
				m_RuntimeDataView.EndUpdate();
				m_RuntimeDataView.ClearSelection();
				m_RuntimeDataView.FocusedRowHandle = focusedRowHandle;
				m_RuntimeDataView.SelectRow(focusedRowHandle);
				m_RuntimeDataGrid.Enabled = m_Recipe.RecipeItems.Count > 0;

				// With more than 23 rows, best-fit measures at most 23 of them.
				if (m_RuntimeDataView.RowCount > 23)
					m_RuntimeDataView.BestFitMaxRowCount = 23;
				m_RuntimeDataView.BestFitColumns();
			}
		}

		private void DisallowNullDateInput()
		{
			foreach (BandedGridColumn column in m_RuntimeDataView.Columns)
			{
				// Every column whose effective editor is a date edit loses its null entry, so a
				// date cell cannot be cleared to empty.
				if (column.RealColumnEdit is RepositoryItemDateEdit dateEdit)
					dateEdit.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
			}
		}

		private void UpdateColumnCaptions()
		{
			// "ID" shows the runtime title, while each recipe column's caption is set to its
			// column name, the key OnCellValueChanged passes to SetNewRuntimeData.
			var column = m_RuntimeDataView.Columns["ID"];
			if (column != null)
				column.Caption = TextsIde.RuntimeRecipeTitle;

			foreach (var columnName in m_Recipe.ColumnNames)
			{
				column = m_RuntimeDataView.Columns[columnName];
				if (column != null)
					column.Caption = columnName;
			}
		}

		private void OnSelectedPageChanged(object sender, TabPageChangedEventArgs e)
		{
			// Only switching to the runtime tab reloads, so changes made on the items tab appear
			// there.
			if (e.Page == m_RuntimeDataTabPage)
				RefreshRuntimeData();
		}

		private void OnColumnChanged(object sender, EventArgs e)
		{
			var column = sender as PeldevioGridColumn;
			if (column == null)
				return;
			UpdateCustomDataType(column);
		}

		private void UpdateCustomDataType(PeldevioGridColumn column)
		{
			// Every item whose Name equals the column's FieldName sets the type; if several match,
			// the last one wins.
			foreach (RecipeItem recipeItem in m_Recipe.RecipeItems)
			{
				if (recipeItem.Name == column.FieldName)
				{
					column.CustomDataType = GetCustomDataType(recipeItem.DataType);
				}
			}
		}

		private string GetCustomDataType(BEDATATYPE dataType)
		{
			switch (dataType)
			{
				// NUMBER maps to System.Decimal and TEXT to System.String; any other type gives an
				// empty string.
				case BEDATATYPE.NUMBER: return "System.Decimal";
				case BEDATATYPE.TEXT: return "System.String";
			}
			return string.Empty;
		}

		private void OnComponentRename(object sender, ComponentRenameEventArgs e)
		{
			// Only renames of RecipeItem components reach the recipe, which also receives the
			// item's current data type.
			var recipeItem = e.Component as RecipeItem;
			if (recipeItem == null)
				return;

			RenameRecipeFieldsColumn(e.OldName, e.NewName, recipeItem.DataType);
		}

		private void OnValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
		{
			var gridView = sender as GridView;
			if (gridView != null)
			{
				// Only edits to the "ID" column outside the filter row are checked; any other edit
				// passes at once.
				if (gridView.FocusedColumn.FieldName != "ID" || gridView.IsFilterRow(gridView.FocusedRowHandle))
					return;
			}
			else
				return;

			// Column 0 is compared, the same column OnCellValueChanged treats as the field name.
			if (!IsValueUnique(e.Value, gridView, gridView.Columns[0]))
			{
				e.ErrorText = TextsIde.RecipeDesignerView_TheValueIsNotUnique;
				e.Valid = false;
			}
		}

		private void OnAddingNew(object sender, AddingNewEventArgs e)
		{
			if (Designer != null)
			{
				// A new item copies the last item in the list when there is one and is created
				// fresh otherwise; it then gets a unique column name and the next visual sort
				// order.
				var lastItem = GetLastItem(DesignerBindingSource) as RecipeItem;
				IRecipeItem newItem = lastItem == null ? Designer.CreateItem() : Designer.CloneItem(lastItem);
				newItem.ColumnName = CreateUniqueColumnName(newItem);
				newItem.VisualSortOrder = m_Recipe.GetNextVisualSortOrder();
				// Without a RecipeRootDesigner NewObject stays unset and the binding source falls
				// back to its own creation.
				e.NewObject = newItem;
			}
		}

		private void OnRowCellStyle(object sender, RowCellStyleEventArgs e)
		{
			var gridView = sender as GridView;
			if (gridView == null)
				return;

			if (e.Column != m_DataTypeColumn)
				return;

			var recipeItem = gridView.GetRow(e.RowHandle) as RecipeItem;
			if (recipeItem == null)
				return;

			// Items with a non-empty DataConnection show their data type in gray; OnShowingEditor
			// also blocks editing that cell for those items.
			if (string.IsNullOrEmpty(recipeItem.DataConnection))
				return;

			e.Appearance.ForeColor = SystemColors.GrayText;
		}

		private void OnShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (m_RecipeItemsView.FocusedColumn != m_DataTypeColumn)
				return;

			var recipeItem = m_RecipeItemsView.GetRow(m_RecipeItemsView.FocusedRowHandle) as RecipeItem;
			if (recipeItem == null)
				return;

			// The editor opens only when DataConnection is null or empty.
			e.Cancel = !string.IsNullOrEmpty(recipeItem.DataConnection);
		}

		///<summary>
		/// Releases the resources used by the <see cref="RecipeDesignerView"/>.
		///</summary>
		///<remarks>
		/// Derived classes should override this method to explicitly free resources used by the instance.
		///</remarks>
		///<param name="disposing">Pass in <c>true</c> to free resources, <c>false</c> otherwise.</param>
		protected override void Dispose(bool disposing)
		{
			// Each handler wired in the constructor and InitializeView is removed here, whether or
			// not disposing is true.
			if (m_RuntimeDataDesignerViewControl != null)
			{
				m_RuntimeDataDesignerViewControl.ExportButtonClick -= OnExportButtonClick;
				m_RuntimeDataDesignerViewControl.ImportButtonClick -= OnImportButtonClick;
				m_RuntimeDataDesignerViewControl.HandleCopyItem -= OnHandleCopyItem;
			}

			if (m_TabControl != null)
			{
				m_TabControl.SelectedPageChanged -= OnSelectedPageChanged;
			}

			if (DesignTimeDataTable != null)
			{
				DesignTimeDataTable.TableNewRow -= OnTableNewRow;
				DesignTimeDataTable.RowDeleting -= OnRowDeleting;
			}

			DesignerBindingSource.AddingNew -= OnAddingNew;

			if (DesignerHost != null)
			{
				var componentChangeService = DesignerHost as IComponentChangeService;
				if (componentChangeService != null)
					componentChangeService.ComponentRename -= OnComponentRename;
			}

			if (m_RecipeItemsView != null)
			{
				m_RecipeItemsView.ShowingEditor -= OnShowingEditor;
				m_RecipeItemsView.RowCellStyle -= OnRowCellStyle;
			}
			if (m_RuntimeDataGrid != null && m_RuntimeDataGrid.GridView != null)
			{
				m_RuntimeDataGrid.GridView.ValidatingEditor -= OnValidatingEditor;
				m_RuntimeDataGrid.GridView.CellValueChanged -= OnCellValueChanged;
			}
			if (m_RuntimeDataView != null)
				m_RuntimeDataView.ColumnChanged -= OnColumnChanged;

			if (disposing)
			{
				// The container owns the binding source and the grids created with it in
				// InitializeComponent.
				if (components != null)
					components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// The constructor depends on this running first, since it reads the grid columns and
		/// designer view controls created here.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(RecipeDesignerView));
			m_RuntimeDataBindingSource = new BindingSource(components);
			m_TabControl = new XtraTabControl();
			m_RecipeItemsTabPage = new XtraTabPage();
			m_RecipeItemsGrid = new PeldevioGridControl(components);
			m_RecipeItemsView = new PeldevioGridCellSelectionView();
			m_NameColumn = new PeldevioGridColumn();
			m_VisualSortOrderColumn = new PeldevioGridColumn();
			m_NameTextEdit = new RepositoryItemTextEdit();
			m_DataConnectionColumn = new PeldevioGridColumn();
			m_DataSourcesObserver = new GloballyAvailableDataSourcesObserver();
			m_DataConnectionComboBox = new DataConnectionGridCombobox();
			m_ColumnNameColumn = new PeldevioGridColumn();
			m_DataTypeColumn = new PeldevioGridColumn();
			m_DataTypeComboBox = new RepositoryItemComboBox();
			m_RecipeItemsDesignerViewControl = new DesignerViewControl();
			m_RuntimeDataTabPage = new XtraTabPage();
			m_RuntimeDataGrid = new PeldevioGridControl(components);
			m_RuntimeDataView = new PeldevioGridCellSelectionView();
			m_RuntimeDataDesignerViewControl = new DesignerViewControl();
			((ISupportInitialize)m_RuntimeDataBindingSource).BeginInit();
			((ISupportInitialize)m_TabControl).BeginInit();
			m_TabControl.SuspendLayout();
			m_RecipeItemsTabPage.SuspendLayout();
			((ISupportInitialize)m_RecipeItemsGrid).BeginInit();
			((ISupportInitialize)m_RecipeItemsView).BeginInit();
			((ISupportInitialize)m_NameTextEdit).BeginInit();
			((ISupportInitialize)m_DataConnectionComboBox).BeginInit();
			((ISupportInitialize)m_DataTypeComboBox).BeginInit();
			m_RuntimeDataTabPage.SuspendLayout();
			((ISupportInitialize)m_RuntimeDataGrid).BeginInit();
			((ISupportInitialize)m_RuntimeDataView).BeginInit();
			SuspendLayout();
			AutoScaleMode = AutoScaleMode.Font;
			AutoScaleDimensions = CurrentAutoScaleDimensions;

			resources.ApplyResources(m_TabControl, "m_TabControl");
			m_TabControl.Name = "m_TabControl";
			m_TabControl.SelectedTabPage = m_RecipeItemsTabPage;
			m_TabControl.TabPages.AddRange(new XtraTabPage[] { m_RecipeItemsTabPage, m_RuntimeDataTabPage });

			m_RecipeItemsTabPage.Controls.Add(m_RecipeItemsGrid);
			m_RecipeItemsTabPage.Controls.Add(m_RecipeItemsDesignerViewControl);
			resources.ApplyResources(m_RecipeItemsTabPage, "m_RecipeItemsTabPage");
			m_RecipeItemsTabPage.Name = "m_RecipeItemsTabPage";

			m_RecipeItemsGrid.AllowAddNewRow = true;
			m_RecipeItemsGrid.AllowDeleteRow = true;
			m_RecipeItemsGrid.AllowEditRow = true;
			m_RecipeItemsGrid.AutoCommitAllRows = true;
			resources.ApplyResources(m_RecipeItemsGrid, "m_RecipeItemsGrid");
			m_RecipeItemsGrid.EmbeddedNavigator.Name = string.Empty;
			m_RecipeItemsGrid.MainView = m_RecipeItemsView;
			m_RecipeItemsGrid.Name = "m_RecipeItemsGrid";
			m_RecipeItemsGrid.RepositoryItems.AddRange(new RepositoryItem[] { m_DataConnectionComboBox, m_DataTypeComboBox, m_NameTextEdit });
			m_RecipeItemsGrid.ViewCollection.AddRange(new BaseView[] { m_RecipeItemsView });

			m_RecipeItemsView.Appearance.EvenRow.BackColor = Color.FromArgb(50, 210, 210, 210);
			m_RecipeItemsView.Appearance.EvenRow.BackColor2 = Color.GhostWhite;
			m_RecipeItemsView.Appearance.EvenRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
			m_RecipeItemsView.Appearance.EvenRow.Options.UseBackColor = true;
			m_RecipeItemsView.Appearance.FocusedCell.BackColor = Color.FromArgb(49, 106, 197);
			m_RecipeItemsView.Appearance.FocusedCell.ForeColor = Color.FromArgb(255, 255, 255);
			m_RecipeItemsView.Appearance.FocusedCell.Options.UseBackColor = true;
			m_RecipeItemsView.Appearance.FocusedCell.Options.UseForeColor = true;
			m_RecipeItemsView.Appearance.FocusedRow.ForeColor = Color.FromArgb(255, 255, 255);
			m_RecipeItemsView.Appearance.FocusedRow.Options.UseBackColor = true;
			m_RecipeItemsView.Appearance.FocusedRow.Options.UseForeColor = true;
			m_RecipeItemsView.Appearance.SelectedRow.BackColor = Color.FromArgb(49, 130, 220);
			m_RecipeItemsView.Appearance.SelectedRow.ForeColor = Color.FromArgb(255, 255, 255);
			m_RecipeItemsView.Appearance.SelectedRow.Options.UseBackColor = true;
			m_RecipeItemsView.Appearance.SelectedRow.Options.UseForeColor = true;
			m_RecipeItemsView.Columns.AddRange(new BandedGridColumn[] { m_NameColumn, m_VisualSortOrderColumn, m_DataConnectionColumn, m_ColumnNameColumn, m_DataTypeColumn });
			m_RecipeItemsView.FireSelectionDoneOnDoubleClick = false;
			m_RecipeItemsView.GridControl = m_RecipeItemsGrid;
			m_RecipeItemsView.HorzScrollStep = 10;
			m_RecipeItemsView.Name = "m_RecipeItemsView";
			m_RecipeItemsView.OptionsView.ShowButtonMode = ShowButtonModeEnum.ShowForFocusedRow;

			resources.ApplyResources(m_NameColumn, "m_NameColumn");
			m_NameColumn.ColumnEdit = m_NameTextEdit;
			m_NameColumn.CustomDataType = null;
			m_NameColumn.FieldName = "Name";
			m_NameColumn.Name = "m_NameColumn";
			m_NameColumn.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;

			resources.ApplyResources(m_NameTextEdit, "m_NameTextEdit");
			m_NameTextEdit.Name = "m_NameTextEdit";

			m_VisualSortOrderColumn.CustomDataType = null;
			m_VisualSortOrderColumn.FieldName = "VisualSortOrder";
			m_VisualSortOrderColumn.Name = "m_VisualSortOrderColumn";
			m_VisualSortOrderColumn.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
			m_VisualSortOrderColumn.Visible = false;
			m_VisualSortOrderColumn.OptionsColumn.ShowInCustomizationForm = false;

			resources.ApplyResources(m_DataConnectionColumn, "m_DataConnectionColumn");
			m_DataConnectionColumn.ColumnEdit = m_DataConnectionComboBox;
			m_DataConnectionColumn.CustomDataType = null;
			m_DataConnectionColumn.FieldName = "DataConnection";
			m_DataConnectionColumn.Name = "m_DataConnectionColumn";

			resources.ApplyResources(m_DataConnectionComboBox, "m_DataConnectionComboBox");
			m_DataConnectionComboBox.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
			m_DataConnectionComboBox.CloseOnLostFocus = false;
			m_DataConnectionComboBox.CloseOnOuterMouseClick = false;
			m_DataConnectionComboBox.Name = "m_DataConnectionComboBox";
			m_DataConnectionComboBox.TextEditStyle = TextEditStyles.Standard;
			m_DataConnectionComboBox.DataSourcesObserver = m_DataSourcesObserver;

			resources.ApplyResources(m_ColumnNameColumn, "m_ColumnNameColumn");
			m_ColumnNameColumn.CustomDataType = null;
			m_ColumnNameColumn.FieldName = "ColumnName";
			m_ColumnNameColumn.Name = "m_ColumnNameColumn";
			m_ColumnNameColumn.Visible = false;

			resources.ApplyResources(m_DataTypeColumn, "m_DataTypeColumn");
			m_DataTypeColumn.ColumnEdit = m_DataTypeComboBox;
			m_DataTypeColumn.CustomDataType = null;
			m_DataTypeColumn.FieldName = "DataType";
			m_DataTypeColumn.Name = "m_DataTypeColumn";
			m_DataTypeColumn.Visible = false;

			resources.ApplyResources(m_DataTypeComboBox, "m_DataTypeComboBox");
			m_DataTypeComboBox.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
			m_DataTypeComboBox.Name = "m_DataTypeComboBox";

			resources.ApplyResources(m_RecipeItemsDesignerViewControl, "m_RecipeItemsDesignerViewControl");
			m_RecipeItemsDesignerViewControl.DesignerBase = null;
			m_RecipeItemsDesignerViewControl.DesignerViewSerializationManager = null;
			m_RecipeItemsDesignerViewControl.GridControl = m_RecipeItemsGrid;
			m_RecipeItemsDesignerViewControl.Name = "m_RecipeItemsDesignerViewControl";
			m_RecipeItemsDesignerViewControl.ShowExtraButton = false;
			m_RecipeItemsDesignerViewControl.ShowImportExportButtons = false;
			m_RecipeItemsDesignerViewControl.ShowSettingsButton = false;

			m_RuntimeDataTabPage.Controls.Add(m_RuntimeDataGrid);
			m_RuntimeDataTabPage.Controls.Add(m_RuntimeDataDesignerViewControl);
			resources.ApplyResources(m_RuntimeDataTabPage, "m_RuntimeDataTabPage");
			m_RuntimeDataTabPage.Name = "m_RuntimeDataTabPage";

			m_RuntimeDataGrid.AllowAddNewRow = true;
			m_RuntimeDataGrid.AllowDeleteRow = true;
			m_RuntimeDataGrid.AllowEditRow = true;
			m_RuntimeDataGrid.AutoCommitAllRows = true;
			m_RuntimeDataGrid.DataSource = m_RuntimeDataBindingSource;
			resources.ApplyResources(m_RuntimeDataGrid, "m_RuntimeDataGrid");
			m_RuntimeDataGrid.EmbeddedNavigator.Name = string.Empty;
			m_RuntimeDataGrid.MainView = m_RuntimeDataView;
			m_RuntimeDataGrid.Name = "m_RuntimeDataGrid";
			m_RuntimeDataGrid.ViewCollection.AddRange(new BaseView[] { m_RuntimeDataView });

			m_RuntimeDataView.Appearance.EvenRow.BackColor = Color.FromArgb(50, 210, 210, 210);
			m_RuntimeDataView.Appearance.EvenRow.BackColor2 = Color.GhostWhite;
			m_RuntimeDataView.Appearance.EvenRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
			m_RuntimeDataView.Appearance.EvenRow.Options.UseBackColor = true;
			m_RuntimeDataView.Appearance.FocusedCell.BackColor = Color.FromArgb(49, 106, 197);
			m_RuntimeDataView.Appearance.FocusedCell.ForeColor = Color.FromArgb(255, 255, 255);
			m_RuntimeDataView.Appearance.FocusedCell.Options.UseBackColor = true;
			m_RuntimeDataView.Appearance.FocusedCell.Options.UseForeColor = true;
			m_RuntimeDataView.Appearance.FocusedRow.ForeColor = Color.FromArgb(255, 255, 255);
			m_RuntimeDataView.Appearance.FocusedRow.Options.UseBackColor = true;
			m_RuntimeDataView.Appearance.FocusedRow.Options.UseForeColor = true;
			m_RuntimeDataView.Appearance.SelectedRow.BackColor = Color.FromArgb(49, 130, 220);
			m_RuntimeDataView.Appearance.SelectedRow.ForeColor = Color.FromArgb(255, 255, 255);
			m_RuntimeDataView.Appearance.SelectedRow.Options.UseBackColor = true;
			m_RuntimeDataView.Appearance.SelectedRow.Options.UseForeColor = true;
			m_RuntimeDataView.FireSelectionDoneOnDoubleClick = false;
			m_RuntimeDataView.GridControl = m_RuntimeDataGrid;
			m_RuntimeDataView.HorzScrollStep = 10;
			m_RuntimeDataView.Name = "m_RuntimeDataView";
			m_RuntimeDataView.OptionsView.ColumnAutoWidth = false;

			resources.ApplyResources(m_RuntimeDataDesignerViewControl, "m_RuntimeDataDesignerViewControl");
			m_RuntimeDataDesignerViewControl.DesignerBase = null;
			m_RuntimeDataDesignerViewControl.DesignerViewSerializationManager = null;
			m_RuntimeDataDesignerViewControl.GridControl = m_RuntimeDataGrid;
			m_RuntimeDataDesignerViewControl.Name = "m_RuntimeDataDesignerViewControl";
			m_RuntimeDataDesignerViewControl.ShowExtraButton = false;
			m_RuntimeDataDesignerViewControl.ShowImportExportButtons = false;
			m_RuntimeDataDesignerViewControl.ShowSettingsButton = false;
			m_RuntimeDataDesignerViewControl.ShowCopyButton = true;

			resources.ApplyResources(this, "$this");
			Controls.Add(m_TabControl);
			Name = "RecipeDesignerView";
			Controls.SetChildIndex(m_TabControl, 0);
			((ISupportInitialize)m_RuntimeDataBindingSource).EndInit();
			((ISupportInitialize)m_TabControl).EndInit();
			m_TabControl.ResumeLayout(false);
			m_RecipeItemsTabPage.ResumeLayout(false);
			m_RecipeItemsTabPage.PerformLayout();
			((ISupportInitialize)m_RecipeItemsGrid).EndInit();
			((ISupportInitialize)m_RecipeItemsView).EndInit();
			((ISupportInitialize)m_NameTextEdit).EndInit();
			((ISupportInitialize)m_DataConnectionComboBox).EndInit();
			((ISupportInitialize)m_DataTypeComboBox).EndInit();
			m_RuntimeDataTabPage.ResumeLayout(false);
			m_RuntimeDataTabPage.PerformLayout();
			((ISupportInitialize)m_RuntimeDataGrid).EndInit();
			((ISupportInitialize)m_RuntimeDataView).EndInit();
			ResumeLayout(false);
		}
	}
}
