namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
	partial class DriverConfigurationDialog
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DriverConfigurationDialog));
			this.driverConfigurationTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			resources.ApplyResources(this.driverConfigurationTextBox, "driverConfigurationTextBox");
			this.driverConfigurationTextBox.Name = "driverConfigurationTextBox";
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.driverConfigurationTextBox);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DriverConfigurationDialog";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.TextBox driverConfigurationTextBox;
	}
}
