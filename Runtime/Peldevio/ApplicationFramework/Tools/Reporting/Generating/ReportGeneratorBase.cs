/*
 * Generates report files from templates through an Excel provider and places them in an output
 * folder. GenerateAndSave first resolves the template path from the offline report templates
 * directory and checks that the output folder exists. It then has the provider write to a random
 * file name in that folder and renames the file to a timestamped name, made FTP-friendly when the
 * system setting asks for it. If that rename throws an IOException, the file is moved to a random
 * name derived from the timestamped one instead. Generate skips all file handling and returns the
 * provider's result directly.
 */
using Core.Api.DI.PlatformFactory;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.IO;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.FilePath;
using Peldevio.ApplicationFramework.Interfaces.Reporting;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Reporting.Data;
using System;
using System.IO;

namespace Peldevio.ApplicationFramework.Tools.Reporting.Generating
{
    public class ReportGeneratorBase : IReportGenerator
    {
        private readonly FileHelperCF fileHelperCF;
        /// <summary>
        /// Obtained from the platform factory in the full constructor rather than passed in, so the
        /// parameterless constructor leaves it null, like the other dependencies.
        /// </summary>
        private readonly IFilePathLogic _filePathLogic;

        protected IFilePathLogic FilePathLogic => _filePathLogic;

        private IReportExcelProvider _reportExcelProvider;
        protected IReportExcelProvider ReportExcelProvider
        {
            get { return _reportExcelProvider; }
            set { _reportExcelProvider = value; }
        }

        private readonly ISettings _settings;
        protected ISettings Settings => _settings;

        public ReportGeneratorBase()
        {
        }

        public ReportGeneratorBase(
            ISettings settings,
            IReportExcelProvider excelProvider,
            FileHelperCF fileHelperCF)
        {
            _settings = settings;
            ReportExcelProvider = excelProvider;
            // Resolved through the global service container, so the container must be set up
            // before this constructor runs.
            _filePathLogic = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IFilePathLogic>();
            this.fileHelperCF = fileHelperCF;
        }

        /// <summary>
        /// Virtual so subclasses can change where templates are looked up; the base version joins
        /// the file name onto the folder resolved for FileDirectory.OfflineReportTemplates.
        /// </summary>
        protected virtual string PathToReportTemplate(string fileName)
        {
            String baseTemplatesFolder = FilePathLogic.GetTargetPathForFile(FileDirectory.OfflineReportTemplates, true, null);
            string fn = Path.Combine(baseTemplatesFolder, fileName);
            return fn;
        }

        /// <summary>
        /// Bundles the full template path with the destination folder and the template's bare file
        /// name, from which the timestamped output name is later built.
        /// </summary>
        IReportTemplatePathDetails TemplatePathDetails(IReport reportTemplate, string destinationFolderPath)
        {
            var details = new ReportTemplatePathDetails(PathToReportTemplate(reportTemplate.FileName))
            {
                DestinationFolderPath = destinationFolderPath,
                TemplateFilename = reportTemplate.FileName
            };

            return details;
        }

        public ReportGenerationOutcome GenerateAndSave(IReport templateReport, String outputFolderPath)
        {
            string resultFilename = default;
            IReportTemplatePathDetails pathDetails = TemplatePathDetails(templateReport, outputFolderPath);

            // The only check is that the directory exists; on failure nothing is generated and the
            // outcome carries the report name and the illegal-path text.
            if (IsOutputFolderPathValid(outputFolderPath) == false)
            {
                return new ReportGenerationErrorOutcome(templateReport.Name, TextsCF.ReportGenerationFailedIllegalPath, null);
            }

            // The provider writes to this temporary random name; the move below gives the file its
            // final name.
            var randomUniqueFileName = fileHelperCF.GetRandomFileName(outputFolderPath);

            // Exceptions thrown by the provider are not caught here and reach the caller.
            ReportExcelProvider.GenerateAndSave(pathDetails.TemplateFilePath, randomUniqueFileName);
            resultFilename = MoveResultToOutputFolder(pathDetails, outputFolderPath, randomUniqueFileName);

            // resultFilename already holds the destination path returned by the move.
            return new ReportGenerationOutcome(templateReport.Name, resultFilename, Path.Combine(outputFolderPath, resultFilename));
        }

        private string MoveResultToOutputFolder(IReportTemplatePathDetails pathDetails, string destinationFolderPath, string currentFileName)
        {
            // The name is built by the template details; when FTP-friendly names are enabled, it
            // is also passed through MakeFileNameFtpFriendly.
            var resultFileName = pathDetails.CreateTimeStampedFileName();
            if (Settings.SystemSettings.FtpServerFriendlyNamesEnabled)
            {
                resultFileName = FilePathLogic.MakeFileNameFtpFriendly(resultFileName);
            }

            string filePathDestination;

            try
            {
                filePathDestination = Path.Combine(destinationFolderPath, resultFileName);
                fileHelperCF.Move(currentFileName, filePathDestination);
            }
            catch (IOException)
            {
                // A second name is drawn at random, using the timestamped name plus an underscore
                // as prefix and its extension as suffix; an IOException from this second move is
                // not caught.
                filePathDestination = fileHelperCF.GetRandomFileName(
                    destinationFolderPath,
                    Path.GetFileName(resultFileName) + "_",
                    Path.GetExtension(resultFileName));

                fileHelperCF.Move(currentFileName, filePathDestination);
            }

            return filePathDestination;
        }

        /// <summary>
        /// Returns true only for an existing directory; Directory.Exists gives false for a null or
        /// empty path.
        /// </summary>
        private bool IsOutputFolderPathValid(string outputFolderPath)
        {
            if (!Directory.Exists(outputFolderPath))
            {
                return false;
            }

            return true;
        }

        #region IReportGenerator

        /// <summary>
        /// Explicit interface implementation that forwards to the public method, so both entry
        /// points behave the same.
        /// </summary>
        ReportGenerationOutcome IReportGenerator.GenerateAndSave(IReport templateReport, string outputFolderPath)
        {
            return GenerateAndSave(templateReport, outputFolderPath);
        }

        /// <summary>
        /// Calls the provider with only the template path, with no output folder, validation or
        /// rename; the type of the returned object depends on the provider.
        /// </summary>
        object IReportGenerator.Generate(IReport templateReport)
        {
            return ReportExcelProvider.Generate(PathToReportTemplate(templateReport.FileName));
        }
        #endregion
    }
}
