using System;
using System.IO;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.Report
{
    /// <summary>
    /// A report that has been flagged for deletion.
    /// </summary>
    internal sealed class ReportFlaggedForDeletion
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ReportFlaggedForDeletion));
        private readonly string workingDirectoryAbsolute;
        private readonly string reportFileName;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportFlaggedForDeletion"/> class.
        /// </summary>
        /// <param name="workingDirectoryAbsolute">Absolute Path to the working directory.</param>
        /// <param name="reportFileName">Name of the report file.</param>
        public ReportFlaggedForDeletion(string workingDirectoryAbsolute, string reportFileName)
        {
            this.reportFileName = reportFileName;
            this.workingDirectoryAbsolute = workingDirectoryAbsolute;
        }

        /// <summary>
        /// Gets the absolute path to the working directory.
        /// </summary>
        public string WorkingDirectoryAbsolute
        {
            get
            {
                return this.workingDirectoryAbsolute;
            }
        }

        /// <summary>
        /// Gets the report file name.
        /// </summary>
        public string ReportFileName
        {
            get
            {
                return this.reportFileName;
            }
        }

        /// <summary>
        /// Delete the report file on disk. Failure to delete the file will be logged and no exception will be thrown.
        /// </summary>
        public void Delete()
        {
            // The file is looked up under the working directory captured at flag time, not the
            // current project folder.
            var reportFileInfo = new FileInfo(System.IO.Path.Combine(this.workingDirectoryAbsolute, this.reportFileName));
            // A file that is already gone counts as deleted, and nothing is logged.
            if (!reportFileInfo.Exists)
            {
                return;
            }

            // Any failure is logged and swallowed, so one file that cannot be deleted does not
            // stop the deletion of the others during save.
            try
            {
                reportFileInfo.Delete();
            }
            catch (Exception exception)
            {
                logger.Error(
                    "Error deleting file while saving TrendDatasource Files. '{0}'",
                    exception);
            }
        }
    }
}
