using Peldevio.ApplicationFramework.Controls;

namespace Peldevio.ApplicationFramework.Controls.TagMonitor
{
    partial class ButtonControl
    {
        /// <summary> 
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region 元件設計工具產生的程式碼

        /// <summary> 
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器
        /// 修改此方法的內容。不然的話，可能無法適用於此系統。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ButtonControl));
            this.m_DeleteSelectedButton = new System.Windows.Forms.Button();
            this.m_AddButton = new System.Windows.Forms.Button();
            this.m_ClearButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_DeleteSelectedButton
            // 
            resources.ApplyResources(this.m_DeleteSelectedButton, "m_DeleteSelectedButton");
            this.m_DeleteSelectedButton.Name = "m_DeleteSelectedButton";
            this.m_DeleteSelectedButton.BackColor = System.Drawing.Color.FromArgb(128,128,128);
            // 
            // m_AddButton
            // 
            resources.ApplyResources(this.m_AddButton, "m_AddButton");
            this.m_AddButton.Name = "m_AddButton";
            this.m_AddButton.BackColor = System.Drawing.Color.FromArgb(128, 128, 128);
            // 
            // m_ClearButton
            // 
            resources.ApplyResources(this.m_ClearButton, "m_ClearButton");
            this.m_ClearButton.Name = "m_ClearButton";
            this.m_ClearButton.BackColor = System.Drawing.Color.FromArgb(128,128,128);
            // 
            // ButtonControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "ButtonControl";
            this.Controls.Add(this.m_ClearButton);
            this.Controls.Add(this.m_AddButton);
            this.Controls.Add(this.m_DeleteSelectedButton);
            this.Dock = System.Windows.Forms.DockStyle.Right;
            this.ResumeLayout(false);
        }

        public System.Windows.Forms.Button m_DeleteSelectedButton;
        public System.Windows.Forms.Button m_AddButton;
        public System.Windows.Forms.Button m_ClearButton;
        #endregion
    }
}
