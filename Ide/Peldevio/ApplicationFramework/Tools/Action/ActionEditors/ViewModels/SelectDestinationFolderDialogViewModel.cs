/*
 * Backs a dialog for choosing where output goes: a FileDirectory choice, a custom folder path
 * picked through a folder browser, and tooltip text set from outside. Browsing is enabled only
 * when IsPC holds for the current target.
 */
namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ViewModels
{
	using System.ComponentModel;
	using System.Windows.Input;
	using Peldevio.ApplicationFramework.Common;
	using Peldevio.ApplicationFramework.Common.Commands;
	using Peldevio.ApplicationFramework.Common.ViewModels;
	using Peldevio.ApplicationFramework.Interfaces;
	using System.Windows.Forms;
	using Peldevio.ApplicationFramework.Resources.Texts;
	using Core.Api.ProjectTarget;
	using Core.Api.Service;

	public class SelectDestinationFolderDialogViewModel : LocalViewModel
	{
		private string path;

		private string appDataToolTipwithProjectGuid;

		private ICommand browseFolderCommand;

		private FileDirectory fileDirectory;

		public SelectDestinationFolderDialogViewModel()
		{
			this.FileDirectory = FileDirectory.AppData;
		}

		[DefaultValue(typeof(FileDirectory), "AppData")]
		public FileDirectory FileDirectory
		{
			get
			{
				return this.fileDirectory;
			}

			set
			{
				if (this.fileDirectory == value)
				{
					return;
				}

				this.fileDirectory = value;

				this.FirePropertyChanged(() => this.FileDirectory);
			}
		}

		public string AppDataToolTipwithProjectGuid
		{
			get
			{
				return this.appDataToolTipwithProjectGuid;
			}

			set
			{
				// Unlike the other setters, there is no equality check, so every assignment raises
				// a change notification.
				this.appDataToolTipwithProjectGuid = value;

				this.FirePropertyChanged(() => this.AppDataToolTipwithProjectGuid);
			}
		}

		[DefaultValue(typeof(string), "")]
		public string Path
		{
			get
			{
				return this.path;
			}

			set
			{
				if (this.path == value)
				{
					return;
				}

				this.path = value;

				this.FirePropertyChanged(() => this.Path);
			}
		}

		public ICommand BrowseFolderCommand
		{
			get
			{
				if (this.browseFolderCommand == null)
				{
					this.browseFolderCommand = new LocalDelegateCommand(this, this.BrowseFolder, this.CanBrowseFolder);
				}
				return this.browseFolderCommand;
			}
		}

		/// <summary>
		/// With no target service or no current target this reports a PC; otherwise only a target
		/// Id of 0 counts as one.
		/// </summary>
		public bool IsPC => this.TargetService?.CurrentTarget != null ? this.TargetService.CurrentTarget.Id == 0 : true;

		/// <summary>
		/// Always the opposite of IsPC.
		/// </summary>
		public bool IsCE => this.IsPC ? false : true;

		private ITargetService TargetService => ServiceContainerCF.GetServiceSafe<ITargetService>();

		private void BrowseFolder()
		{
			using (var folderBrowserDialog = new FolderBrowserDialog())
			{
				// Cancelling or closing the dialog leaves Path unchanged; the using block disposes
				// the dialog either way.
				if (folderBrowserDialog.ShowDialog() != DialogResult.OK)
				{
					return;
				}

				this.Path = folderBrowserDialog.SelectedPath;
			}
		}

		private bool CanBrowseFolder()
		{
			// This makes the browse command disabled for any target whose Id is not 0.
			return this.IsPC;
		}
	}
}
