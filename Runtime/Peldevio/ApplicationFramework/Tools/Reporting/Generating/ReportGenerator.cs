/*
 * Produces a saved Excel report on Windows CE. The template named by the report is located in the
 * templates folder, and the Excel provider fills a copy saved under a random .xlsx name in the
 * output folder. That file is then moved to a timestamped name. A missing output folder gives an
 * error outcome, while provider failures propagate to the caller. The file path logic always comes
 * from the service container.
 */
using System.IO;
using Core.Api.DI.PlatformFactory;
using Core.Api.GlobalReference;
using Core.Api.Platform;
using Core.Api.Service;
using log4net;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.IO;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.FilePath;
using Peldevio.ApplicationFramework.Interfaces.Reporting;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Reporting.Data;
using Peldevio.ApplicationFramework.Tools.Reporting.Generating.Excel;
namespace Peldevio.ApplicationFramework.Tools.Reporting.Generating
{
	[PlatformFactory(typeof(ReportGenerator), typeof(IReportGenerator))]
	[PlatformFactoryUsage(TargetPlatform.WindowsCE, CpuArchitecture.All)]
	public class ReportGenerator : IReportGenerator
	{
		private readonly FileHelperCF _fileHelperCF;
		private readonly IFilePathLogic _filePathLogic;
		private IReportExcelProvider _excelProvider;
		private readonly ISettings _settings;

		protected IFilePathLogic FilePathLogic => _filePathLogic;
		protected IReportExcelProvider ReportExcelProvider { get => _excelProvider; set => _excelProvider = value; }
		protected ISettings Settings => _settings;

		/// <summary>
		/// Default wiring: global settings, the OpenXML provider with a query resolver over the
		/// global reference service, and a new file helper.
		/// </summary>
		public ReportGenerator()
			:this(GlobalsBase.Instance,
				 new ReportExcelProvider(new ExcelQueryResolver(new ExcelQueryResult(),
												   ServiceContainerCF.GetService<IGlobalReferenceService>())),
				 new FileHelperCF())
		{ }

		public ReportGenerator(ISettings settings,IReportExcelProvider excelProvider, FileHelperCF fileHelperCF)
		{
			_settings = settings;
			_filePathLogic = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IFilePathLogic>();
			ReportExcelProvider = excelProvider;
			_fileHelperCF = fileHelperCF;
		}

		/// <summary>
		/// Virtual so a subclass can look templates up elsewhere; by default it joins the templates
		/// folder with the report's file name.
		/// </summary>
		protected virtual string PathToReportTemplate(string fileName)
		{
			var templatesFolderPath = FilePathLogic.GetTargetPathForFile(FileDirectory.Templates);
			return Path.Combine(templatesFolderPath, fileName);
		}

		private IReportTemplatePathDetails CreateReportTemplateDetails(IReport templateReport, string outputFolderPath)
		{
			var path = PathToReportTemplate(templateReport.FileName);
			var reportPathDetails = new ReportTemplatePathDetails(path)
			{
				DestinationFolderPath = outputFolderPath,
				TemplateFilename = templateReport.FileName,
			};
			return reportPathDetails;
		}

		/// <summary>
		/// Nothing is written when the output folder does not exist. Otherwise the filled report
		/// first goes to a random temporary name in that same folder, so the final step is a move
		/// within one directory.
		/// </summary>
		public ReportGenerationOutcome GenerateAndSave(IReport templateReport, string outputFolderPath)
		{
			var reportPathDetails = CreateReportTemplateDetails(templateReport, outputFolderPath);
			if (!IsFolderPathValid(outputFolderPath))
			{
				return new ReportGenerationErrorOutcome(
					templateReport.Name,
					TextsCF.ReportGenerationFailedIllegalPath);
			}
			var tempFileName = _fileHelperCF.GetRandomFileName(outputFolderPath, string.Empty, ".xlsx");
			ReportExcelProvider.GenerateAndSave(reportPathDetails.TemplateFilePath, tempFileName);
			var saveName = SaveFile(reportPathDetails, outputFolderPath, tempFileName);
			return new ReportGenerationOutcome(templateReport.Name, saveName, Path.Combine(outputFolderPath, saveName));
		}

		/// <summary>
		/// Moves the temporary file to the timestamped name, made FTP-friendly when the system
		/// setting asks for it, and returns the combined destination path. On IOException it uses a
		/// random name built from the base name plus an underscore, keeping the extension:
		/// 'Sales.xlsx' gives the prefix 'Sales_' and '.xlsx'. A second failure propagates.
		/// </summary>
		private string SaveFile(IReportTemplatePathDetails reportPathDetails, string outputFolderPath, string tempFileName)
		{
			var fileName = reportPathDetails.CreateTimeStampedFileName();
			if (Settings.SystemSettings.FtpServerFriendlyNamesEnabled)
				fileName = FilePathLogic.MakeFileNameFtpFriendly(fileName);

			string destinationPath;
			try
			{
				destinationPath = Path.Combine(outputFolderPath, fileName);
				_fileHelperCF.Move(tempFileName, destinationPath);
			}
			catch (IOException)
			{
				destinationPath = _fileHelperCF.GetRandomFileName(
					outputFolderPath, Path.GetFileNameWithoutExtension(fileName) + "_", Path.GetExtension(fileName));
				_fileHelperCF.Move(tempFileName, destinationPath);
			}
			return destinationPath;
		}

		private bool IsFolderPathValid(string folderPath)
		{
			return Directory.Exists(folderPath);
		}

		ReportGenerationOutcome IReportGenerator.GenerateAndSave(IReport templateReport, string outputFolderPath)
		{
			return GenerateAndSave(templateReport, outputFolderPath);
		}

		/// <summary>
		/// Delegates with the resolved template path; the ReportExcelProvider shown here throws
		/// NotSupportedException for this call.
		/// </summary>
		object IReportGenerator.Generate(IReport templateReport)
		{
			return ReportExcelProvider.Generate(PathToReportTemplate(templateReport.FileName));
		}
	}
}
