using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MacroExtensions.Macro.Screen
{
	partial class ScreenMacroDesignerPageControl
	{
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScreenMacroDesignerPageControl));
			this.m_TabControl = new System.Windows.Forms.TabControl();
			this.m_OpenMacroPage = new System.Windows.Forms.TabPage();
			this.m_CloseMacroPage = new System.Windows.Forms.TabPage();
			this.m_CyclicMacroPage = new System.Windows.Forms.TabPage();
			this.m_TabControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_TabControl
			// 
			resources.ApplyResources(this.m_TabControl, "m_TabControl");
			this.m_TabControl.Controls.Add(this.m_OpenMacroPage);
			this.m_TabControl.Controls.Add(this.m_CloseMacroPage);
			this.m_TabControl.Controls.Add(this.m_CyclicMacroPage);
			this.m_TabControl.Multiline = false;
			this.m_TabControl.Name = "m_TabControl";
			this.m_TabControl.SelectedIndex = 0;

			// 
			// m_OpenMacroPage
			// 
			this.m_OpenMacroPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.m_OpenMacroPage, "m_OpenMacroPage");
			this.m_OpenMacroPage.Name = "m_OpenMacroPage";
			this.m_OpenMacroPage.UseVisualStyleBackColor = false;
			// 
			// m_CloseMacroPage
			// 
			this.m_CloseMacroPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.m_CloseMacroPage, "m_CloseMacroPage");
			this.m_CloseMacroPage.Name = "m_CloseMacroPage";
			this.m_CloseMacroPage.UseVisualStyleBackColor = false;
			// 
			// m_CyclicMacroPage
			// 
			this.m_CyclicMacroPage.BackColor = System.Drawing.SystemColors.Control;
			this.m_CyclicMacroPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.m_CyclicMacroPage, "m_CyclicMacroPage");
			this.m_CyclicMacroPage.Name = "m_CyclicMacroPage";
			// 
			// ScreenMacroDesignerPageControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.m_TabControl);
			this.Name = "ScreenMacroDesignerPageControl";
			this.m_TabControl.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private System.Windows.Forms.TabControl m_TabControl;
		public System.Windows.Forms.TabPage m_OpenMacroPage;
		public System.Windows.Forms.TabPage m_CloseMacroPage;
		public System.Windows.Forms.TabPage m_CyclicMacroPage;
	}
}
