/*
 * Resolves a document path to a file that exists on the device, then checks it before loading.
 * CheckAndCorrectRuntimePath finds the actual file and VerifyValidFile takes its result. The two
 * source flags from PdfViewerBase decide which folders are searched. Every failure ends in an
 * empty path or a false result, and VerifyValidFile shows the user a translated message box.
 */
using System.IO;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.PdfViewer
{
    /// <summary>
    /// Model of PdfViewer for WinCE
    /// </summary>
    public abstract class PdfViewerCFBase : PdfViewerBase
    {
        /// <summary>
        /// Search order: the path as given, then StartupPath\PdfViewer\Content, then the external
        /// storage card. Only the file name of the input is kept for the fallbacks, so
        /// "\Docs\manual.pdf" can resolve to "&lt;startup&gt;\PdfViewer\Content\manual.pdf". An
        /// empty string means no file was found.
        /// </summary>
        protected string CheckAndCorrectRuntimePath(string path)
        {
            if (File.Exists(path))
            {
                // nothing needs to be done
                return path;
            }

            var filename = Path.GetFileName(path);
            // A path ending in a separator has no file name, so no fallback folder can be
            // searched.
            if (string.IsNullOrEmpty(filename))
            {
                return string.Empty;
            }

            var subdir = Path.Combine(PeldevioApplication.StartupPath, @"PdfViewer\Content");
            // The content folder is searched whenever project files are chosen or the card is not
            // chosen, so it is the default source.
            if ((UseProjectFilesAsSource || !UseExternalCFcardAsSource))
            {
                var possibleFullFilename = Path.Combine(subdir, filename);
                if (File.Exists(possibleFullFilename))
                {
                    return possibleFullFilename;
                }
            }

            if (UseExternalCFcardAsSource)
            {
                path = Path.Combine(TerminalHelper.ExternalStorageCardPath, filename);
                if (File.Exists(path))
                {
                    return path;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Expects the output of CheckAndCorrectRuntimePath. The extension test is on m_FileName,
        /// and ".pdf" must match exactly.
        /// </summary>
        protected bool VerifyValidFile(string fullFilePath)
        {
            if (string.IsNullOrEmpty(fullFilePath))
            {
                MessageBox.Show(string.Format(TextsCF.FileDoesNotExist.GetTranslation(), m_FileName), TextsCF.ErrorLoadingFile.GetTranslation());
                return false;
            }
            if (Path.GetExtension(m_FileName) != ".pdf")
            {
                MessageBox.Show(string.Format(TextsCF.FileIsNotAPDF.GetTranslation(), m_FileName), TextsCF.ErrorLoadingFile.GetTranslation());
                return false;
            }
            return true;
        }
    }
}
