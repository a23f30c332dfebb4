namespace Peldevio.ApplicationFramework.Tools.AddressBook
{
	partial class AddressBookDesignerView
	{
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddressBookDesignerView));
			this.peldevioGlobalObserver1 = new Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DataSourcesObservers.GloballyAvailableDataSourcesObserver();
			this.dataConnectionGridCombobox1 = new Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DevExpress.DataConnectionGridCombobox();
			this.peldevioDesignerViewControl1 = new Peldevio.ApplicationFramework.Controls.Designer.DesignerViewControl();
			this.peldevioGridControl1 = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridControl(this.components);
			this.peldevioGridCellSelectionView1 = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridCellSelectionView();
			this.peldevioGridColumn1 = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
			this.LastName = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
			this.FirstName = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
			this.EmailAddress = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
			this.Phone = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
			this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
			this.EmailAddressEditor = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
			this.PhoneEditor = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
			((System.ComponentModel.ISupportInitialize)(this.dataConnectionGridCombobox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.peldevioGridControl1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.peldevioGridCellSelectionView1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.EmailAddressEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.PhoneEditor)).BeginInit();
			this.SuspendLayout();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScaleDimensions = this.CurrentAutoScaleDimensions;
			// 
			// dataConnectionGridCombobox1
			// 
			resources.ApplyResources(this.dataConnectionGridCombobox1, "dataConnectionGridCombobox1");
			this.dataConnectionGridCombobox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.dataConnectionGridCombobox1.CloseOnLostFocus = false;
			this.dataConnectionGridCombobox1.CloseOnOuterMouseClick = false;
			this.dataConnectionGridCombobox1.Name = "dataConnectionGridCombobox1";
			this.dataConnectionGridCombobox1.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
			this.dataConnectionGridCombobox1.DataSourcesObserver = this.peldevioGlobalObserver1;
			// 
			// peldevioDesignerViewControl1
			// 
			resources.ApplyResources(this.peldevioDesignerViewControl1, "peldevioDesignerViewControl1");
			this.peldevioDesignerViewControl1.DesignerBase = null;
			this.peldevioDesignerViewControl1.ShowExtraButton = false;
			this.peldevioDesignerViewControl1.ShowImportExportButtons = true;
			this.peldevioDesignerViewControl1.DesignerViewSerializationManager = null;
			this.peldevioDesignerViewControl1.GridControl = this.peldevioGridControl1;
			this.peldevioDesignerViewControl1.Name = "peldevioDesignerViewControl1";
			this.peldevioDesignerViewControl1.ImportButton.Enabled = true;
			this.peldevioDesignerViewControl1.ExportButton.Enabled = true;
			this.peldevioDesignerViewControl1.ImportButtonClick += new System.EventHandler(this.peldevioDesignerViewControl1_ImportButtonClick);
			this.peldevioDesignerViewControl1.ExportButtonClick += new System.EventHandler(this.peldevioDesignerViewControl1_ExportButtonClick);
			// 
			// peldevioGridControl1
			// 
			this.peldevioGridControl1.AutoCommitAllRows = false;
			resources.ApplyResources(this.peldevioGridControl1, "peldevioGridControl1");
			this.peldevioGridControl1.Name = "peldevioGridControl1";
			this.peldevioGridControl1.MainView = this.peldevioGridCellSelectionView1;
			this.peldevioGridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.peldevioGridCellSelectionView1});
			this.peldevioGridControl1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemTextEdit1,
            this.dataConnectionGridCombobox1,
            this.EmailAddressEditor,
            this.PhoneEditor});
			this.peldevioGridControl1.LookAndFeel.SkinName = "Office 2010 Blue";
			this.peldevioGridControl1.LookAndFeel.UseDefaultLookAndFeel = false;
			this.peldevioGridControl1.EmbeddedNavigator.Name = "";
			// 
			// peldevioGridCellSelectionView1
			// 
			this.peldevioGridCellSelectionView1.AutoCommitAllRows = false;
			this.peldevioGridCellSelectionView1.FireSelectionDoneOnDoubleClick = false;
			this.peldevioGridCellSelectionView1.GridControl = this.peldevioGridControl1;
			this.peldevioGridCellSelectionView1.Appearance.EvenRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(58)))), ((int)(((byte)(58)))), ((int)(((byte)(58))))); 
			this.peldevioGridCellSelectionView1.Appearance.EvenRow.BackColor2 = System.Drawing.Color.GhostWhite;
			this.peldevioGridCellSelectionView1.Appearance.EvenRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
			this.peldevioGridCellSelectionView1.Appearance.EvenRow.Options.UseBackColor = true;
			this.peldevioGridCellSelectionView1.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(100)))), ((int)(((byte)(177)))));
			this.peldevioGridCellSelectionView1.Appearance.FocusedCell.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))),  ((int)(((byte)(255)))));
			this.peldevioGridCellSelectionView1.Appearance.FocusedCell.Options.UseBackColor = true;
			this.peldevioGridCellSelectionView1.Appearance.FocusedCell.Options.UseForeColor = true;
			this.peldevioGridCellSelectionView1.Appearance.FocusedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.peldevioGridCellSelectionView1.Appearance.FocusedRow.Options.UseBackColor = true;
			this.peldevioGridCellSelectionView1.Appearance.FocusedRow.Options.UseForeColor = true;
			this.peldevioGridCellSelectionView1.Appearance.SelectedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(115)))), ((int)(((byte)(157)))));
			this.peldevioGridCellSelectionView1.Appearance.SelectedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.peldevioGridCellSelectionView1.Appearance.SelectedRow.Options.UseBackColor = true;
			this.peldevioGridCellSelectionView1.Appearance.SelectedRow.Options.UseForeColor = true;
			this.peldevioGridCellSelectionView1.Name = "peldevioGridCellSelectionView1";
			this.peldevioGridCellSelectionView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.peldevioGridColumn1,
            this.LastName,
            this.FirstName,
            this.EmailAddress,
            this.Phone});
			// 
			// peldevioGridColumn1
			// 
			resources.ApplyResources(this.peldevioGridColumn1, "peldevioGridColumn1");
			this.peldevioGridColumn1.ColumnEdit = this.repositoryItemTextEdit1;
			this.peldevioGridColumn1.CustomDataType = null;
			this.peldevioGridColumn1.FieldName = "Name";
			this.peldevioGridColumn1.Name = "peldevioGridColumn1";
			this.peldevioGridColumn1.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
			// 
			// LastName
			// 
			resources.ApplyResources(this.LastName, "LastName");
			this.LastName.ColumnEdit = this.repositoryItemTextEdit1;
			this.LastName.CustomDataType = null;
			this.LastName.FieldName = "LastName";
			this.LastName.Name = "LastName";
			this.LastName.OptionsColumn.AllowMove = false;
			// 
			// FirstName
			// 
			resources.ApplyResources(this.FirstName, "FirstName");
			this.FirstName.ColumnEdit = this.repositoryItemTextEdit1;
			this.FirstName.CustomDataType = null;
			this.FirstName.FieldName = "FirstName";
			this.FirstName.Name = "FirstName";
			this.FirstName.OptionsColumn.AllowMove = false;
			// 
			// EmailAddress
			// 
			resources.ApplyResources(this.EmailAddress, "EmailAddress");
			this.EmailAddress.ColumnEdit = this.repositoryItemTextEdit1;
			this.EmailAddress.CustomDataType = null;
			this.EmailAddress.FieldName = "EmailAddress";
			this.EmailAddress.Name = "EmailAddress";
			this.EmailAddress.OptionsColumn.AllowMove = false;
			// 
			// Phone
			// 
			resources.ApplyResources(this.Phone, "Phone");
			this.Phone.ColumnEdit = this.repositoryItemTextEdit1;
			this.Phone.CustomDataType = null;
			this.Phone.FieldName = "Phone";
			this.Phone.Name = "Phone";
			this.Phone.OptionsColumn.AllowMove = false;
			// 
			// repositoryItemTextEdit1
			// 
			resources.ApplyResources(this.repositoryItemTextEdit1, "repositoryItemTextEdit1");
			this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
			// 
			// EmailAddressEditor
			// 
			resources.ApplyResources(this.EmailAddressEditor, "EmailAddressEditor");
			this.EmailAddressEditor.Name = "EmailAddressEditor";
			// 
			// PhoneEditor
			// 
			resources.ApplyResources(this.PhoneEditor, "PhoneEditor");
			this.PhoneEditor.Name = "PhoneEditor";
			// 
			// AddressBookDesignerView
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.peldevioGridControl1);
			this.Controls.Add(this.peldevioDesignerViewControl1);
			this.Name = "AddressBookDesignerView";
			this.Controls.SetChildIndex(this.peldevioDesignerViewControl1, 0);
			this.Controls.SetChildIndex(this.peldevioGridControl1, 0);
			((System.ComponentModel.ISupportInitialize)(this.dataConnectionGridCombobox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.peldevioGridControl1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.peldevioGridCellSelectionView1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.EmailAddressEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.PhoneEditor)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion Component Designer generated code

		private System.ComponentModel.IContainer components;
		private Peldevio.ApplicationFramework.Controls.Designer.DesignerViewControl peldevioDesignerViewControl1;
		private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridControl peldevioGridControl1;
		private Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DataSourcesObservers.GloballyAvailableDataSourcesObserver peldevioGlobalObserver1;
		private Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DevExpress.DataConnectionGridCombobox dataConnectionGridCombobox1;
		private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
		private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridCellSelectionView peldevioGridCellSelectionView1;
		private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn peldevioGridColumn1;
		private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn LastName;
		private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit EmailAddressEditor;
		private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit PhoneEditor;
		private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn FirstName;
		private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn EmailAddress;
		private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn Phone;
	}
}
