/*
 * Outcome records for report generation: the success form holds the report name, file name and an
 * optional full path, and the error form derives from it, keeps a message and passes an empty file
 * name.
 */
namespace Peldevio.ApplicationFramework.Interfaces.Reporting
{
    public class ReportGenerationOutcome
    {
        public string FileName { get; private set; }
        public string Name { get; private set; }
        /// <summary>
        /// A protected setter lets the error outcome assign the path after the base constructor
        /// runs.
        /// </summary>
        public string FullPath { get; protected set; }

        public ReportGenerationOutcome(string reportName, string fileName)
        {
            FileName = fileName;
            Name = reportName;
        }
        public ReportGenerationOutcome(string reportName, string fileName, string fullPath) 
            : this(reportName, fileName)
        {
            FullPath = fullPath;
        }
    }
    public class ReportGenerationErrorOutcome : ReportGenerationOutcome
    {
        public string Message { get; set; }

        public ReportGenerationErrorOutcome(string reportName, string message, string fullPath = null)
            : base(reportName, string.Empty)
        {
            Message = message;
            FullPath = fullPath;
        }
    }
}
