using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.FileLaunch
{
    /// <summary>
    /// Opens the documents shipped beside the program (in the "Rem" folder that holds the disclaimer,
    /// see VersionInfoViewModel.ShowDisclaimerText) in the viewer the system has for them.
    /// </summary>
    public class FileLaunchService : IFileLaunchService
    {
        private const string DocumentsFolder = "Rem";
        private const string ThirdPartyLicensesFile = "ThirdPartyLicenses.txt";
        private const string EulaDocumentationFile = "EulaDocumentation.txt";
        private const string DisclaimerFile = "Disclaimer.txt";

        private static readonly ILog Logger = LogManager.GetLogger(typeof(FileLaunchService));

        public void ShowThirdPartyLicenses()
        {
            Launch(ThirdPartyLicensesFile);
        }

        public void ShowEulaDocumentation()
        {
            Launch(EulaDocumentationFile);
        }

        public void ShowDisclaimer()
        {
            Launch(DisclaimerFile);
        }

        private static void Launch(string fileName)
        {
            string path = Path.Combine(Application.StartupPath, DocumentsFolder, fileName);
            if (!File.Exists(path))
            {
                Logger.WarnFormat("Document not found: {0}", path);
                return;
            }
            Process.Start(path);
        }
    }
}
