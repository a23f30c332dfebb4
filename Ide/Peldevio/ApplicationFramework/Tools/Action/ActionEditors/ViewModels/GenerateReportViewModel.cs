/*
 * Edits the parameters of a report-generating action: which report to use, whether to save or
 * print it, and where the output goes. The constructor fills Reports from the single Reports
 * object found through the global reference service. InitActionParameterValues then writes
 * defaults for any missing parameters and reads the stored values back into the selection
 * properties. Each property setter writes its new value into the action's parameters by name as
 * text, so the properties and the stored parameters stay in step after every change.
 */
namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ViewModels
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows.Input;
	using Core.Api.GlobalReference;
	using Peldevio.ApplicationFramework.Common;
	using Peldevio.ApplicationFramework.Common.Commands;
	using Peldevio.ApplicationFramework.Interfaces;
	using Peldevio.ApplicationFramework.Interfaces.Reporting;
	using Peldevio.ApplicationFramework.Resources.Texts;
	using Peldevio.ApplicationFramework.Tools.Reporting;

	public class GenerateReportViewModel : ActionEditorViewModelBase
	{		
		public const string GenerateReportActionParameterName = "generateReportAction";
		public const string ReportNameParameterName = "reportName";
		public const string FileDirectoryParameterName = "fileDirectory";
		public const string DestinationPathParameterName = "destinationPath";
		public const string MethodNameForPrintReport = "PrintReport";
		public const string MethodNameForSaveReport = "SaveReport";

		private IReport selectedReport;
		private ObservableCollection<IReport> reports;
		private GenerateReportAction selectedGenerateReportAction;
		private ExportLocation? selectedExportLocation;
		/// <summary>
		/// Held as object and created on first access; the getter casts it back to the command type
		/// it stores.
		/// </summary>
		private object generateReportCommand;

		public GenerateReportViewModel()
		{
			this.InitReports();
		}
		
		[DefaultValue(typeof(GenerateReportAction), "Save")]
		public GenerateReportAction SelectedGenerateReportAction
		{
			get
			{
				return this.selectedGenerateReportAction;
			}

			set
			{
				// An unchanged value returns here, with no parameter write and no notification.
				// Because the field starts at the enum's zero member, loading a stored value equal
				// to it is skipped the same way.
				if (value == this.selectedGenerateReportAction)
				{
					return;
				}

				this.selectedGenerateReportAction = value;

				this.SetActionParameter(GenerateReportActionParameterName, this.selectedGenerateReportAction.ToString(), typeof(GenerateReportAction));

				this.FirePropertyChanged(() => this.SelectedGenerateReportAction);
			}
		}

		[DefaultValue(typeof(ExportLocation), "AppData")]
		public ExportLocation? SelectedExportReportAction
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

				// A null location is kept as the selection but writes no destination parameter, so
				// the previously stored text stays in place.
				if (this.selectedExportLocation != null)
				{
					// If the action still holds its zero value, SaveReport is assigned first. That
					// assignment writes the action parameter itself, so a destination is never
					// stored here without an action value beside it.
					if (this.SelectedGenerateReportAction == 0)
					{
						const GenerateReportAction Default = GenerateReportAction.SaveReport;
						this.SelectedGenerateReportAction = Default;
					}

					this.SetDestinationParameter();
				}

				this.FirePropertyChanged(() => this.SelectedExportReportAction);
			}
		}

		public IReport SelectedReport
		{
			get
			{
				return this.selectedReport;
			}

			set
			{
				if (ReferenceEquals(this.selectedReport, value))
				{
					return;
				}

				// The method info gets the object name "Reports" only when it has none; an
				// existing name is kept.
				var reportMethodInfo = this.Action.ActionMethodInfo;
				if (reportMethodInfo.ObjectName == null)
				{
					reportMethodInfo.ObjectName = "Reports";
				}

				this.selectedReport = value;

				this.SetReportNameParameter();

				this.FirePropertyChanged(() => this.SelectedReport);
			}
		}

		public ICommand GenerateReportCommand
		{
			get
			{
				if (this.generateReportCommand == null)
				{
					this.generateReportCommand = new DelegateCommand<Report>(this.GenerateReport);
				}

				return (DelegateCommand<Report>)this.generateReportCommand;
			}
		}

		public ObservableCollection<IReport> Reports
		{
			get
			{
				return this.reports;
			}
		}
	
		public string UnsupportedGenerateReportAction => string.Format(TextsIde.UnsupportedAction, this.SelectedGenerateReportAction.ToString());

		/// <summary>
		/// The defaults must be written before SetSelectedExportLocation runs, because it parses
		/// the stored action text with Enum.Parse, which fails when that parameter holds no value.
		/// </summary>
		protected override void InitActionParameterValues()
		{
			this.SetReportName();

			this.SetGenerateReportActionDefault();

			this.SetFileDirectoryDefault();

			this.SetDestinationPathDefault();

			this.SetSelectedExportLocation();
		}

		private void SetGenerateReportActionDefault()
		{
			const string Name = GenerateReportActionParameterName;
			const GenerateReportAction Default = GenerateReportAction.SaveReport;
			this.SetDefaultActionParameterIfNotSet(Name, Default.ToString(), typeof(GenerateReportAction));
		}

		private void SetFileDirectoryDefault()
		{
			const string Name = FileDirectoryParameterName;
			const ExportLocation Default = ExportLocation.AppData;
			this.SetDefaultActionParameterIfNotSet(Name, Default.ToString(), typeof(FileDirectory));
		}
		
		private void SetDestinationPathDefault()
		{
			const string Name = DestinationPathParameterName;
			const string Default = "";
			this.SetDefaultActionParameterIfNotSet(Name, Default);
		}

		private void SetSelectedExportLocation()
		{
			// The action is parsed strictly, but the destination is only tried. Text that names no
			// ExportLocation member, or a missing value, leaves the location null. For example,
			// "AppData" selects AppData, while the empty default gives null.
			this.SelectedGenerateReportAction = (GenerateReportAction)System.Enum.Parse(typeof(GenerateReportAction), this.GetActionParameterInfoValue(GenerateReportActionParameterName).ToString());
			if (System.Enum.TryParse(this.GetActionParameterInfoValue(DestinationPathParameterName)?.ToString(), out ExportLocation exportLocation))
			{
				this.SelectedExportReportAction = exportLocation;
			}
			else
			{
				this.SelectedExportReportAction = null;
			}
		}

		private void SetReportName()
		{
			var actionParamValue = this.GetActionParameterInfoValue(ReportNameParameterName);
			if (actionParamValue == null) 
			{
				return;
			}

			// Matching ignores case, so a stored "sales" finds a report named "Sales". No match
			// yields null, and SingleOrDefault throws if two report names match.
			this.SelectedReport = this.reports.SingleOrDefault(reportItem => reportItem.Name.Equals(actionParamValue.ToString(), System.StringComparison.OrdinalIgnoreCase));
		}
		
		private void InitReports()
		{
			this.reports = new ObservableCollection<IReport>();

			// At most one Reports object is expected. With none, the list stays empty and the
			// method returns early; with more than one, SingleOrDefault throws.
			var reportsObject = GlobalReferenceServiceExtensions.GetObjects(Core.Api.Service.ServiceContainerCF.GetService<IGlobalReferenceService>(), typeof(Reports), false).Cast<Reports>().SingleOrDefault();
			if (reportsObject == null)
			{
				return;
			}

			reportsObject.ReportItems.Each(report => this.reports.Add(report));
		}

		private void SetDestinationParameter()
		{
			// Stores the location's member name under destinationPath, typed as FileDirectory;
			// SetSelectedExportLocation reads this same key back when parameters load.
			this.SetActionParameter(DestinationPathParameterName, this.selectedExportLocation.ToString(), typeof(FileDirectory));
		}

		private void SetReportNameParameter()
		{
			const string Name = ReportNameParameterName;
			var value = this.selectedReport?.Name;

			// A cleared selection is written as an empty string rather than null.
			if (value == null)
			{
				value = string.Empty;
			}

			this.SetActionParameter(Name, value);
		}

		/// <summary>
		/// Command handler that writes the given report's name straight into the reportName
		/// parameter without changing SelectedReport. A null argument is ignored.
		/// </summary>
		private void GenerateReport(Report report)
		{
			if (report == null)
			{
				return;
			}

			const string name = ReportNameParameterName;
			var value = report.Name;
			this.SetActionParameter(name, value);
		}
	}
}
