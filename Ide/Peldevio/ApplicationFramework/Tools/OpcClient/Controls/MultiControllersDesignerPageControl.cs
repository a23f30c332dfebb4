/*
 * Keeps one grid column per controller in step with the base page's controller add, rename, delete
 * and reset notifications. Each column's FieldName and Caption are set to the controller's name,
 * and columns are found again by comparing FieldName. A derived page supplies the grid through
 * GridView, can supply its own column type through CreateColumn, and can react through the Added,
 * Renaming and Deleting hooks.
 */
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using Peldevio.ApplicationFramework.Interfaces;
using System.ComponentModel;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    public class MultiControllersDesignerPageControl
        : ControllerDesignerPageControl
    {
        public MultiControllersDesignerPageControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns null here, so a derived page must override it before any controller event
        /// arrives, because every column method reads its Columns.
        /// </summary>
        protected virtual DevExpress.XtraGrid.Views.Grid.GridView GridView
        {
            get { return null; }
        }

        protected override void OnControllerRenamed(
            IDataSourceContainer controller, string oldName, string newName)
        {
            RenameControllerColumn(oldName, newName);
        }

        protected override void OnControllerAdded(IDataSourceContainer controller)
        {
            AddControllerColumn(controller);
        }

        protected override void OnControllerDeleting(IDataSourceContainer controller)
        {
            DeleteControllerColumn(controller.Name);
        }

        /// <summary>
        /// Removes the column of each controller currently listed by the service; a column whose
        /// FieldName matches no listed controller is left in the grid.
        /// </summary>
        protected override void OnControllerReset()
        {
            foreach (IDataSourceContainer controller
                in OpcClientService.Controllers.OfType<IDataSourceContainer>())
            {
                if (FindControllerColumn(controller.Name) is GridColumn column)
                    DeleteControllerColumn(column);
            }
        }

        protected virtual GridColumn CreateColumn(
            IDataSourceContainer controller)
        {
            return new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
        }

        protected virtual void AddControllerColumn(
            IDataSourceContainer controller)
        {
            // A second controller with an existing name gets no second column, since lookups go by
            // FieldName.
            if (FindControllerColumn(controller.Name) != null)
                return;

            GridColumn column = CreateColumn(controller);
            column.FieldName = controller.Name;
            column.Caption = controller.Name;
            // Using the current count appends the column after the others; with three columns it
            // gets VisibleIndex 3.
            column.VisibleIndex = GridView.Columns.Count;

            if (FindControllerColumn(controller.Name) == null)
                GridView.Columns.Add(column);

            AddedControllerColumn(column);
        }

        protected virtual void AddedControllerColumn(GridColumn column)
        { }

        protected virtual void RenameControllerColumn(string oldName, string newName)
        {
            GridColumn column = FindControllerColumn(oldName);
            if (column == null)
                return;

            // The hook runs before FieldName changes, so the column still carries the old name
            // here.
            RenamingControllerColumn(column, newName);

            column.FieldName = newName;
            column.Caption = newName;
        }
        protected virtual void RenamingControllerColumn(
            GridColumn column, string newName)
        { }

        protected virtual void DeleteControllerColumn(GridColumn column)
        {
            // The hook runs while the column is still part of the grid.
            DeletingControllerColumn(column);
            GridView.Columns.Remove(column);
        }

        protected virtual void DeletingControllerColumn(GridColumn column)
        { }

        protected void DeleteControllerColumn(string controllerName)
        {
            if (FindControllerColumn(controllerName) is GridColumn column)
                DeleteControllerColumn(column);
        }

        protected GridColumn FindControllerColumn(string controllerName)
        {
            // Matches FieldName exactly and returns the first such column, or null when none
            // matches.
            return GridView.Columns
                .OfType<GridColumn>()
                .Where(a => a.FieldName == controllerName)
                .FirstOrDefault();
        }

        #region Dispose(bool, IContainer)
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region InitializeComponent()
        private void InitializeComponent()
        {
            this.components = new Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion

        #region fields
        private IContainer components = null;
        #endregion
    }
}
