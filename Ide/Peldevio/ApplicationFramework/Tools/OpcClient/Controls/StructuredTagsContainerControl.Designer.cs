namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    partial class StructuredTagsContainerControl
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StructuredTagsContainerControl));
            this.elementHost = new System.Windows.Forms.Integration.ElementHost();
            this.structuredTags = new Peldevio.ApplicationFramework.Tools.OpcClient.Controls.StructuredTagsControl();
            this.SuspendLayout();
            // 
            // elementHost
            // 
            resources.ApplyResources(this.elementHost, "elementHost");
            this.elementHost.Name = "elementHost";
            this.elementHost.Child = this.structuredTags;
            // 
            // StructuredTagsContainerControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost);
            this.Name = "StructuredTagsContainerControl";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Integration.ElementHost elementHost;
        private StructuredTagsControl structuredTags;
    }
}
