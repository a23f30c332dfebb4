/*
 * Edits a print-screen action's parameters: what to do with the screenshot and which directory
 * receives it. InitActionParameterValues first writes defaults for the action, directory and path
 * when they are missing. It then parses the stored action and directory text back into the two
 * selection properties. Each setter writes its new value back as the enum member name, with the
 * enum type recorded beside it, so a later load can parse it again.
 */
namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ViewModels
{
	using System.ComponentModel;
	using Peldevio.ApplicationFramework.Common.ViewModels;
	using Peldevio.ApplicationFramework.Interfaces;
	using Peldevio.ApplicationFramework.Resources.Texts;

	public class PrintScreenViewModel : ActionEditorViewModelBase
	{
		protected const string PrintScreenActionParameterName = "printScreenAction";
		protected const string FileDirectoryParameterName = "fileDirectory";
		protected const string PathParameterName = "path";
		protected const string PrintScreenActionDefaultValue = "SaveScreenShot";
		protected const string ExportLocationEnumDefaultValue = "AppData";

		private PrintScreenAction selectedPrintScreenAction;
		private ExportLocation selectedExportLocation;

		[DefaultValue(typeof(PrintScreenAction), "SaveScreenShot")]
		public PrintScreenAction SelectedPrintScreenAction
		{
			get
			{
				return this.selectedPrintScreenAction;
			}

			set
			{
				// The field starts at the enum's zero member, so loading a stored value equal to
				// it returns here and writes nothing back.
				if (this.selectedPrintScreenAction == value)
				{
					return;
				}

				this.selectedPrintScreenAction = value;

				this.SetScreenActionParameter();

				this.FirePropertyChanged(() => this.SelectedPrintScreenAction);
			}
		}

		[DefaultValue(typeof(ExportLocation), "AppData")]
		public ExportLocation SelectedExportLocation
		{
			get
			{
				return this.selectedExportLocation;
			}

			set
			{
				if (this.selectedExportLocation == value)
				{
					return;
				}

				this.selectedExportLocation = value;

				this.SetFileDirectoryParameter();

				this.FirePropertyChanged(() => this.SelectedExportLocation);
			}
		}

		public string UnsupportedSelectedPrintScreenAction => string.Format(TextsIde.UnsupportedAction, this.SelectedPrintScreenAction.ToString());

		/// <summary>
		/// The defaults must come first, because both Set... calls below run Enum.Parse on the
		/// stored text and would fail on a parameter that holds no value.
		/// </summary>
		protected override void InitActionParameterValues()
		{
			this.SetPrintScreenActionDefault();

			this.SetFileDirectoryDefault();

			this.SetPathDefault();

			this.SetSelectedExportLocation();

			this.SetSelectedPrintScreenAction();
		}

		private void SetFileDirectoryParameter()
		{
			const string Name = FileDirectoryParameterName;
			// The ExportLocation member name is stored under fileDirectory but recorded with the
			// FileDirectory type.
			var value = this.selectedExportLocation.ToString();
			var valueType = typeof(FileDirectory);
			this.SetActionParameter(Name, value, valueType);
		}

		private void SetScreenActionParameter()
		{
			const string Name = PrintScreenActionParameterName;
			var value = this.selectedPrintScreenAction.ToString();
			var valueType = typeof(PrintScreenAction);
			this.SetActionParameter(Name, value, valueType);
		}
		
		private void SetPrintScreenActionDefault()
		{
			const string Name = PrintScreenActionParameterName;
			const PrintScreenAction Default = PrintScreenAction.SaveScreenShot;
			this.SetDefaultActionParameterIfNotSet(Name, Default.ToString(), typeof(PrintScreenAction));
		}

		private void SetFileDirectoryDefault()
		{
			const string Name = FileDirectoryParameterName;
			const FileDirectory Default = FileDirectory.AppData;
			this.SetDefaultActionParameterIfNotSet(Name, Default.ToString(), typeof(FileDirectory));
		}

		private void SetPathDefault()
		{
			const string Name = PathParameterName;
			const string Default = "";
			this.SetDefaultActionParameterIfNotSet(Name, Default);
		}

		private void SetSelectedExportLocation()
		{
			// Parsing is by name, so the stored FileDirectory text, such as "AppData", must also
			// be a member of ExportLocation, or Enum.Parse throws.
			this.SelectedExportLocation = (ExportLocation)System.Enum.Parse(typeof(ExportLocation), this.GetActionParameterInfoValue(FileDirectoryParameterName).ToString());
		}

		private void SetSelectedPrintScreenAction()
		{
			this.SelectedPrintScreenAction = (PrintScreenAction)System.Enum.Parse(typeof(PrintScreenAction), this.GetActionParameterInfoValue(PrintScreenActionParameterName).ToString());
		}
	}
}
