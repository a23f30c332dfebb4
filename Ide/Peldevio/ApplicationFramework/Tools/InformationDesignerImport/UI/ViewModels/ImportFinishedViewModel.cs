/*
 * Holds what the dialog shown at the end of an import displays: whether the conversion failed, the
 * counts of errors, warnings and informations, and the log file path, all set from outside through
 * plain properties. The icon and result message are derived from the failure flag on each read.
 * OnLeftCommand opens the log file and OpenLogFolderCommand opens the folder that contains it,
 * both through Process.Start, so LogFile must be set before either is used.
 */
using Peldevio.ApplicationFramework.Tools.Serialization;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.UI.ViewModels
{
    using System.Windows.Input;
    using System.Windows.Media;

    using Common.Commands;
    using Common.HarrisStyleDialog;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Interfaces;
    using ProjectManager.ProjectExplorer;
    using Resources.Texts;
    using System.Windows;
    using System.Diagnostics;
    using System.IO;
    using System;

    public sealed class ImportFinishedViewModel : HarrisDialogViewModel
    {
        private readonly ImageSource conversionSuccessImageSource;
        private readonly ImageSource conversionFailedImageSource;
        private bool conversionFailed;
        private int numberOfErrors;
        private int numberOfWarnings;
        private int numberOfInformations;
        private string logFile;
        private readonly ICommand openLogFolderCommand;

        /// <summary>
        /// Resolves the brand service lazily from the service container and passes it to the other
        /// constructor.
        /// </summary>
        public ImportFinishedViewModel()
            :this(ServiceContainerCF.GetServiceLazy<IBrandServiceIde>())
        {

        }

        public ImportFinishedViewModel(ILazy<IBrandServiceIde> brandService) : base(brandService)
        {         
            // Both images are loaded once here, so ConversionResultIcon only picks one of them on
            // each read.
            this.conversionSuccessImageSource = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"pack://application:,,,/Resources/Images/Done.png"));
            this.conversionFailedImageSource = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"pack://application:,,,/Resources/Images/Failed.png"));
            
            SubTitle = string.Empty;
            MainTitle = TextsIde.InformationDesignerImport;
            openLogFolderCommand = new DelegateCommand(OpenLogFolder, null);

            CancelText = TextsIde.InformationDesignerImportFinishedOpenLog;
        }

        protected override void OnLeftCommand()
        {
            // LogFile must already be set; a null path makes Process.Start throw.
            Process.Start(LogFile);
        }

        /// <summary>
        /// Closing the window with X is handled as a confirmation, not as a cancel.
        /// </summary>
        protected override void OnCancelByXCommand()
        {
            this.OnConfirmCommand();
        }

        public bool HasConversionFailed
        {
            get { return this.conversionFailed; }
            set { this.conversionFailed = value; }
        }

        public ImageSource ConversionResultIcon
        {
            get
            {
                // Reads the failure flag on every get, so the icon follows HasConversionFailed
                // without being stored separately.
                return !this.HasConversionFailed ? this.conversionSuccessImageSource : this.conversionFailedImageSource;
            }
        }

        public string ConversionResultMessage
        {
            get
            {
                return !this.HasConversionFailed ? TextsIde.InformationDesignerImportFinishedSuccess : TextsIde.InformationDesignerImportFinishedFail;
            }
        }

        public int NumberOfErrors
        {
            get { return this.numberOfErrors; }
            set { this.numberOfErrors = value; }
        }

        public int NumberOfWarnings
        {
            get { return this.numberOfWarnings; }
            set { this.numberOfWarnings = value; }
        }

        public int NumberOfInformations
        {
            get { return this.numberOfInformations; }
            set { this.numberOfInformations = value; }
        }

        public string LogFile
        {
            get { return this.logFile; }
            set { this.logFile = value; }
        }

        public string LogFolder
        {
            get
            {
                // Example: a LogFile of C:\Logs\import.log gives C:\Logs, and appending the
                // separator gives C:\Logs\ on Windows.
                var logFilePath = Path.GetDirectoryName(LogFile);
                var separator = Path.DirectorySeparatorChar;
                return logFilePath + separator;
            }
        }

        public ICommand OpenLogFolderCommand
        {
            get { return this.openLogFolderCommand; }
        }

        /// <summary>
        /// Runs when OpenLogFolderCommand executes and opens the directory of LogFile rather than
        /// the file itself.
        /// </summary>
        private void OpenLogFolder()
        {
            Process.Start(LogFolder);
        }
    }
}
