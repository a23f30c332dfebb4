/*
 * A screen designer page with three tabs, each holding a MacroEditorForm for one of the screen's
 * macro files: open, closed and cyclic. The file names come from the screen's name, so
 * InitializeView must receive a Screen root component before the editors are built. Rename passes
 * renamed file names to all three editors. Help requests go to a lazily created help launcher.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Screen;
using Peldevio.ApplicationFramework.Common.Toolbox;
using Peldevio.ApplicationFramework.Interfaces.Help;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign;
using Peldevio.ApplicationFramework.Tools.OpcClient.Controls;
using MacroExtensions.Help;

namespace MacroExtensions.Macro.Screen
{
	public partial class ScreenMacroDesignerPageControl : DesignerPageControl, IAlternativeHelpProvider
	{
		#region Constructor
		public ScreenMacroDesignerPageControl()
			: base()
		{

			this.InitializeComponent();
            // Lazy, so the help launcher is built only when help is first requested.
            this.helpLauncher = new Lazy<MacroHelpLauncher>(() => new MacroHelpLauncher());

		}
		#endregion
		#region Properties and Fields

		private Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Screen screenPage;
		private MacroEditorForm makeMacroEditor;
		private MacroEditorForm makeMacroEditor_onClosed;
		private MacroEditorForm makeMacroEditor_Cyclic;
		private readonly Lazy<MacroHelpLauncher> helpLauncher;
		private System.ComponentModel.IContainer m_Container;

        #endregion
		#region Methods

		public override void InitializeView(IDesignerBase rootDesigner, IComponent rootComponent)
		{
			// Any other root leaves screenPage unset, yet InitializeMacroEditorHolder reads its
			// Name, so callers must pass a Screen.
			if ( rootComponent is Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Screen )
			{
                this.screenPage = (Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Screen)rootComponent;
			}
			base.InitializeView(rootDesigner, rootComponent);
            // Runs after the base setup and after screenPage is known, because the file names
            // depend on it.
            InitializeMacroEditorHolder();
		}

        protected virtual void LaunchHelp()
        {
            this.helpLauncher.Value.LaunchMacroHelp();
        }

		#region Private Method


		private void InitializeMacroEditorHolder()
		{
            // For a screen named "Main" this gives "Macro_Main.i6f"; MacroEditorForm prefixes the
            // project folder path.
            this.makeMacroEditor = new MacroEditorForm(string.Format("Macro_{0}.i6f", screenPage.Name));
			// This starting state is temporary: MacroEditorForm's paint handler sets Enabled from
			// whether the macro driver exists.
			this.makeMacroEditor.Enabled = false;
			this.makeMacroEditor.Visible = true;
			// Filling the tab matters because the embedded window is sized to the form's client
			// area.
			this.makeMacroEditor.Dock = DockStyle.Fill;
            this.m_OpenMacroPage.Controls.Add(this.makeMacroEditor);

            this.makeMacroEditor_onClosed = new MacroEditorForm(string.Format("Macro_{0}_onClosed.i6f", screenPage.Name));
			this.makeMacroEditor_onClosed.Enabled = true;
			this.makeMacroEditor_onClosed.Visible = true;
			this.makeMacroEditor_onClosed.Dock = DockStyle.Fill;
			this.m_CloseMacroPage.Controls.Add(this.makeMacroEditor_onClosed);


            this.makeMacroEditor_Cyclic = new MacroEditorForm(string.Format("Macro_{0}_Cyclic.i6f", screenPage.Name));
			this.makeMacroEditor_Cyclic.Enabled = false;
			this.makeMacroEditor_Cyclic.Visible = true;
			this.makeMacroEditor_Cyclic.Dock = DockStyle.Fill;
			this.m_CyclicMacroPage.Controls.Add(this.makeMacroEditor_Cyclic);
		}

		/// <summary>
		/// Old and new names follow the same patterns as in InitializeMacroEditorHolder, e.g.
		/// "Main" to "Start" maps "Macro_Main_Cyclic.i6f" to "Macro_Start_Cyclic.i6f".
		/// </summary>
		public void Rename(string NewName, string OldName)
		{
			this.makeMacroEditor.Rename(string.Format("Macro_{0}.i6f", NewName), string.Format("Macro_{0}.i6f", OldName));
			this.makeMacroEditor_onClosed.Rename(string.Format("Macro_{0}_onClosed.i6f", NewName), string.Format("Macro_{0}_onClosed.i6f", OldName));
			this.makeMacroEditor_Cyclic.Rename(string.Format("Macro_{0}_Cyclic.i6f", NewName), string.Format("Macro_{0}_Cyclic.i6f", OldName));
		}

		/// <summary>
		/// Disposes only m_Container here; the base class handles the controls.
		/// </summary>
		protected override void Dispose(Boolean disposing)
		{
			if (disposing)
			{
				if (m_Container != null)
				 	m_Container.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
                /// <summary>
                /// Forwards to the virtual LaunchHelp, so a subclass can replace the help
                /// behaviour.
                /// </summary>
                void IAlternativeHelpProvider.LaunchHelp() { this.LaunchHelp(); }

        
		#endregion
	}


}
