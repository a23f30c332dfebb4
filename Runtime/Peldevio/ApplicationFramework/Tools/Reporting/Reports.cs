/*
 * Serves as the designer item that holds a component's reports and report queries. The constructor
 * creates both owned lists and turns their list changes into property-changed notifications.
 * GenerateReport sends a save request to a SaveReport overload, which finds the report by name
 * through GetReport and has it save itself. AddQuery names new queries with the lowest free
 * numbered slot.
 */
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Reporting;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Instantiation;
using System;
using System.ComponentModel;
using System.Linq;


namespace Peldevio.ApplicationFramework.Tools.Reporting
{
	[DesignerMetadata(typeof(Component), typeof(Reports), AllowMultiple = false, Deletable = true, LoadOnStartup = false, Scriptable = false)]
	[PeldevioDesigner(designerTypeName: "Peldevio.ApplicationFramework.Tools.Report.ReportRootDesigner, ToolsIde", "System.ComponentModel.Design.IRootDesigner")]
	[DesignerPresentation("Functions", "ReportFunctionDisplayName", "pack://application:,,,/ResourcesIde;component/Images/Designers/Light/Reports_32x32.png", "pack://application:,,,/ResourcesIde;component/Images/Designers/ReportsNew_32x32.png", "\uF37E", null, null, null, null)]
	[CustomTypeCodeDomSerializerOptions(true)]
	[DesignerRuntimeInstantiation(true, true, "Reports")]
	public class Reports : Common.Designer.DesignerItemBase
	{

		#region Private data
		private static readonly ILog log = LogManager.GetLogger(typeof(Reports));
		private IMessageBoxServiceCF messageBoxService;
		/// <summary>
		/// AddQuery and the slot parser share this prefix, so a name like Query3 maps back to slot
		/// 3.
		/// </summary>
		private const string CSVExportQueryPrefix = "Query";
		private IContainer components;
		#endregion

		#region Properties

		[EditorBrowsable(EditorBrowsableState.Never)]
		[PeldevioBrowsable(false)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
		public ReportOwnedList ReportItems { get; set; }

		[EditorBrowsable(EditorBrowsableState.Never)]
		[PeldevioBrowsable(false)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
		public ReportQueryOwnedList ReportQueryItems { get; set; }

		[PeldevioReadOnly(true)]
		public override string Name
		{
			get => base.Name;
			set => base.Name = value;
		}

		[Action(Name = "GenerateReportAction",
				ActionName = "Generate report",
				Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/GenerateReport_32x32.png",
				EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ViewModels.GenerateReportViewModel, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
				GroupName = "ReportActionGroup",
				KeyPanelIsSupported = KeyPanelSupport.KeyPanelSupported,
				HeadlessIsSupported = HeadlessSupport.HeadlessSupported)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[PeldevioBrowsable(false)]
		public void GenerateReport(GenerateReportAction generateReportAction, string reportName, FileDirectory fileDirectory, string destinationPath)
		{
			// Only the save action is handled; any other action value does nothing.
			if (generateReportAction == GenerateReportAction.SaveReport)
			{
				// Other means the caller gave an explicit path; every other directory value is
				// handed to the report to resolve.
				if (fileDirectory == FileDirectory.Other)
					SaveReport(reportName, destinationPath);
				else
					SaveReport(reportName, fileDirectory);
			}
		}

		#endregion

		#region Methods

		public void SaveReport(string reportName, FileDirectory fileDirectory)
		{
			var localReport = GetReport(reportName);
			if (localReport == null)
				return;
			// Removing the handler before adding it keeps repeated saves of the same report from
			// attaching it twice, which would show one failure several times.
			localReport.ReportGenerationFailed -= OnReportGenerationFailed;
			localReport.ReportGenerationFailed += OnReportGenerationFailed;

			localReport.Save(fileDirectory);
		}

		public void SaveReport(string reportName, string destinationPath)
		{
			var localReport = GetReport(reportName);
			if (localReport == null)
				return;
			localReport.Save(destinationPath);
		}
		#endregion

		#region Construction

		public Reports()
		{
			InitializeComponent();

			ReportItems = new ReportOwnedList(this);
			ReportQueryItems = new ReportQueryOwnedList(this);
			// A change inside either list is raised as a change of the matching property, so
			// observers of this item react to edits within the lists.
			ReportItems.ListChanged += OnReportItemsListChanged;
			ReportQueryItems.ListChanged += OnReportQueryItemsListChanged;
		}

		private void InitializeComponent()
		{
			components = new Container();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				components?.Dispose();
			}

			// The list handlers are detached whether or not disposing is true, with null checks
			// because both list properties have public setters.
			if (ReportItems != null)
			{
				ReportItems.ListChanged -= OnReportItemsListChanged;
			}

			if (ReportQueryItems != null)
			{
				ReportQueryItems.ListChanged -= OnReportQueryItemsListChanged;
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Methods for Buildstream

		public void AddReportByFilename(string filename)
		{
			ReportItems.AddReport(filename);
		}	

		/// <summary>
		/// Picks the smallest positive unused slot: with Query1, Query3 and Report present the
		/// slots are 1, 3 and 0, so the loop stops at 2 and adds Query2.
		/// </summary>
		public void AddQuery()
		{
			string querySlotName;
			// Names without the prefix or with an unparsable number give 0, which never blocks a
			// slot because the search starts at 1.
			var querySlots = ReportQueryItems.Select(TryGetQuerySlotnumber).ToList();
			var querySlotnumber = 1;
			while (querySlots.Contains(querySlotnumber)) querySlotnumber++;
			querySlotName = string.Format($"{CSVExportQueryPrefix}{querySlotnumber}");
			// Every new query is bound to this fixed database alias.
			ReportQueryItems.AddReportQuery(querySlotName, "Factory48DB");
		}
		private int TryGetQuerySlotnumber(ReportQuery s)
		{
			return ParseQuerySlotnumber(s.Name, Reports.CSVExportQueryPrefix);
		}
		/// <summary>
		/// The prefix check is case-sensitive under the current culture; the rest of the name must
		/// parse as an int or the result is 0.
		/// </summary>
		int ParseQuerySlotnumber(string s, string prefix)
		{
			if (!s.StartsWith(prefix)) return 0;
			try
			{
				return int.Parse(s.Substring(prefix.Length));
			}
			catch (FormatException)
			{
				log.Error($"Queryslotnumber {s} can't be parsed");
			}
			catch (OverflowException)
			{
				log.Error($"Queryslotnumber {s} is out of range");
			}
			return 0;
		}
		#endregion
		#region Events
		private void OnReportItemsListChanged(object sender, ListChangedEventArgs e)
		{
			FirePropertyChanged("ReportItems");
		}
		private void OnReportQueryItemsListChanged(object sender, ListChangedEventArgs e)
		{
			FirePropertyChanged("ReportQueryItems");
		}
		private void OnReportGenerationFailed(object sender, ReportGenerationFailedEventArgs reportGenerationFailedEventArgs)
		{
			ShowMessageBoxService.Show(reportGenerationFailedEventArgs.Message, "", true, null);
		}
		#endregion

		#region Aggregates
		/// <summary>
		/// The service is fetched on first use and cached; a null result is looked up again on the
		/// next access.
		/// </summary>
		private IMessageBoxServiceCF ShowMessageBoxService => messageBoxService ?? (messageBoxService = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceCF>());
		#endregion

		/// <summary>
		/// A null or empty name returns null without logging, and an unknown name logs a warning
		/// before returning null, so callers simply stop on null.
		/// </summary>
		private IReport GetReport(string reportName)
		{
			if (string.IsNullOrEmpty(reportName))
			{
				return null;
			}

			var report = ReportItems.FindByReportName(reportName);
			if(report is null)
			{
				log.Warn($"Report '{reportName}' not found.");
				return null;
			}

			return report;
		}
	}
}
