/*
 * Holds a template file that is to be placed under a target folder, keeping its original file
 * name. FinishCreationProcess copies the original into the folder unless a file of that name is
 * already there or the target path equals the source.
 */
using System.IO;

namespace Peldevio.ApplicationFramework.Tools.Report
{
    internal sealed partial class UnsavedReportTemplate
    {
        #region Contructor

        public UnsavedReportTemplate(string file, string folder)
        {
            this.originalFile = file;

            //the file name remains the same
            this.fileName = new FileInfo(file).Name;

            this.folder = folder;
        }

        #endregion

        #region Property

        #region FileName

        public string FileName
        {
            get { return this.fileName; }
        }

        #endregion

        #region Folder

        public string Folder
        {
            get { return this.folder; }
        }

        #endregion

        #region FileExists

        public bool FileExists
        {
            // Checks the source file, not the copy in the target folder.
            get { return File.Exists(this.originalFile); }
        }

        #endregion

        #endregion

        #region Public Method

        public void FinishCreationProcess()
        {
            // With folder "D:\p" and file name "a.rpt" the target is "D:\p\a.rpt".
            string newFile = Path.Combine(this.folder, this.fileName);

            // An existing target is left alone, and a source equal to the target string is not
            // copied onto itself.
            if (!File.Exists(newFile))
            {
                if (!this.originalFile.Equals(newFile))
                {
                    File.Copy(this.originalFile, newFile, true);
                }
            }
        }

        #endregion

        #region Field
        
        private readonly string originalFile;

        private readonly string folder;

        private readonly string fileName;

        #endregion
    }
}
