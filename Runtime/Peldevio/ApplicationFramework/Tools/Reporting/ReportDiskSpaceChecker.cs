/*
 * Checks whether a report's destination folder lacks free space for its template, by finding the
 * template in the report template folder and asking the file path logic about free space.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.FilePath;
using Peldevio.ApplicationFramework.Interfaces.Reporting;
using Peldevio.ApplicationFramework.Tools.Reporting.Data;
using System.IO;

namespace Peldevio.ApplicationFramework.Tools.Reporting
{
	public class ReportDiskSpaceChecker
	{
		private readonly IFilePathLogic m_FilePathLogic;

		public ReportDiskSpaceChecker(IFilePathLogic filePathLogic)
		{
			m_FilePathLogic = filePathLogic;
		}

		public virtual bool ThereIsNotEnoughDiskSpaceForReport(IReport report, string destinationPath)
		{
			// Combines the template's full path with the caller's destination, and the size check
			// reads both values from these details.
			var pathDetails = new ReportTemplatePathDetails(GetTemplateFilePath(report.FileName)) { DestinationFolderPath = destinationPath };

			return IsNotEnoughDiskSpace(pathDetails);
		}

		private bool IsNotEnoughDiskSpace(IReportTemplatePathDetails pathDetails)
		{
			// Negates the free-space check, so true means space is short.
			return !m_FilePathLogic.IsThereEnoughFreeDiskSpace(pathDetails.DestinationFolderPath, pathDetails.TemplateFileSize);
		}

		protected virtual string GetTemplateFilePath(string fileName)
		{
			// Appends the report's file name to the report template source folder.
			return Path.Combine(m_FilePathLogic.GetSourcePathForFile(FileDirectory.ReportTemplateFilesFolder, null), fileName);
		}
	}
}
