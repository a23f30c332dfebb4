/*
 * Provides the macro editor for a screen in the designer and keeps the screen's macro files in
 * step with renames. The constructor subscribes to the name service's AfterRename event. When a
 * screen project item is renamed, the handler runs three steps in order. First it copies every
 * macro file to the new name. Then it points any open editors at the new files. Last it deletes
 * the files under the old name, so together the steps act as a move. The editor page is built on
 * demand, and later steps only touch it while it exists.
 */
using System;
using System.IO;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Controls.Designer;
using MacroExtensions.Resources;
using Core.Component.Engine.Design;
using Core.Component.Api.Design;
using System.ComponentModel.Design;

namespace MacroExtensions.Macro.Screen
{
	public class ScreenMacroEditorHolder : DesignerEditorHolder
	{
		private IProjectManager projectManager;
		private IDesignerProjectItem designerProjectItem;
		private ScreenMacroDesignerPageControl macroPageHolder;

        #region Constructor

        public ScreenMacroEditorHolder(IServiceProvider serviceProvider) :
            // no need to translate below values, no translation is needed
            base(null, serviceProvider, "Macro Editor", MacroExtensionsTextsIde.ScreenMacroName)
        {
            // Takes the current designer project item from the service provider at construction.
            this.designerProjectItem = serviceProvider.GetService<Peldevio.ApplicationFramework.Interfaces.IDesignerProjectItemService>().Instance;
			// Subscribing here means renames are handled even before any editor control is
			// created.
			this.AfterRenameNameService();
  
        }
        #endregion
		#region Public Properties

		public Peldevio.ApplicationFramework.Interfaces.IProjectManager ProjectManager
		{
			get
			{
				// Resolved on first access and cached, so later calls return the same instance.
				if (this.projectManager == null)
				{
					this.projectManager = ServiceContainerCF.GetService<IProjectManager>();
				}

				return this.projectManager;
			}
		}


		#endregion

		#region protected Method

      	/// <summary>
      	/// Keeps the page in macroPageHolder so rename events can reach the open editors. The
      	/// designer host must also be an IDesignerHost, or the cast throws.
      	/// </summary>
      	protected override object CreateEditorControl()
        {
        	this.macroPageHolder = new ScreenMacroDesignerPageControl();

					
        	IPeldevioDesignerHost host = ServiceProvider.GetService<IPeldevioDesignerHost>();
        	// The root component decides the macro file names, so it must be the Screen being
        	// edited.
        	this.macroPageHolder.InitializeView((IDesignerBase)host.RootDesigner, ((IDesignerHost)host).RootComponent );


        	return this.macroPageHolder;
        }

        #endregion
		#region Properties

		/// <summary>
		/// A null EditorControl gives null; any other type throws InvalidCastException.
		/// </summary>
		private ScreenMacroDesignerPageControl EditorPageControl
		{
			get
			{
				return (ScreenMacroDesignerPageControl)this.EditorControl; 
			}
		}
		#endregion
		
		#region Methods

		/// <summary>
		/// Clearing the reference makes later rename events skip the editor rename step.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.macroPageHolder != null)
				{
					this.macroPageHolder.Dispose();
					this.macroPageHolder = null;
				}
			}

			base.Dispose(disposing);
		}

        #endregion

		/// <summary>
		/// Without an INameService, rename events are never handled and the macro files keep their
		/// old names.
		/// </summary>
		private void AfterRenameNameService()
		{
			// get the INameService to detect for Copy/Delete of Screen File ( this INameService is specifically Instantiate for Screen Designer )
			INameService nameService = this.ServiceProvider.GetService(typeof(INameService)) as INameService;
			if (nameService != null)
			{
				nameService.AfterRename += new EventHandler<RenameEventArgs>(this.Rename_AfterRename);
			}
		}
        

		/// <summary>
		/// Event Handler after renaming
		/// </summary>
		/// <param name="sender">sender of the event.</param>
		/// <param name="e">event argument.</param>
		private void Rename_AfterRename(object sender, RenameEventArgs e)
		{
			// only execute this portion of the code for Screen Project items
			if (!(e.Sender is IScreenDesignerProjectItem))
			{
				// Renames of items that are not screens leave the macro files alone.
				return;
			}

			string tempNewName = e.NewName;
			string tempOld = e.OldName;

			// Copying first means the new files exist before the editors re-launch against them.
			this.CopyToNewName(tempNewName, tempOld);

			// this code is when the screen designer is opened
			if (this.macroPageHolder != null)
			{
                
                // Only runs when the editor control has been created and not yet disposed.
                this.macroPageHolder.Rename(e.NewName, e.OldName);
			}

			// Runs after the copy and the editor rename, so the old names are the last thing
			// removed.
			this.DeleteOldName(e.OldName);
		}

		#region Public Methods
		/// <summary>
		/// Copies the six macro companion files of a screen to a new screen name. For OldName
		/// "Main" and NewName "Start", "&lt;folder&gt;\Macro_Main.i6p" is copied to
		/// "&lt;folder&gt;\Macro_Start.i6p".
		/// </summary>
		public void CopyToNewName(string NewName, string OldName)
		{
			try
			{
				// Each path is the project folder, a backslash and the pattern filled with the
				// name.
				string OldI6Prj = this.ProjectManager.Project.FolderPath + "\\" + string.Format("Macro_{0}.i6p", OldName);
				string OldI6Spr = this.ProjectManager.Project.FolderPath + "\\" + string.Format("Macro_{0}.i6s", OldName);
				string OldI6Splog = this.ProjectManager.Project.FolderPath + "\\" + string.Format("Macro_{0}.log", OldName);
				string OldI6F = this.ProjectManager.Project.FolderPath + "\\" + string.Format("Macro_{0}.i6f", OldName);
				string OldI6FI6FPrj = this.ProjectManager.Project.FolderPath + "\\" + string.Format("Macro_{0}.i6fi6fprj ", OldName);
				string OldI6FSpr = this.ProjectManager.Project.FolderPath + "\\" + string.Format("Macro_{0}.i6fi6fspr", OldName);

				string NewI6Prj = this.ProjectManager.Project.FolderPath + "\\" + string.Format("Macro_{0}.i6p", NewName);
				string NewI6Spr = this.ProjectManager.Project.FolderPath + "\\" + string.Format("Macro_{0}.i6s", NewName);
				string NewI6Splog = this.ProjectManager.Project.FolderPath + "\\" + string.Format("Macro_{0}.log", NewName);
				string NewI6F = this.ProjectManager.Project.FolderPath + "\\" + string.Format("Macro_{0}.i6f", NewName);
				string NewI6FI6FPrj = this.ProjectManager.Project.FolderPath + "\\" + string.Format("Macro_{0}.i6fi6fprj ", NewName);
				string NewI6FSpr = this.ProjectManager.Project.FolderPath + "\\" + string.Format("Macro_{0}.i6fi6fspr", NewName);
                
				// Missing source files are skipped. An existing target is overwritten; any other
				// failure makes File.Copy throw; the empty catch then ends the method and the remaining
				// files are not copied.
				if (System.IO.File.Exists(OldI6Prj))
					System.IO.File.Copy(OldI6Prj, NewI6Prj, true);

				if (System.IO.File.Exists(OldI6Spr))
					System.IO.File.Copy(OldI6Spr, NewI6Spr, true);

				if (System.IO.File.Exists(OldI6Splog))
					System.IO.File.Copy(OldI6Splog, NewI6Splog, true);

				if (System.IO.File.Exists(OldI6F))
					System.IO.File.Copy(OldI6F, NewI6F, true);

				if (System.IO.File.Exists(OldI6FI6FPrj))
					System.IO.File.Copy(OldI6FI6FPrj, NewI6FI6FPrj, true);

				if (System.IO.File.Exists(OldI6FSpr))
					System.IO.File.Copy(OldI6FSpr, NewI6FSpr, true);
			}
			catch
			{
                
			}

		}

		/// <summary>
		/// Deletes from the project folder. Files absent there are skipped,
		/// and the first failing delete ends the method silently.
		/// </summary>
		public void DeleteOldName(string OldName)
		{
			try
			{
				// Same six name patterns as CopyToNewName, so each file copied there has its
				// source removed here.
				string OldI6Prj = this.ProjectManager.Project.FolderPath + "\\" + string.Format("Macro_{0}.i6p", OldName);
				string OldI6Spr = this.ProjectManager.Project.FolderPath + "\\" + string.Format("Macro_{0}.i6s", OldName);
				string OldI6Splog = this.ProjectManager.Project.FolderPath + "\\" + string.Format("Macro_{0}.log", OldName);
				string OldI6F = this.ProjectManager.Project.FolderPath + "\\" + string.Format("Macro_{0}.i6f", OldName);
				string OldI6FI6FPrj = this.ProjectManager.Project.FolderPath + "\\" + string.Format("Macro_{0}.i6fi6fprj ", OldName);
				string OldI6FSpr = this.ProjectManager.Project.FolderPath + "\\" + string.Format("Macro_{0}.i6fi6fspr", OldName);

				if (System.IO.File.Exists(OldI6Prj))
					System.IO.File.Delete(OldI6Prj);

				if (System.IO.File.Exists(OldI6Spr))
					System.IO.File.Delete(OldI6Spr);

				if (System.IO.File.Exists(OldI6Splog))
					System.IO.File.Delete(OldI6Splog);

				if (System.IO.File.Exists(OldI6F))
					System.IO.File.Delete(OldI6F);

				if (System.IO.File.Exists(OldI6FI6FPrj))
					System.IO.File.Delete(OldI6FI6FPrj);

				if (System.IO.File.Exists(OldI6FSpr))
					System.IO.File.Delete(OldI6FSpr);

			}
			catch
			{
               
			}
		}
		#endregion
	}
}
