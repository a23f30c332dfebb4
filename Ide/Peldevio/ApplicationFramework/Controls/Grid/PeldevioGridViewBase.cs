using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.BandedGrid;
using Peldevio.ApplicationFramework.Controls.Grid.ProtectableSelectView;

namespace Peldevio.ApplicationFramework.Controls.Grid
{
    /// <summary>
    /// The IDE's grid view: rows are added and deleted through cancellable AddingRow/DeletingRow,
    /// a double click can end a selection (SelectionDone), and the column layout is kept per key.
    /// </summary>
    public class PeldevioGridViewBase : BandedGridView
    {
        public PeldevioGridViewBase()
        {
            OptionsView.ShowGroupPanel = false;
            DoubleClick += OnDoubleClick;
        }

        /// <summary>Whether an edited row is written to the data source as soon as it is left.</summary>
        public bool AutoCommitAllRows { get; set; } = true;

        /// <summary>Whether a double click on a row raises SelectionDone.</summary>
        public bool FireSelectionDoneOnDoubleClick { get; set; }

        /// <summary>Whether the view loads and saves its own layout; false when its owner does it (LoadLayout/SaveLayout).</summary>
        public bool HandleLayoutInternally { get; set; } = true;

        /// <summary>Whether Ctrl+V pastes the clipboard's rows into the cells.</summary>
        public bool AllowCopyPaste { get; set; }

        /// <summary>Whether pressing Down on the last row adds a new row (where adding rows is allowed).</summary>
        public bool NewRowOnMoveNextLastRow { get; set; } = true;

        /// <summary>The field names of the columns the filter text searches; empty: all columns.</summary>
        public string[] FilteringActivatedColumns { get; set; } = new string[0];

        /// <summary>Names of the detail tabs (relations) that are not shown.</summary>
        public IEnumerable<string> ViewTabPagesFilter { get; set; } = Enumerable.Empty<string>();

        public event CancelEventHandler AddingRow;
        public event CancelEventHandler DeletingRow;
        public event EventHandler DataPasted;
        public event EventHandler SelectionDone;

        /// <summary>The folder the layouts are kept in.</summary>
        public static string LayoutFolder { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Peldevio", "GridLayouts");

        private static string LayoutPath(string key)
        {
            var name = string.Concat(key.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
            return Path.Combine(LayoutFolder, name + ".xml");
        }

        /// <summary>Restores the columns' order, widths and sorting saved under the key.</summary>
        public void LoadLayout(string key)
        {
            if (!string.IsNullOrEmpty(key))
            {
                RestoreLayoutFromXml(LayoutPath(key));
            }
        }

        /// <summary>Saves the columns' order, widths and sorting under the key.</summary>
        public void SaveLayout(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            Directory.CreateDirectory(LayoutFolder);
            SaveLayoutToXml(LayoutPath(key));
        }

        /// <summary>Focuses the row and makes it the only one selected.</summary>
        public void SelectAndFocusRow(int rowHandle)
        {
            ClearSelection();
            FocusedRowHandle = rowHandle;
            SelectRow(rowHandle);
        }

        /// <summary>The focused row's object.</summary>
        public object CurrentRow
        {
            get { return GetFocusedRow(); }
        }

        /// <summary>The focused row's object.</summary>
        public object GetSelectedObject()
        {
            return GetRow(FocusedRowHandle);
        }

        /// <summary>The selected rows' objects.</summary>
        public IEnumerable<object> GetSelectedObjects()
        {
            return GetSelectedRows().Select(GetRow).Where(row => row != null).ToList();
        }

        public bool IsFilterRow(int rowHandle)
        {
            return rowHandle == GridControl.AutoFilterRowHandle;
        }

        /// <summary>Removes the error marks the validation left on the rows.</summary>
        public void ClearColumnErrors()
        {
            if (Grid == null)
            {
                return;
            }

            foreach (DataGridViewRow row in Grid.Rows)
            {
                row.ErrorText = string.Empty;
                foreach (DataGridViewCell cell in row.Cells)
                {
                    cell.ErrorText = string.Empty;
                }
            }
        }

        /// <summary>Shows the focused row's detail in the whole grid.</summary>
        public void ZoomView()
        {
            if (OptionsDetail.AllowZoomDetail && IsValidRowHandle(FocusedRowHandle))
            {
                ExpandMasterRow(FocusedRowHandle);
            }
        }

        /// <summary>Adds a row unless an AddingRow handler cancels.</summary>
        public override void AddNewRow()
        {
            var args = new CancelEventArgs();
            AddingRow?.Invoke(this, args);
            if (!args.Cancel)
            {
                base.AddNewRow();
            }
        }

        /// <summary>Deletes the selected rows unless a DeletingRow handler cancels.</summary>
        public override void DeleteSelectedRows()
        {
            var args = new CancelEventArgs();
            DeletingRow?.Invoke(this, args);
            if (!args.Cancel)
            {
                base.DeleteSelectedRows();
            }
        }

        public override void DeleteRow(int rowHandle)
        {
            var args = new CancelEventArgs();
            DeletingRow?.Invoke(this, args);
            if (!args.Cancel)
            {
                base.DeleteRow(rowHandle);
            }
        }

        /// <summary>Pastes the clipboard's tab separated text into the cells from the focused one on, then raises DataPasted.</summary>
        public void PasteFromClipboard()
        {
            if (!Clipboard.ContainsText() || Grid?.CurrentCell == null || !OptionsBehavior.Editable)
            {
                return;
            }

            var lines = Clipboard.GetText().Replace("\r\n", "\n").TrimEnd('\n').Split('\n');
            int row = Grid.CurrentCell.RowIndex;
            int firstColumn = Grid.CurrentCell.ColumnIndex;
            foreach (var line in lines)
            {
                if (row >= RowCount)
                {
                    break;
                }

                var values = line.Split('\t');
                for (int i = 0; i < values.Length && firstColumn + i < Grid.Columns.Count; i++)
                {
                    if (Grid.Columns[firstColumn + i].Tag is DevExpress.XtraGrid.Columns.GridColumn column && column.OptionsColumn.AllowEdit && !column.OptionsColumn.ReadOnly)
                    {
                        SetRowCellValue(row, column, values[i]);
                    }
                }

                row++;
            }

            DataPasted?.Invoke(this, EventArgs.Empty);
        }

        protected void FireSelectionDone()
        {
            SelectionDone?.Invoke(this, EventArgs.Empty);
        }

        private void OnDoubleClick(object sender, EventArgs e)
        {
            if (FireSelectionDoneOnDoubleClick && IsValidRowHandle(FocusedRowHandle))
            {
                FireSelectionDone();
            }
        }

        public override void EndInit()
        {
            base.EndInit();
            if (GridControl != null && !AutoCommitAllRows)
            {
                GridControl.Grid.RowValidated -= OnRowValidated;
            }
            else if (GridControl != null)
            {
                GridControl.Grid.RowValidated -= OnRowValidated;
                GridControl.Grid.RowValidated += OnRowValidated;
            }
        }

        private void OnRowValidated(object sender, DataGridViewCellEventArgs e)
        {
            // a left row's edit is written to the data source at once
            UpdateCurrentRow();
        }

        protected override void ConfigureGrid(DataGridView grid)
        {
            base.ConfigureGrid(grid);
            grid.KeyDown -= OnGridKeyDown;
            grid.KeyDown += OnGridKeyDown;
        }

        private void OnGridKeyDown(object sender, KeyEventArgs e)
        {
            if (AllowCopyPaste && e.Control && e.KeyCode == Keys.V && !Grid.IsCurrentCellInEditMode)
            {
                PasteFromClipboard();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Down && NewRowOnMoveNextLastRow && (GridControl as PeldevioGridControl)?.AllowNewRowOnGoingDownOnLast != false && OptionsBehavior.AllowAddRows && RowCount > 0 && FocusedRowHandle == RowCount - 1)
            {
                AddNewRow();
                e.Handled = true;
            }
        }
    }

    /// <summary>The IDE's view where single cells are selected.</summary>
    public class PeldevioGridCellSelectionView : PeldevioGridProtectableSelectionView
    {
        public PeldevioGridCellSelectionView()
        {
            OptionsSelection.MultiSelect = true;
            OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.CellSelect;
        }

        public PeldevioGridCellSelectionView(Lazy<Peldevio.ApplicationFramework.Interfaces.IProtectableItemServiceIde> protectableItemService)
            : base(protectableItemService)
        {
            OptionsSelection.MultiSelect = true;
            OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.CellSelect;
        }
    }

    /// <summary>The IDE's view where whole rows are selected.</summary>
    public class PeldevioGridRowSelectionView : PeldevioGridProtectableSelectionView
    {
        public PeldevioGridRowSelectionView()
        {
            OptionsSelection.MultiSelect = true;
            OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.RowSelect;
        }

        public PeldevioGridRowSelectionView(Lazy<Peldevio.ApplicationFramework.Interfaces.IProtectableItemServiceIde> protectableItemService)
            : base(protectableItemService)
        {
            OptionsSelection.MultiSelect = true;
            OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.RowSelect;
        }
    }

    /// <summary>A cell selection view that shows no row focused when it is first shown.</summary>
    public class EmptyFromStartGridCellSelectionView : PeldevioGridCellSelectionView
    {
        public override void EndInit()
        {
            base.EndInit();
            GridControl?.Grid.ClearSelection();
        }
    }
}
