using System.ComponentModel;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
	public partial class RecipeView
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecipeView));
			this.m_BindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.m_SplitContainer = new System.Windows.Forms.SplitContainer();
			this.m_DataGridView = new System.Windows.Forms.DataGridView();
			this.m_ColImportSourceName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_ColExportSourceName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_ColTagName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_ColEditValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_ColUnitName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.m_BindingSource)).BeginInit();
			this.m_SplitContainer.Panel2.SuspendLayout();
			this.m_SplitContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_DataGridView)).BeginInit();
			this.SuspendLayout();
			// 
			// m_BindingSource
			// 
			this.m_BindingSource.DataSource = typeof(Peldevio.ApplicationFramework.Tools.Recipe.RecipeItem);
			// 
			// m_SplitContainer
			// 
			resources.ApplyResources(this.m_SplitContainer, "m_SplitContainer");
			this.m_SplitContainer.Name = "m_SplitContainer";
			// 
			// m_SplitContainer.Panel2
			// 
			this.m_SplitContainer.Panel2.Controls.Add(this.m_DataGridView);
			// 
			// m_DataGridView
			// 
			this.m_DataGridView.AutoGenerateColumns = false;
			this.m_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.m_DataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_ColImportSourceName,
            this.m_ColExportSourceName,
            this.m_ColTagName,
            this.m_ColEditValue,
            this.m_ColUnitName,
            this.Column1,
            this.Column2});
			this.m_DataGridView.DataSource = this.m_BindingSource;
			resources.ApplyResources(this.m_DataGridView, "m_DataGridView");
			this.m_DataGridView.Name = "m_DataGridView";
			// 
			// m_ColImportSourceName
			// 
			this.m_ColImportSourceName.DataPropertyName = "Name";
			resources.ApplyResources(this.m_ColImportSourceName, "m_ColImportSourceName");
			this.m_ColImportSourceName.Name = "m_ColImportSourceName";
			// 
			// m_ColExportSourceName
			// 
			this.m_ColExportSourceName.DataPropertyName = "DataConnection";
			resources.ApplyResources(this.m_ColExportSourceName, "m_ColExportSourceName");
			this.m_ColExportSourceName.Name = "m_ColExportSourceName";
			// 
			// m_ColTagName
			// 
			this.m_ColTagName.DataPropertyName = "DataType";
			resources.ApplyResources(this.m_ColTagName, "m_ColTagName");
			this.m_ColTagName.Name = "m_ColTagName";
			// 
			// m_ColEditValue
			// 
			this.m_ColEditValue.DataPropertyName = "NumberOfCharacters";
			resources.ApplyResources(this.m_ColEditValue, "m_ColEditValue");
			this.m_ColEditValue.Name = "m_ColEditValue";
			// 
			// m_ColUnitName
			// 
			this.m_ColUnitName.DataPropertyName = "UnitName";
			resources.ApplyResources(this.m_ColUnitName, "m_ColUnitName");
			this.m_ColUnitName.Name = "m_ColUnitName";
			// 
			// Column1
			// 
			this.Column1.DataPropertyName = "MinValue";
			resources.ApplyResources(this.Column1, "Column1");
			this.Column1.Name = "Column1";
			// 
			// Column2
			// 
			this.Column2.DataPropertyName = "MaxValue";
			resources.ApplyResources(this.Column2, "Column2");
			this.Column2.Name = "Column2";
			// 
			// RecipeView
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.m_SplitContainer);
			this.Name = "RecipeView";
			((System.ComponentModel.ISupportInitialize)(this.m_BindingSource)).EndInit();
			this.m_SplitContainer.Panel2.ResumeLayout(false);
			this.m_SplitContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_DataGridView)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private BindingSource m_BindingSource;
		private SplitContainer m_SplitContainer;
		private DataGridView m_DataGridView;
		private DataGridViewTextBoxColumn m_ColImportSourceName;
		private DataGridViewTextBoxColumn m_ColExportSourceName;
		private DataGridViewTextBoxColumn m_ColTagName;
		private DataGridViewTextBoxColumn m_ColEditValue;
		private DataGridViewTextBoxColumn m_ColUnitName;
		private DataGridViewTextBoxColumn Column1;
		private DataGridViewTextBoxColumn Column2;

	}
}
