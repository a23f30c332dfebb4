namespace Peldevio.ApplicationFramework.Tools.ReferenceSample.Designer
{
    partial class ReferenceSampleManagerDesignerView
    {
        /// <summary>
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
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

        #region 구성 요소 디자이너에서 생성한 코드

        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다. 
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마세요.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.designerViewControl = new Peldevio.ApplicationFramework.Controls.Designer.DesignerViewControl();
            this.designerGrid = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridControl(this.components);
            this.bandedGridView = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridRowSelectionView();
            this.gridBand = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.bandedGridColumnId = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.bandedGridColumnDesc = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.bandedGridColumnTagId = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.gridColumnTagName = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.gridColumnChangeTime = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.bandedGridColumnTime = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.bandedGridColumn1 = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.designerGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bandedGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // designerViewControl
            // 
            this.designerViewControl.AutoSize = true;
            this.designerViewControl.DesignerBase = null;
            this.designerViewControl.DesignerViewSerializationManager = null;
            this.designerViewControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.designerViewControl.GridControl = this.designerGrid;
            this.designerViewControl.Location = new System.Drawing.Point(0, 0);
            this.designerViewControl.Name = "designerViewControl";
            this.designerViewControl.ShowExtraButton = false;
            this.designerViewControl.ShowImportExportButtons = false;
            this.designerViewControl.ShowSettingsButton = false;
            this.designerViewControl.Size = new System.Drawing.Size(806, 105);
            this.designerViewControl.TabIndex = 105;
            // 
            // designerGrid
            // 
            this.designerGrid.AllowAddNewRow = true;
            this.designerGrid.AllowDeleteRow = true;
            this.designerGrid.AllowEditRow = true;
            this.designerGrid.AutoCommitAllRows = false;
            this.designerGrid.DesignerLoaderHost = null;
            this.designerGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.designerGrid.EmbeddedNavigator.Name = "";
            this.designerGrid.Location = new System.Drawing.Point(0, 105);
            this.designerGrid.LookAndFeel.SkinName = "Office 2010 Silver";
            this.designerGrid.LookAndFeel.UseDefaultLookAndFeel = false;
            this.designerGrid.MainView = this.bandedGridView;
            this.designerGrid.Name = "";
            this.designerGrid.Size = new System.Drawing.Size(806, 110);
            this.designerGrid.TabIndex = 106;
            this.designerGrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.bandedGridView});
            // 
            // bandedGridView
            // 
            this.bandedGridView.Appearance.EvenRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.bandedGridView.Appearance.EvenRow.BackColor2 = System.Drawing.Color.GhostWhite;
            this.bandedGridView.Appearance.EvenRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            this.bandedGridView.Appearance.EvenRow.Options.UseBackColor = true;
            this.bandedGridView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(227)))), ((int)(((byte)(255)))));
            this.bandedGridView.Appearance.FocusedCell.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.bandedGridView.Appearance.FocusedCell.Options.UseBackColor = true;
            this.bandedGridView.Appearance.FocusedCell.Options.UseForeColor = true;
            this.bandedGridView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(227)))), ((int)(((byte)(255)))));
            this.bandedGridView.Appearance.FocusedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.bandedGridView.Appearance.FocusedRow.Options.UseBackColor = true;
            this.bandedGridView.Appearance.FocusedRow.Options.UseForeColor = true;
            this.bandedGridView.Appearance.SelectedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(227)))), ((int)(((byte)(255)))));
            this.bandedGridView.Appearance.SelectedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.bandedGridView.Appearance.SelectedRow.Options.UseBackColor = true;
            this.bandedGridView.Appearance.SelectedRow.Options.UseForeColor = true;
            this.bandedGridView.Bands.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.GridBand[] {
            this.gridBand});
            this.bandedGridView.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] {
            this.bandedGridColumnId,
            this.bandedGridColumnDesc,
            this.bandedGridColumnTagId,
            this.gridColumnTagName,
            this.gridColumnChangeTime,
            this.bandedGridColumnTime,
            this.bandedGridColumn1});
            this.bandedGridView.GridControl = this.designerGrid;
            this.bandedGridView.HorzScrollStep = 3;
            this.bandedGridView.Name = "bandedGridView";
            // 
            // gridBand
            // 
            this.gridBand.Caption = "gridBand1";
            this.gridBand.Columns.Add(this.bandedGridColumnId);
            this.gridBand.Columns.Add(this.bandedGridColumnDesc);
            this.gridBand.Columns.Add(this.bandedGridColumnTagId);
            this.gridBand.Columns.Add(this.gridColumnTagName);
            this.gridBand.Columns.Add(this.gridColumnChangeTime);
            this.gridBand.Columns.Add(this.bandedGridColumnTime);
            this.gridBand.Columns.Add(this.bandedGridColumn1);
            this.gridBand.Name = "gridBand";
            this.gridBand.Width = 181;
            // 
            // bandedGridColumnId
            // 
            this.bandedGridColumnId.Caption = "Id";
            this.bandedGridColumnId.CustomDataType = null;
            this.bandedGridColumnId.FieldName = "Id";
            this.bandedGridColumnId.Name = "bandedGridColumnId";
            this.bandedGridColumnId.Visible = true;
            // 
            // bandedGridColumnDesc
            // 
            this.bandedGridColumnDesc.Caption = "Desc";
            this.bandedGridColumnDesc.CustomDataType = null;
            this.bandedGridColumnDesc.FieldName = "Desc";
            this.bandedGridColumnDesc.Name = "bandedGridColumnDesc";
            this.bandedGridColumnDesc.Visible = true;
            // 
            // bandedGridColumnTagId
            // 
            this.bandedGridColumnTagId.Caption = "TagId";
            this.bandedGridColumnTagId.CustomDataType = null;
            this.bandedGridColumnTagId.FieldName = "TagId";
            this.bandedGridColumnTagId.Name = "bandedGridColumnTagId";
            this.bandedGridColumnTagId.Visible = true;
            // 
            // gridColumnTagName
            // 
            this.gridColumnTagName.Caption = "TagName";
            this.gridColumnTagName.CustomDataType = null;
            this.gridColumnTagName.FieldName = "TagName";
            this.gridColumnTagName.Name = "gridColumnTagName";
            this.gridColumnTagName.OptionsColumn.ReadOnly = true;
            this.gridColumnTagName.Visible = true;
            // 
            // gridColumnChangeTime
            // 
            this.gridColumnChangeTime.Caption = "ChangeTime";
            this.gridColumnChangeTime.CustomDataType = null;
            this.gridColumnChangeTime.FieldName = "ChangeTime";
            this.gridColumnChangeTime.Name = "gridColumnChangeTime";
            this.gridColumnChangeTime.Visible = true;
            // 
            // bandedGridColumnTime
            // 
            this.bandedGridColumnTime.Caption = "Time";
            this.bandedGridColumnTime.CustomDataType = null;
            this.bandedGridColumnTime.FieldName = "Time";
            this.bandedGridColumnTime.Name = "bandedGridColumnTime";
            this.bandedGridColumnTime.Visible = true;
            // 
            // bandedGridColumn1
            // 
            this.bandedGridColumn1.Caption = "Source";
            this.bandedGridColumn1.CustomDataType = null;
            this.bandedGridColumn1.FieldName = "Source";
            this.bandedGridColumn1.Name = "bandedGridColumn1";
            this.bandedGridColumn1.Visible = true;
            // 
            // ReferenceSampleManagerDesignerView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.Controls.Add(this.designerGrid);
            this.Controls.Add(this.designerViewControl);
            this.Name = "ReferenceSampleManagerDesignerView";
            this.Size = new System.Drawing.Size(806, 215);
            this.Controls.SetChildIndex(this.designerViewControl, 0);
            this.Controls.SetChildIndex(this.designerGrid, 0);
            ((System.ComponentModel.ISupportInitialize)(this.designerGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bandedGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private Peldevio.ApplicationFramework.Controls.Designer.DesignerViewControl designerViewControl;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridControl designerGrid;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridRowSelectionView bandedGridView;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn bandedGridColumnId;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn bandedGridColumnDesc;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn bandedGridColumnTagId;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnTagName;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnChangeTime;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn bandedGridColumnTime;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn bandedGridColumn1;




    }
}
