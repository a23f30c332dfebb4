using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using MacroExtensions.Interfaces;

namespace MacroExtensions.Macro
{
	/// <summary>
	/// Child form that hosts one macro editor; it is usable only while the macro driver is
	/// configured.
	/// </summary>
	public class MacroEditorForm : Form
	{
		private readonly HostBase macroHandler;
		private readonly ILazy<IProjectManager> projectManager;
		private readonly ILazy<IMacroDriverSuppport> macroDriverSuppport;
		private bool firstPaintCalled;
		private IContainer components;

		#region Constructor

		public MacroEditorForm()
            : this(string.Empty)
		{
		}

		public MacroEditorForm(string i6fFileName)
			:this(i6fFileName,ServiceContainerCF.GetServiceLazy<IProjectManager>(), ServiceContainerCF.GetServiceLazy<IMacroDriverSuppport>())
		{

		}
		
		public MacroEditorForm(string i6fFileName, ILazy<IProjectManager> projectManager, ILazy<IMacroDriverSuppport> macroDriverSuppport)
		{
			this.projectManager = projectManager;
			this.macroDriverSuppport = macroDriverSuppport;
			InitializeComponent();
			this.ControlBox = false;
			this.FormBorderStyle = FormBorderStyle.None;
            // A form must not be top-level to be added to a tab page as a child control.
            this.TopLevel = false;
			// The path is always the project folder plus the name, so it is never empty and the
			// editor always gets a document argument.
			macroHandler = new ExternalAppHost(this, this.projectManager.Value.Project.FolderPath + "\\" + i6fFileName);
		}
		#endregion

		#region protected Method
		private void makeMacroEditor_Paint(object sender, PaintEventArgs e)
        {
            // only change this line of code if you really intend to.  this controls the visbility of the macro configuration
            bool macroDrvExists = this.macroDriverSuppport.Value.Exists(); 

			// Enabled is re-evaluated on every paint, so adding or removing the driver takes
			// effect at the next redraw.
			if (macroDrvExists == true)
            {
                this.Enabled = true;

                // The editor process is launched once, on the first paint with the driver present;
                // later paints only resize it.
                if (!firstPaintCalled)
                {
                    this.macroHandler.Embed();
                    firstPaintCalled = true;
                }

                this.macroHandler.Resize();
            }
            else
            {
                this.Enabled = false;
            }
            
        }
		#endregion

		#region Public Method
		public void Rename(string NewName, string OldName)
		{
            // only change this line of code if you really intend to.  this controls the visbility of the macro configuration
            if (this.macroDriverSuppport.Value.Exists())
            {                                                                            
                string MacroFile = this.projectManager.Value.Project.FolderPath + "\\" + NewName;
                string oldMacroFile = this.projectManager.Value.Project.FolderPath + "\\" + OldName;
                this.macroHandler.RenameDocument(MacroFile, oldMacroFile);
                // If the editor is already running, it is closed and relaunched with the new path;
                // otherwise the new path is used at the first embed.
                if (firstPaintCalled)
                {
                    this.macroHandler.Dispose();
                    System.Threading.Thread.Sleep(11);
                    this.macroHandler.Embed(); 
                }
            }
		}
		#endregion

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
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(284, 262);
			this.Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
			this.Name = StringTable.GetString(28672);
			this.Text = StringTable.GetString(28672);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.makeMacroEditor_Paint);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The macro file of the initial macro (no code shows its name: the member's own name stands).
		/// </summary>
		public const string InitialMacroName = "InitialMacroName";

		/// <summary>
		/// The macro file of the background macro (no code shows its name: the member's own name stands).
		/// </summary>
		public const string BackgroundMacroName = "BackgroundMacroName";
	}
}
