using System;
using System.IO;
using Core.Api.DI.PlatformFactory;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.FilePath;
using Peldevio.ApplicationFramework.Interfaces.Reporting;

namespace Peldevio.ApplicationFramework.Tools.Reporting.Data
{
    /// <summary>
    /// Encapsulates the behavior for a report template path and its files;
    /// </summary>
    public class ReportTemplatePathDetails : IReportTemplatePathDetails
    {
        #region Properties
        /// <summary>
        /// The destination file path where the source template file will be copied
        /// </summary>
        public virtual string DestinationFolderPath { get; set; }

        /// <summary>
        /// The file path of the template file under the selected template directory.
        /// </summary>
        protected virtual string TemplateFilePath { get; private set; }

        /// <summary>
        /// The file name of the template file under the selected template directory.
        /// </summary>
        public virtual string TemplateFilename { get; set; }

        /// <summary>
        /// Gets the <see cref="IFilePathLogic"/>.
        /// </summary>
        protected virtual IFilePathLogic FilePathLogic => filePathLogic ?? (filePathLogic = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IFilePathLogic>());

        /// <summary>
        /// The size of the source template file.
        /// </summary>
        protected virtual ulong TemplateFileSize
        {
            get
            {
                if (!File.Exists(this.TemplateFilePath)) return 0;

                var fileInfo = new FileInfo(this.TemplateFilePath);
                return (ulong)fileInfo.Length * 2; // GXLH B34135 - File size Memory check is inaccurate
            }
        }

        /// <summary>
        /// Gets a file name with a time stamp appended to it.
        /// The FilePathLogic will be used to get the formatted date time string.
        /// Sample output:
        /// "SampleWorksheetFile_2021_09_07_12_07_44.xlsx"
        /// </summary>
        protected virtual string TimeStampedFileName
            => $"{Path.GetFileNameWithoutExtension(this.TemplateFilename)}_{FilePathLogic.GetFileFormatedDateTimeString()}{Path.GetExtension(this.TemplateFilename)}";
        #endregion

        #region Fields
        private IFilePathLogic filePathLogic;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportTemplatePathDetails" /> class.
        /// </summary>
        public ReportTemplatePathDetails()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportTemplatePathDetails" /> class.
        /// </summary>
        /// <param name="templateFilePath">The path of the template file under the selected report.</param>
        public ReportTemplatePathDetails(string templateFilePath) : this()
        {
            this.TemplateFilePath = templateFilePath;
        }
        #endregion

        #region Methods

        /// <summary>
        /// IReportTemplatePathDetails - Gets or sets the file name of the selected template file.
        /// </summary>
        string IReportTemplatePathDetails.TemplateFilename { get => this.TemplateFilename; set => this.TemplateFilename = value; }

        /// <summary>
        /// IReportTemplatePathDetails - Gets or sets the file path including the file name of the selected template file.
        /// </summary>
        string IReportTemplatePathDetails.TemplateFilePath { get => this.TemplateFilePath; set => this.TemplateFilePath = value; }

        /// <summary>
        /// IReportTemplatePathDetails - Creates a new file name with a time stamp.
        /// </summary>
        /// <returns>A time stamped file name.</returns>
        string IReportTemplatePathDetails.CreateTimeStampedFileName() => this.TimeStampedFileName;

        /// <summary>
        /// IReportTemplatePathDetails - Gets the size of the template file.
        /// </summary>
        ulong IReportTemplatePathDetails.TemplateFileSize => this.TemplateFileSize;
        #endregion
    }
}
