namespace Peldevio.ApplicationFramework.Controls.DatabaseViewer
{
    using Peldevio.ApplicationFramework.Common.Graphics.Logic;
    using Peldevio.ApplicationFramework.Controls.DataGrids;
    using Peldevio.ApplicationFramework.Controls.TouchComboBox;

    /// <summary>
    /// Interaction logic for DatabaseViewerCF.
    /// </summary>
    public partial class DatabaseViewerCF
    {
        /// <summary>Sets and Gets AutoPanel. </summary>
        private System.Windows.Forms.Panel AutoPanel;
        /// <summary>Sets and Gets mainGrid. </summary>
        private CustomDataGrid mainGrid;
        /// <summary>Sets and Gets selectTable. </summary>
        private Peldevio.ApplicationFramework.Controls.TouchComboBox.TouchComboBoxHostCF selectTable;
        /// <summary>Sets and Gets btnBrowse. </summary>
        private System.Windows.Forms.Button btnBrowse;
        /// <summary>Sets and Gets info. </summary>
        private System.Windows.Forms.TextBox info;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Initializes all the components.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Ui", Justification = "Generated Code")]
        private void InitializeComponent()
        {
            this.mainGrid = new CustomDataGrid();
            this.AutoPanel = new System.Windows.Forms.Panel();
            this.selectTable = new TouchComboBoxHostCF();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.info = new System.Windows.Forms.TextBox();
            this.AutoPanel.SuspendLayout();
            this.SuspendLayout();

            // 
            // mainGrid
            // 
            this.mainGrid.Anchor = System.Windows.Forms.AnchorStyles.Top
                      | System.Windows.Forms.AnchorStyles.Bottom
                      | System.Windows.Forms.AnchorStyles.Left
                      | System.Windows.Forms.AnchorStyles.Right;
            this.mainGrid.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.mainGrid.Location = new System.Drawing.Point(3, 35);
            this.mainGrid.Name = "DatabaseViewerBar";
            this.mainGrid.RowHeadersVisible = false;
            this.mainGrid.TabIndex = 3;
            this.mainGrid.Dock = System.Windows.Forms.DockStyle.Fill;

            // 
            // AutoPanel
            // 
            this.AutoPanel.Anchor = System.Windows.Forms.AnchorStyles.Top
                      | System.Windows.Forms.AnchorStyles.Left
                      | System.Windows.Forms.AnchorStyles.Right;
            this.AutoPanel.Controls.Add(this.selectTable);
            this.AutoPanel.Controls.Add(this.btnBrowse);
            this.AutoPanel.Location = new System.Drawing.Point(0, 0);
            this.AutoPanel.Name = "AutoPanel";
            this.AutoPanel.Size = new System.Drawing.Size(703, 29);
            this.AutoPanel.Dock = System.Windows.Forms.DockStyle.Top;

            // 
            // selectTable
            // 
            this.selectTable.ArrowBoxWidth = 30;
            this.selectTable.Background = new BrushCF(System.Drawing.Color.White, System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236))))), Peldevio.ApplicationFramework.Interfaces.FillDirection.DownwardDiagonal);
            this.selectTable.Foreground = System.Drawing.Color.Black;
            this.selectTable.IsSeparatorVisible = true;
            this.selectTable.ItemHeight = 30;
            this.selectTable.Location = new System.Drawing.Point(119, 3);
            this.selectTable.Name = "DatabaseViewerPickList";
            this.selectTable.ScrollBarWidth = 20;
            this.selectTable.SelectedBackground = new BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(136)))), ((int)(((byte)(255))))), System.Drawing.Color.Empty, Peldevio.ApplicationFramework.Interfaces.FillDirection.Horizontal);
            this.selectTable.SelectedForeground = System.Drawing.Color.White;
            this.selectTable.SeparatorColor = System.Drawing.Color.White;
            this.selectTable.Size = new System.Drawing.Size(178, 24);
            this.selectTable.TabIndex = 1;
            this.selectTable.TouchScrollSensitivity = 8;

            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(3, 3);
            this.btnBrowse.Name = "DatabaseViewerBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(110, 23);
            this.btnBrowse.TabIndex = 0;
            this.btnBrowse.Click += new System.EventHandler(this.ButtonBrowseOnClick);

            // 
            // info
            // 
            this.info.Anchor = System.Windows.Forms.AnchorStyles.Top
                      | System.Windows.Forms.AnchorStyles.Left
                      | System.Windows.Forms.AnchorStyles.Right;
            this.info.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.info.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.info.Location = new System.Drawing.Point(3, 35);
            this.info.Size = new System.Drawing.Size(697, 35);
            this.info.TabIndex = 2;
            this.info.Enabled = false;
            this.info.Dock = System.Windows.Forms.DockStyle.Top;

            // 
            // DatabaseViewerCF
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.mainGrid);
            this.Controls.Add(this.AutoPanel);
            this.Name = "DatabaseViewerControl";
            this.Size = new System.Drawing.Size(703, 452);
            this.AutoPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
