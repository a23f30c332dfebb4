using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid;

namespace Peldevio.ApplicationFramework.Controls.Grid
{
    /// <summary>
    /// The IDE's grid: a grid control whose rights to add, delete and edit rows and whose
    /// committing of edited rows are passed on to its Peldevio views.
    /// </summary>
    public class PeldevioGridControl : GridControl
    {
        private bool allowAddNewRow = true;
        private bool allowDeleteRow = true;
        private bool allowEditRow = true;
        private bool autoCommitAllRows = true;
        private bool allowNewRowOnGoingDownOnLast = true;

        public PeldevioGridControl()
        {
        }

        public PeldevioGridControl(IContainer container)
            : base(container)
        {
        }

        public bool AllowAddNewRow
        {
            get { return allowAddNewRow; }
            set { allowAddNewRow = value; ApplyToViews(); }
        }

        public bool AllowDeleteRow
        {
            get { return allowDeleteRow; }
            set { allowDeleteRow = value; ApplyToViews(); }
        }

        public bool AllowEditRow
        {
            get { return allowEditRow; }
            set { allowEditRow = value; ApplyToViews(); }
        }

        /// <summary>Whether an edited row is written to the data source as soon as it is left.</summary>
        public bool AutoCommitAllRows
        {
            get { return autoCommitAllRows; }
            set { autoCommitAllRows = value; ApplyToViews(); }
        }

        /// <summary>Whether pressing Down on the last row may add a new row (the view's NewRowOnMoveNextLastRow too must allow it).</summary>
        public bool AllowNewRowOnGoingDownOnLast
        {
            get { return allowNewRowOnGoingDownOnLast; }
            set { allowNewRowOnGoingDownOnLast = value; }
        }

        /// <summary>The designer host of the document the grid edits.</summary>
        public System.ComponentModel.Design.Serialization.IDesignerLoaderHost DesignerLoaderHost { get; set; }

        /// <summary>The main view, as the IDE's view.</summary>
        public PeldevioGridViewBase GridView
        {
            get { return MainView as PeldevioGridViewBase; }
        }

        public PeldevioGridViewBase PeldevioGridView
        {
            get { return GridView; }
        }

        /// <summary>Focuses and selects the row showing the data source's item at the index (nothing for an index outside the list).</summary>
        public void SelectRow(int dataSourceIndex)
        {
            var view = GridView;
            if (view == null)
            {
                return;
            }

            int rowHandle = view.GetRowHandle(dataSourceIndex);
            if (view.IsValidRowHandle(rowHandle))
            {
                view.SelectAndFocusRow(rowHandle);
            }
            else
            {
                view.ClearSelection();
            }
        }

        /// <summary>The row object focused in the main view.</summary>
        public object CurrentRow
        {
            get { return GridView?.CurrentRow; }
        }

        /// <summary>The row object focused in the main view.</summary>
        public object GetSelectedObject()
        {
            return GridView?.GetSelectedObject();
        }

        /// <summary>The row objects selected in the main view.</summary>
        public IEnumerable<object> GetSelectedObjects()
        {
            return GridView?.GetSelectedObjects() ?? Enumerable.Empty<object>();
        }

        /// <summary>The row object of a row handle of the main view.</summary>
        public object GetObject(int rowHandle)
        {
            return GridView?.GetRow(rowHandle);
        }

        /// <summary>The view shown at a point of the grid (a detail view is shown in its master's place).</summary>
        public DevExpress.XtraGrid.Views.Base.BaseView GetViewAt(System.Drawing.Point point)
        {
            return Grid.Bounds.Contains(point) ? MainView : null;
        }

        public override void RefreshDataSource()
        {
            ApplyToViews();
            base.RefreshDataSource();
        }

        private void ApplyToViews()
        {
            foreach (var view in ViewCollection.OfType<PeldevioGridViewBase>())
            {
                view.OptionsBehavior.AllowAddRows = allowAddNewRow;
                view.OptionsBehavior.AllowDeleteRows = allowDeleteRow;
                view.OptionsBehavior.Editable = allowEditRow;
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Delete removes the selected rows, Insert adds one, as far as the grid allows it
            var view = GridView;
            if (view != null && !Grid.IsCurrentCellInEditMode)
            {
                if (keyData == Keys.Delete && allowDeleteRow)
                {
                    view.DeleteSelectedRows();
                    return true;
                }

                if (keyData == Keys.Insert && allowAddNewRow)
                {
                    view.AddNewRow();
                    return true;
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }
    }

    /// <summary>A grid that shows no row focused when it is first shown.</summary>
    public class EmptyFromStartGridControl : PeldevioGridControl
    {
        public EmptyFromStartGridControl()
        {
        }

        public EmptyFromStartGridControl(IContainer container)
            : base(container)
        {
        }

        public override void RefreshDataSource()
        {
            base.RefreshDataSource();
            Grid.ClearSelection();
            Grid.CurrentCell = null;
        }
    }
}
