using DevExpress.XtraGrid.Views.Grid;

using System.ComponentModel;
using Peldevio.ApplicationFramework.Controls.Grid;
using System.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Utilities;
using DevExpress.XtraGrid.Views.Base;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DataSourcesObservers;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DevExpress;

using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    /// <summary>
    /// The IndexRegistersControl is a <see cref="UserControl" /> that shows the index registers
    /// of all controllers in a grid.
    /// </summary>
    public class IndexRegistersControl : MultiControllersDesignerPageControl
    {
        private IContainer components = null;
        private PeldevioGridControl gridControl;
        private PeldevioGridCellSelectionView gridView;
        private BindingSource indexRegisterInfoBindingSource;
        private PeldevioGridColumn indexColumn;
        private DataConnectionGridCombobox dataConnectionGridComboBox;
        private GloballyAvailableDataSourcesObserver dataSourcesObserver;

        #region Constructors

       /// <summary>
        /// Initializes a new instance of the <see cref="IndexRegistersControl"/> class.
        /// </summary>
        public IndexRegistersControl()
        {
           InitializeComponent();
           gridView.CustomUnboundColumnData += new CustomColumnDataEventHandler(gridView_CustomUnboundColumnData);
        }

        #endregion Constructors

        #region Properties
        /// <summary>
        ///  Gets the grid view that shows the index registers.
        /// </summary>
        protected override DevExpress.XtraGrid.Views.Grid.GridView GridView
        {
            get { return this.gridView; }
        }

        #endregion Properties

        #region Methods

        public override void InitializeView(IDesignerBase rootDesigner, System.ComponentModel.IComponent rootComponent)
        {
            base.InitializeView(rootDesigner, rootComponent);

            UpdateIsValid();
        }

          #region Events
        /// <summary>
        /// Handles the CustomUnboundColumnData event of the gridView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CustomColumnDataEventArgs"/> instance containing the event data.</param>
        private void gridView_CustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
        {
            var indexRegisters = ((GlobalController)((IOpcClientServiceCF)OpcClientService).GlobalController).IndexRegisters;
            var controller = ((IOpcClientServiceCF)OpcClientService).Controllers.Where(c => c.Name == e.Column.Caption).FirstOrDefault();
            var row = e;

            if (controller == null)
                return;

            var index = Convert.ToInt16(row.ListSourceRowIndex + 1);

            var indexRegister = indexRegisters.Where(indreg => indreg.IndexNumber == index && indreg.Controller == controller).FirstOrDefault();

            if (e.IsSetData)
            {
                var dataItemName = row.Value as string;

                if (string.IsNullOrEmpty(dataItemName))
                {
                    if (indexRegister != null)
                    {
                        ResetRegister(indexRegister);
                        indexRegisters.Remove(indexRegister);
                        return;
                    }
                }

                if (indexRegister == null)
                {
                    indexRegister = new IndexRegister() {ControllerName = controller.Name, IndexNumber = index};
                    indexRegisters.Add(indexRegister);
                }

                AssignRegister(indexRegister, dataItemName);
            }
            else
            {
                if (indexRegister == null)
                {
                    row.Value = string.Empty;
                }
                else
                {
                    row.Value = DataItemNameHelper.TrimControllerName(indexRegister.DataConnection);
                }
            }
        }

        private void AssignRegister(IIndexRegister register, string dataConnection)
        {
            if (string.IsNullOrEmpty(dataConnection))
                return;

            dataConnection = DataItemNameHelper.TrimControllerName(dataConnection);

            var dataItem = GlobalController.DataItemBases.Where(d => d.Name == dataConnection).FirstOrDefault() as IGlobalDataItem;
            if (dataItem == null)
            {
                throw new ArgumentException(string.Format(TextsIde.IsNotAValidAddress, dataConnection));
            }

            register.DataConnection = dataItem.FullName;
        }

        private void ResetRegister(IIndexRegister register)
        {
            register.DataConnection = string.Empty;
        }
        
        private void UpdateIsValid()
        {
            if (indexRegisterInfoBindingSource.DataSource != null)
            {
                return;
            }

            indexRegisterInfoBindingSource.DataSource = TagsControl.IndexRegisterInfos;

        }

        /// <summary>
        /// Handles a controllers rename event and updates the indexRegisterInfoBindingSource.
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        protected override void OnControllerRenamed(IDataSourceContainer controller, string oldName, string newName)
        {
            base.OnControllerRenamed(controller, oldName, newName);

            RefreshColumns();
        }

        /// <summary>
        /// Handles a DataSourceType change for a DataSource related to this control.  Updates if necessary,
        /// </summary>
        /// <param name="controller">the controller</param>
        /// <param name="propertyDescriptor">the property descriptor representing the changed property</param>
        protected override void OnControllerPropertyChanged(IDataSourceContainer controller, PropertyDescriptor propertyDescriptor)
        {
            base.OnControllerPropertyChanged(controller, propertyDescriptor);

            if (propertyDescriptor.Name == "DataSourceType")
            {
                if (controller.DataSourceType == DataSourceType.DataSourceOpcClassicInprocess)
                {
                    AddControllerColumn(controller);
                }
                else
                {
                    DeleteControllerColumn(controller.Name);
                }
            }
        }

        /// <summary>
        /// Ensures that External DataSources are not displayed in the Register list.  Call this for each <see cref="IDataSourceContainer "/>
        /// in the solution.
        /// </summary>
        /// <param name="controller">the controller const to be added</param>
        protected override void AddControllerColumn(IDataSourceContainer controller)
        {
            if (controller.DataSourceType != DataSourceType.DataSourceOpcClassicInprocess)
            {
                return;
            }
            
            base.AddControllerColumn(controller);
        }

        protected override void AddedControllerColumn(GridColumn column)
        {
            column.ColumnEdit = this.dataConnectionGridComboBox;
            column.UnboundType = DevExpress.Data.UnboundColumnType.Object;
        }

        private void RefreshColumns()
        {
            indexRegisterInfoBindingSource.ResetBindings(true);
        }

        #endregion Events

        #endregion Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IndexRegistersControl));
            this.dataConnectionGridComboBox = new DataConnectionGridCombobox();
            this.dataSourcesObserver = new GloballyAvailableDataSourcesObserver();
            this.gridControl = new PeldevioGridControl(this.components);
            this.indexRegisterInfoBindingSource = new BindingSource(this.components);
            this.gridView = new PeldevioGridCellSelectionView();
            this.indexColumn = new PeldevioGridColumn();
            ((ISupportInitialize)(this.gridControl)).BeginInit();
            ((ISupportInitialize)(this.indexRegisterInfoBindingSource)).BeginInit();
            ((ISupportInitialize)(this.gridView)).BeginInit();
            ((ISupportInitialize)(this.dataConnectionGridComboBox)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControl
            // 
            this.gridControl.AllowAddNewRow = true;
            this.gridControl.AllowDeleteRow = true;
            this.gridControl.AllowEditRow = true;
            this.gridControl.AutoCommitAllRows = false;
            this.gridControl.DataSource = this.indexRegisterInfoBindingSource;
            this.gridControl.DesignerLoaderHost = null;
            this.gridControl.Dock = DockStyle.Fill;
            this.gridControl.EmbeddedNavigator.Name = "";
            this.gridControl.Location = new Point(0, 0);
            this.gridControl.MainView = this.gridView;
            this.gridControl.Name = "gridControl";
            this.gridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.dataConnectionGridComboBox});
            this.gridControl.Size = new Size(600, 400);
            this.gridControl.TabIndex = 3;
            this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            // 
            // gridView
            // 
            this.gridView.Appearance.EvenRow.BackColor = Color.FromArgb(60, 240, 240, 240);
            this.gridView.Appearance.EvenRow.BackColor2 = Color.GhostWhite;
            this.gridView.Appearance.EvenRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            this.gridView.Appearance.EvenRow.Options.UseBackColor = true;
            this.gridView.Appearance.FocusedCell.BackColor = Color.FromArgb(204, 232, 250);
            this.gridView.Appearance.FocusedCell.ForeColor = Color.FromArgb(32, 31, 53);
            this.gridView.Appearance.FocusedCell.Options.UseBackColor = true;
            this.gridView.Appearance.FocusedCell.Options.UseForeColor = true;
            this.gridView.Appearance.FocusedRow.BackColor = Color.FromArgb(204, 228, 246);
            this.gridView.Appearance.FocusedRow.ForeColor = Color.FromArgb(32, 31, 53);
            this.gridView.Appearance.FocusedRow.Options.UseBackColor = true;
            this.gridView.Appearance.FocusedRow.Options.UseForeColor = true;
            this.gridView.Appearance.SelectedRow.BackColor = Color.FromArgb(204, 228, 246);
            this.gridView.Appearance.SelectedRow.ForeColor = Color.FromArgb(32, 31, 53);
            this.gridView.Appearance.SelectedRow.Options.UseBackColor = true;
            this.gridView.Appearance.SelectedRow.Options.UseForeColor = true;
            this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] {
            this.indexColumn});
            this.gridView.FireSelectionDoneOnDoubleClick = false;
            this.gridView.GridControl = this.gridControl;
            this.gridView.HorzScrollStep = 10;
            this.gridView.Name = "gridView";
            // 
            // dataConnectionGridComboBox
            // 
            resources.ApplyResources(this.dataConnectionGridComboBox, "dataConnectionGridComboBox");
            this.dataConnectionGridComboBox.AutoHeight = false;
            this.dataConnectionGridComboBox.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this.dataConnectionGridComboBox.CloseOnLostFocus = false;
            this.dataConnectionGridComboBox.CloseOnOuterMouseClick = false;
            this.dataConnectionGridComboBox.IsAddSupported = true;
            this.dataConnectionGridComboBox.Name = "dataConnectionGridComboBox";
            this.dataConnectionGridComboBox.TextEditStyle = TextEditStyles.Standard;
            this.dataConnectionGridComboBox.DataSourcesObserver = this.dataSourcesObserver;
            // 
            // indexColumn
            // 
            this.indexColumn.Caption = "Index";
            this.indexColumn.CustomDataType = null;
            this.indexColumn.FieldName = "Index";
            this.indexColumn.Name = "indexColumn";
            this.indexColumn.OptionsColumn.AllowEdit = false;
            this.indexColumn.Visible = true;
            // 
            // IndexRegistersControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.gridControl);
            this.Name = "IndexRegistersControl";
            this.Size = new Size(600, 400);
            ((ISupportInitialize)(this.gridControl)).EndInit();
            ((ISupportInitialize)(this.indexRegisterInfoBindingSource)).EndInit();
            ((ISupportInitialize)(this.gridView)).EndInit();
            ((ISupportInitialize)(this.dataConnectionGridComboBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
