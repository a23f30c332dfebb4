namespace Peldevio.ApplicationFramework.Tools.Leds
{
    partial class LedDesignerView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LedDesignerView));
            this.peldevioGridControl1 = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridControl(this.components);
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.globallyAvailableDataSourcesObserver1 = new Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DataSourcesObservers.GloballyAvailableDataSourcesObserver();
            this.dataConnectionGridCombobox1 = new Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DevExpress.DataConnectionGridCombobox();
            this.designerViewControl1 = new Peldevio.ApplicationFramework.Controls.Designer.DesignerViewControl();
            this.peldevioGridCellSelectionView1 = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridCellSelectionView();
            this.peldevioGridColumn1 = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.peldevioGridColumn2 = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.peldevioGridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataConnectionGridCombobox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.peldevioGridCellSelectionView1)).BeginInit();
            this.SuspendLayout();
            // 
            // peldevioGridControl1
            // 
            this.peldevioGridControl1.AllowDeleteRow = false;
            this.peldevioGridControl1.AutoCommitAllRows = false;
            resources.ApplyResources(this.peldevioGridControl1, "peldevioGridControl1");
            this.peldevioGridControl1.EmbeddedNavigator.Name = "";
            this.peldevioGridControl1.LookAndFeel.SkinName = "Office 2007 Blue";
            this.peldevioGridControl1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.peldevioGridControl1.MainView = this.peldevioGridCellSelectionView1;
            this.peldevioGridControl1.Name = "peldevioGridControl1";
            this.peldevioGridControl1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemTextEdit1,
            this.dataConnectionGridCombobox1});
            this.peldevioGridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.peldevioGridCellSelectionView1});
            // 
            // repositoryItemTextEdit1
            // 
            resources.ApplyResources(this.repositoryItemTextEdit1, "repositoryItemTextEdit1");
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            // 
            // dataConnectionGridCombobox1
            // 
            resources.ApplyResources(this.dataConnectionGridCombobox1, "dataConnectionGridCombobox1");
            this.dataConnectionGridCombobox1.CloseOnLostFocus = false;
            this.dataConnectionGridCombobox1.CloseOnOuterMouseClick = false;
            this.dataConnectionGridCombobox1.Name = "dataConnectionGridCombobox1";
            this.dataConnectionGridCombobox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dataConnectionGridCombobox1.DataSourcesObserver = this.globallyAvailableDataSourcesObserver1;
            this.dataConnectionGridCombobox1.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            // 
            // designerViewControl1
            // 
            this.designerViewControl1.DesignerBase = null;
            this.designerViewControl1.DesignerViewSerializationManager = null;
            resources.ApplyResources(this.designerViewControl1, "designerViewControl1");
            this.designerViewControl1.GridControl = this.peldevioGridControl1;
            this.designerViewControl1.Name = "designerViewControl1";
            this.designerViewControl1.ShowAddButton = false;
            this.designerViewControl1.ShowDeleteButton = false;
            this.designerViewControl1.ShowExtraButton = false;
            // 
            // peldevioGridCellSelectionView1
            // 
            this.peldevioGridCellSelectionView1.AutoCommitAllRows = false;
            this.peldevioGridCellSelectionView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.peldevioGridColumn1,
            this.peldevioGridColumn2});
            this.peldevioGridCellSelectionView1.FireSelectionDoneOnDoubleClick = false;
            this.peldevioGridCellSelectionView1.GridControl = this.peldevioGridControl1;
            this.peldevioGridCellSelectionView1.Name = "peldevioGridCellSelectionView1";
            this.peldevioGridCellSelectionView1.NewRowOnMoveNextLastRow = false;
            // 
            // peldevioGridColumn1
            // 
            resources.ApplyResources(this.peldevioGridColumn1, "peldevioGridColumn1");
            this.peldevioGridColumn1.ColumnEdit = this.repositoryItemTextEdit1;
            this.peldevioGridColumn1.CustomDataType = null;
            this.peldevioGridColumn1.FieldName = "Name";
            this.peldevioGridColumn1.Name = "peldevioGridColumn1";
            this.peldevioGridColumn1.OptionsColumn.AllowEdit = false;
            this.peldevioGridColumn1.SortMode = DevExpress.XtraGrid.ColumnSortMode.DisplayText;
            // 
            // peldevioGridColumn2
            // 
            resources.ApplyResources(this.peldevioGridColumn2, "peldevioGridColumn2");
            this.peldevioGridColumn2.ColumnEdit = this.dataConnectionGridCombobox1;
            this.peldevioGridColumn2.CustomDataType = null;
            this.peldevioGridColumn2.FieldName = "Data Connection";
            this.peldevioGridColumn2.Name = "peldevioGridColumn2";
            // 
            // LedDesignerView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.peldevioGridControl1);
            this.Controls.Add(this.designerViewControl1);
            this.Name = "LedDesignerView";
            this.Controls.SetChildIndex(this.designerViewControl1, 0);
            this.Controls.SetChildIndex(this.peldevioGridControl1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.peldevioGridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataConnectionGridCombobox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.peldevioGridCellSelectionView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridControl peldevioGridControl1;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
        private Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DataSourcesObservers.GloballyAvailableDataSourcesObserver globallyAvailableDataSourcesObserver1;
        private Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DevExpress.DataConnectionGridCombobox dataConnectionGridCombobox1;
        private Peldevio.ApplicationFramework.Controls.Designer.DesignerViewControl designerViewControl1;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridCellSelectionView peldevioGridCellSelectionView1;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn peldevioGridColumn1;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn peldevioGridColumn2;
    }
}
