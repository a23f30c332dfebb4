namespace Peldevio.ApplicationFramework.Tools.MessageLibrary
{
    using Peldevio.ApplicationFramework.Controls.Designer;
    using Peldevio.ApplicationFramework.Controls.Grid;
    
    
    public partial class MessageLibraryDesignerView
    {
        
        private System.ComponentModel.IContainer components;
        
        private DesignerViewControl designerViewControl;
        
        private PeldevioGridControl gridControl;
        
        private PeldevioGridCellSelectionView masterView;
        
        private PeldevioGridCellSelectionView detailView;
        
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand;
        
        private PeldevioGridColumn identifierColumn;
        
        private PeldevioGridColumn creatorIdColumn;
        
        private PeldevioGridColumn nameColumn;
        
        private Peldevio.ApplicationFramework.Controls.TextIdBrowser.TextIdBrowserContainerEdit textIdBrowserContainerEdit;
        
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageLibraryDesignerView));
            DevExpress.XtraGrid.GridLevelNode gridLevelNode1 = new DevExpress.XtraGrid.GridLevelNode();
            this.detailView = new PeldevioGridCellSelectionView();
            this.gridBand = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.identifierColumn = new PeldevioGridColumn();
            this.creatorIdColumn = new PeldevioGridColumn();
            this.nameColumn = new PeldevioGridColumn();
            this.gridControl = new PeldevioGridControl(this.components);
            this.masterView = new PeldevioGridCellSelectionView();
            this.designerViewControl = new DesignerViewControl();
            this.textIdBrowserContainerEdit = new Peldevio.ApplicationFramework.Controls.TextIdBrowser.TextIdBrowserContainerEdit();
            ((System.ComponentModel.ISupportInitialize)(this.detailView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.masterView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textIdBrowserContainerEdit)).BeginInit();
            this.SuspendLayout();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScaleDimensions = this.CurrentAutoScaleDimensions;
            // 
            // detailView
            // 
            this.detailView.Appearance.EvenRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.detailView.Appearance.EvenRow.BackColor2 = System.Drawing.Color.GhostWhite;
            this.detailView.Appearance.EvenRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            this.detailView.Appearance.EvenRow.Options.UseBackColor = true;
            this.detailView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(150)))), ((int)(((byte)(200)))));
            this.detailView.Appearance.FocusedCell.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.detailView.Appearance.FocusedCell.Options.UseBackColor = true;
            this.detailView.Appearance.FocusedCell.Options.UseForeColor = true;
            this.detailView.Appearance.FocusedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.detailView.Appearance.FocusedRow.Options.UseBackColor = true;
            this.detailView.Appearance.FocusedRow.Options.UseForeColor = true;
            this.detailView.Appearance.SelectedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(230)))), ((int)(((byte)(240)))));
            this.detailView.Appearance.SelectedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.detailView.Appearance.SelectedRow.Options.UseBackColor = true;
            this.detailView.Appearance.SelectedRow.Options.UseForeColor = true;
            this.detailView.AutoCommitAllRows = false;
            this.detailView.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] {
            this.identifierColumn,
            this.creatorIdColumn,
            this.nameColumn});
            this.detailView.DefaultRelationIndex = 1;
            this.detailView.FireSelectionDoneOnDoubleClick = false;
            this.detailView.GridControl = this.gridControl;
            this.detailView.HorzScrollStep = 100;
            this.detailView.Name = "lxs";
            this.detailView.OptionsCustomization.AllowSort = false;
            this.detailView.OptionsView.ShowDetailButtons = false;
            // 
            // gridBand
            // 
            resources.ApplyResources(this.gridBand, "lyk");
            // 
            // identifierColumn
            // 
            this.identifierColumn.Name = "lyl";
            resources.ApplyResources(this.identifierColumn, "lyl");
            this.identifierColumn.CustomDataType = null;
            this.identifierColumn.FieldName = "Identifier";
            // 
            // creatorIdColumn
            // 
            resources.ApplyResources(this.creatorIdColumn, "lym");
            this.creatorIdColumn.CustomDataType = null;
            this.creatorIdColumn.FieldName = "CreatorId";
            this.creatorIdColumn.Name = "lym";
            // 
            // nameColumn
            // 
            resources.ApplyResources(this.nameColumn, "lyn");
            this.nameColumn.CustomDataType = null;
            this.nameColumn.FieldName = "Name";
            this.nameColumn.Name = "lyn";
            // 
            // gridControl
            // 
            this.gridControl.Name = "lxt";
            this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.masterView,
            this.detailView});
            this.gridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.textIdBrowserContainerEdit});
            this.gridControl.Load += new System.EventHandler(this.OnGridControlLoad);
            this.gridControl.AllowAddNewRow = true;
            this.gridControl.AllowDeleteRow = true;
            this.gridControl.AllowEditRow = true;
            this.gridControl.AutoCommitAllRows = false;
            this.gridControl.DesignerLoaderHost = null;
            resources.ApplyResources(this.gridControl, "lxt");
            this.gridControl.EmbeddedNavigator.Name = "";
            gridLevelNode1.LevelTemplate = this.detailView;
            gridLevelNode1.RelationName = "MessageGroups";
            this.gridControl.LevelTree.Nodes.AddRange(new DevExpress.XtraGrid.GridLevelNode[] {
            gridLevelNode1});
            this.gridControl.MainView = this.masterView;
            // 
            // masterView
            // 
            this.masterView.Appearance.EvenRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.masterView.Appearance.EvenRow.BackColor2 = System.Drawing.Color.GhostWhite;
            this.masterView.Appearance.EvenRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            this.masterView.Appearance.EvenRow.Options.UseBackColor = true;
            this.masterView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(150)))), ((int)(((byte)(200)))));
            this.masterView.Appearance.FocusedCell.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.masterView.Appearance.FocusedCell.Options.UseBackColor = true;
            this.masterView.Appearance.FocusedCell.Options.UseForeColor = true;
            this.masterView.Appearance.FocusedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.masterView.Appearance.FocusedRow.Options.UseBackColor = true;
            this.masterView.Appearance.FocusedRow.Options.UseForeColor = true;
            this.masterView.Appearance.SelectedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(230)))), ((int)(((byte)(240)))));
            this.masterView.Appearance.SelectedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.masterView.Appearance.SelectedRow.Options.UseBackColor = true;
            this.masterView.Appearance.SelectedRow.Options.UseForeColor = true;
            this.masterView.Bands.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.GridBand[] {
            this.gridBand});
            this.masterView.FireSelectionDoneOnDoubleClick = false;
            this.masterView.GridControl = this.gridControl;
            this.masterView.HorzScrollStep = 100;
            this.masterView.Name = "lxr";
            // 
            // designerViewControl
            // 
            this.designerViewControl.ShowExtraButton = false;
            this.designerViewControl.ShowImportExportButtons = false;
            this.designerViewControl.ShowSettingsButton = false;
            resources.ApplyResources(this.designerViewControl, "lxv");
            this.designerViewControl.DesignerBase = null;
            this.designerViewControl.DesignerViewSerializationManager = null;
            this.designerViewControl.GridControl = this.gridControl;
            this.designerViewControl.Name = "lxv";
            // 
            // textIdBrowserContainerEdit
            // 
            this.textIdBrowserContainerEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Plus)});
            this.textIdBrowserContainerEdit.Name = "lyo";
            // 
            // MessageLibraryDesignerView
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.gridControl);
            this.Controls.Add(this.designerViewControl);
            this.Name = "Text";
            this.Controls.SetChildIndex(this.designerViewControl, 0);
            this.Controls.SetChildIndex(this.gridControl, 0);
            resources.ApplyResources(this.textIdBrowserContainerEdit, "lyo");
            ((System.ComponentModel.ISupportInitialize)(this.detailView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.masterView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textIdBrowserContainerEdit)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
