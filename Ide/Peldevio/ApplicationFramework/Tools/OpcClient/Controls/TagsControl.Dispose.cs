/*
 * Detaches this tag grid control's event handlers on dispose and provides helpers that act on the
 * grid's rows. Dispose removes the handlers hooked on the global controller, the grid view, the
 * checkboxes, the toolbar items, the project manager and the binding source. Rename, sort and
 * cell-style helpers work on the grid's current rows. UpdateTags fills the set of (item, field)
 * cells that the RowCellStyle handler paints red, then refreshes the grid so that painting runs
 * again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Core.Api.Service;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Controls.Grid;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Tools.PropertySheet;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
	public partial class TagsControl : MultiControllersDesignerPageControl
	{
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The designer part's components are disposed here too (its own Dispose merged in).
				components?.Dispose();

				// Handlers are removed only when bindingSource is non-null; if it is null, none of
				// this cleanup runs, though base.Dispose below still does.
				if (bindingSource != null)
				{
					bindingSource.Dispose();

					if (GlobalController != null)
					{
						GlobalController.Triggers.ListChanged -= OnTriggersListChanged;
						((System.ComponentModel.IBindingList)GlobalController.GlobalStructuredTags).ListChanged -= OnGlobalStructuredTagsListChanged;

						GlobalController gc = GlobalController as GlobalController;
						gc.GlobalDataItems.ItemDeleting -= OnGlobalDataItemsItemDeleting;
					}

					designerViewControl.FilterTextBox.HelpRequested -= OnSearchHelpRequested;
					UninstallToolBarShowingHandlers();
					UninstallLoadSaveHandlers();
					UninstallModelHandlers();
					UninstallPropertyHandlers();
					UninstallSelectionHandlers();

					bandedGridView.CustomColumnSort -= GridView_CustomColumnSort;
					bandedGridView.ShowingEditor -= SelectedGridRowBeforeSidebarCheck;
					bandedGridView.ValidatingEditor -= OnOpcGridViewNameValidatingEditor;
					bandedGridView.DragObjectDrop -= DragToShowGridBand;
					bandedGridView.DataPasted -= NoOpcGridView_DataPasted;
					bandedGridView.CustomUnboundColumnData -= OnCustomDataSource;
					bandedGridView.RowCellStyle -= OnGridView_RowCellStyle;
					bandedGridView.CustomDrawCell -= OnOpcGridViewCustomDrawCell;
					ProjectManager.ProjectLoaded -= OnProjectLoaded;
					m_checkBox1.CheckedChanged -= OnCheckScalingColumns;
					bindingSource.ListChanged -= SelectGlobalController;
					bindingSource.AddingNew -= OnDevExpressGridBindingSourceAddingNew;
					m_checkBox2.CheckedChanged -= OnCheckDataExchangeColumns;
					m_checkBox3.CheckedChanged -= OnCheckOthersColumns;
					designerViewControl.SyncButtonClick -= OnOpcGridViewSyncButtonClick;
				}
			}

			// Called for both values of disposing so the base class can release its own resources.
			base.Dispose(disposing);
		}

		/// <summary>
		/// Each item is checked for null before its ItemClick handler is removed, so an item that
		/// was never created is skipped.
		/// </summary>
		private void UninstallLoadSaveHandlers()
		{
			if (nog != null)
			{
				nog.ItemClick -= LoadDataItemButton_Clicked;
			}

			if (noh != null)
			{
				noh.ItemClick -= LoadTreeDataItemButton_Clicked;
			}

			if (noi != null)
			{
				noi.ItemClick -= LoadLeavesDataItemButton_Clicked;
			}

			if (noj != null)
			{
				noj.ItemClick -= SaveDataItemButton_Clicked;
			}
		}

		/// <summary>
		/// Same null-guarded pattern as the load/save items, here for the import and export toolbar
		/// buttons.
		/// </summary>
		private void UninstallToolBarShowingHandlers()
		{
			if (m_barButtonItem1 != null)
			{
				m_barButtonItem1.ItemClick -= ImportTagsItemClick;
			}

			if (m_barButtonItem2 != null)
			{
				m_barButtonItem2.ItemClick -= ExportTemplatesItemClick;
			}

			if (m_barButtonItem3 != null)
			{
				m_barButtonItem3.ItemClick -= ExportCompleteOpcTagListClick;
			}

			if (m_barButtonItem4 != null)
			{
				m_barButtonItem4.ItemClick -= ImportCompleteOpcTagListClick;
			}
		}

		private void RenameSelectedObject()
		{
			// Nothing happens unless the grid's selection is a global data item and a name service
			// can be obtained.
			if(!(gridControl1.GetSelectedObject() is IGlobalDataItem selectedItem) )
			{
				return;
			}

			if(!(ServiceContainerCF.GetServiceSafe<INameService>() is INameService nameService))
			{
				return;
			}

			nameService.RenameObjectWithMessageBox(selectedItem, selectedItem.Name);

			// Updates the current row so the grid reflects the name set by the rename call.
			GridView.UpdateCurrentRow();
		}

		private void OnSearchHelpRequested(object sender, HelpEventArgs e)
		{
			ShowContextualHelp(@"RID_oit_tags_control##Introduction_and_Overview");
		}

		private void GridView_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
		{
			// Null cell values become empty strings so the comparer always receives two strings.
			string v1 = e.Value1?.ToString() ?? "";
			string v2 = e.Value2?.ToString() ?? "";

			// Setting Handled makes the grid use this comparer's result instead of its default
			// ordering.
			e.Handled = true;
			e.Result = _naturalSortComparer.Compare(v1, v2);
		}

		/// <summary>
		/// Rewrites each item's ItemID through the old-to-new map and appends IDs with no mapping
		/// to unmatched, leaving those items unchanged. Example: with the map {"A" → "B"} and items
		/// "A" and "C", "A" becomes "B" and "C" is added to unmatched.
		/// </summary>
		private void ChangeReference(List<IDataItem> items, IDictionary<string, string> oldToNew, List<string> unmatched)
		{
			foreach (IDataItem item in items)
			{
				if (oldToNew.TryGetValue(item.ItemID, out string newValue))
				{
					item.ItemID = newValue;
				}
				else
				{
					unmatched.Add(item.ItemID);
				}
			}
		}

		private void OnGridView_RowCellStyle(object sender, RowCellStyleEventArgs e)
		{
			// An empty set means no cell is flagged, so the row lookup is skipped for every cell.
			if (m_dataItemNames.Count == 0)
			{
				return;
			}

			// Only cells whose (item, field) pair was recorded by UpdateTags are painted.
			// UseBackColor must be set, or the red back color is not applied.
			if ((GridView.GetRow(e.RowHandle) is IGlobalDataItem dataItem) && m_dataItemNames.Contains((dataItem, e.Column.FieldName)))
			{
				e.Appearance.BackColor = Color.Red;
				e.Appearance.Options.UseBackColor = true;
			}
		}

		private void UpdateTags(string[] dependencies)
		{
			// Cleared first so highlights from an earlier call do not survive into this one.
			m_dataItemNames.Clear();
			HashSet<string> variableNames = new HashSet<string>(dependencies);

			// Each column maps to the data source of its lookup or combo editor. Columns without
			// one fall back to the controller the column is named after. ToDictionary throws if two columns in gridColumns share a
			// FieldName.
			IDictionary<string, IDataSourceContainer> fieldNameToDataSourceContainer = gridColumns.ToDictionary(
				keySelector: column => column.FieldName,
				elementSelector: column => ((column.ColumnEdit as RepositoryItemSearchLookUpEdit)?.DataSource as IDataSourceContainer)
										?? ((column.ColumnEdit as RepositoryItemGridLookUpEdit)?.DataSource as IDataSourceContainer)
										?? ((column.ColumnEdit as RepositoryItemComboBox)?.DataSource as IDataSourceContainer)
										?? GetControllerFromString(column.FieldName));

			// Walks visible row indexes, turning each into a row handle; rows whose object is not
			// a global data item are skipped.
			for (int row = 0; row < GridView.RowCount; ++row)
			{
				if (gridControl1.GetObject(GridView.GetRowHandle(row)) is IGlobalDataItem dataItem)
				{
					foreach (GridColumn column in gridColumns)
					{
						// A cell is flagged when its field, resolved through the column's data
						// source, depends on one of the given dependency names.
						if (CellDependsOnSyncRequiredTags(dataItem, column.FieldName, fieldNameToDataSourceContainer, variableNames))
						{
							m_dataItemNames.Add((dataItem, column.FieldName));
						}
					}
				}
			}

			// Refreshing re-runs the RowCellStyle handler, so the new set of flagged cells is
			// painted.
			GridView.RefreshData();
		}
	}
}
