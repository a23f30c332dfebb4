using System;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.Report
{
    /// <summary>
    /// The members the report designer uses to check and save a template.
    /// </summary>
    internal sealed partial class UnsavedReportTemplate
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(UnsavedReportTemplate));

        /// <summary>
        /// A template is valid while its source file exists.
        /// </summary>
        public bool IsValid
        {
            get { return this.FileExists; }
        }

        /// <summary>
        /// Gets the absolute path of the folder the template is copied to.
        /// </summary>
        public string WorkingDirectoryAbsolute
        {
            get { return this.Folder; }
        }

        /// <summary>
        /// Copies the template into its folder. A failure is logged and no exception is thrown.
        /// </summary>
        public bool TrySave()
        {
            try
            {
                this.FinishCreationProcess();
                return true;
            }
            catch (Exception exception)
            {
                logger.Error(string.Format("Error saving report template '{0}'.", this.FileName), exception);
                return false;
            }
        }
    }
}
