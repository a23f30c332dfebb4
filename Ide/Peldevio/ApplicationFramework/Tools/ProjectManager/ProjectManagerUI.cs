/*
 * Provides the dialogs and questions that a project manager needs: yes/no/cancel prompts, the
 * open, save-as, import and export file dialogs, rename prompts, and the windows for expanding and
 * backing up compressed projects. Paths the user picks are not returned by the Show methods.
 * Callers read them afterwards from properties such as SaveAsFilename, ImportFilenames or
 * ExportProjectFolderPath. Each file dialog is built once on first use and then reused, so its
 * FileName, InitialDirectory and Multiselect stay set from one call to the next. Services come
 * from the service container when first needed. Every interface member is implemented explicitly
 * and forwards to a protected virtual member that a derived class can override.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    using log4net;
    using Peldevio.ApplicationFramework.Common.Constants;
    using Peldevio.ApplicationFramework.Common.TypeConverters;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using Peldevio.ApplicationFramework.Tools.Extensions;
    using Peldevio.ApplicationFramework.Tools.MessageBox;
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Forms;
    using IWindowService = Peldevio.ApplicationFramework.Interfaces.WindowManagement.IWindowService;

    /// <summary>
    /// Derives from a WinForms Control but opens WinForms dialogs, WPF dialogs and message-box
    /// service dialogs.
    /// </summary>
    public class ProjectManagerUI : System.Windows.Forms.Control, IProjectManagerUI
    {

        /// <summary>
        /// Created on first use by DirectoryHelperInstance; here it only checks whether an expand
        /// destination already holds files.
        /// </summary>
        private DirectoryHelper directoryHelper;

        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(ProjectManagerUI));

        /// <summary>
        /// Either assigned through the setter or fetched from the container on the first get;
        /// ShowExportProjectDialog reads its Project.Name.
        /// </summary>
        private IProjectManager projectManager;

        private IMessageBoxServiceIde messageBoxService;

        private WPFToCFBrushConverter brushConverter;

        /// <summary>
        /// Resolved only when the export dialog needs the main window as its owner.
        /// </summary>
        private readonly Core.Api.Utilities.ILazy<IWindowService> windowService;

        /// <summary>
        /// Filter is changed for a single call in ShowImportFileDialog; Multiselect is turned on
        /// there and never turned off.
        /// </summary>
        private readonly Lazy<OpenFileDialog> importFileDialog;

        private readonly Lazy<OpenFileDialog> openProjectFileDialog;

        private readonly Lazy<SaveFileDialog> saveAsFileDialog;

        /// <summary>
        /// A WPF dialog, unlike the other three WinForms dialogs, so ShowDialog returns a nullable
        /// bool instead of a DialogResult.
        /// </summary>
        private readonly Lazy<Microsoft.Win32.SaveFileDialog> exportProjectFileDialog;

        private IProjectTreeItem projectRootTreeItem;

        public IProjectManager ProjectManager
        {
            get
            {
                // The check is on null, so assigning null through the setter makes the next get
                // fetch from the container again.
                if (this.projectManager is null)
                {
                    this.projectManager = Core.Api.Service.ServiceContainerCF.GetService<IProjectManager>();
                }
                return this.projectManager;
            }
            set
            {
                this.projectManager = value;
            }
        }

        public IMessageBoxServiceIde MessageBoxService
        {
            get
            {
                if (this.messageBoxService is null)
                {
                    this.messageBoxService = Core.Api.Service.ServiceContainerCF.GetService<IMessageBoxServiceIde>();
                }
                return this.messageBoxService;
            }
        }

        public WPFToCFBrushConverter WPFToCFBrushConverter
        {
            get
            {
                if (this.brushConverter is null)
                {
                    this.brushConverter = new WPFToCFBrushConverter(null);
                }
                return this.brushConverter;
            }
        }

        protected virtual IProjectTreeItem ProjectRootTreeItem
        {
            get
            {
                return this.projectRootTreeItem;
            }
            set
            {
                this.projectRootTreeItem = value;
            }
        }

        protected virtual string ImportFilename
        {
            get
            {
                // Reading this creates the dialog if it was never shown, and then returns its
                // empty default FileName.
                return this.importFileDialog.Value.FileName;
            }
        }

        protected virtual string[] ImportFilenames
        {
            get
            {
                // Holds every selected file, because ShowImportFileDialog always enables
                // Multiselect.
                return this.importFileDialog.Value.FileNames;
            }
        }

        protected virtual string SaveAsFilename
        {
            get
            {
                try
                {
                    // Places the project in a subfolder named after the file. For example,
                    // C:\Work\Plant.proj gives fileName Plant.proj, projectFolderName Plant and
                    // the result C:\Work\Plant\Plant.proj.
                    string fileName = Path.GetFileName(this.saveAsFileDialog.Value.FileName);
                    string projectFolderName = System.IO.Path.GetFileNameWithoutExtension(this.saveAsFileDialog.Value.FileName);
                    return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(this.saveAsFileDialog.Value.FileName), projectFolderName, fileName);
                }
                catch (Exception exception)
                {
                    // An exception from any Path call is shown to the user, and the property then
                    // returns the empty string, so callers must treat empty as "no usable path".
                    this.MessageBoxService.Show(exception.Message, TextsIde.InvalidProjectPath);
                }
                return string.Empty;
            }
        }

        protected virtual string ExportProjectFolderPath
        {
            get
            {
                return this.exportProjectFileDialog.Value.FileName;
            }
        }

        protected virtual string OpenFileName
        {
            get
            {
                return this.openProjectFileDialog.Value.FileName;
            }
        }

        /// <summary>
        /// Resolves the window service lazily from the container; the other constructor lets a
        /// caller supply its own.
        /// </summary>
        public ProjectManagerUI() : this(Core.Api.Service.ServiceContainerCF.GetServiceLazy<IWindowService>())
        {
        }

        public ProjectManagerUI(Core.Api.Utilities.ILazy<IWindowService> windowService)
        {
            this.windowService = windowService;
            // Only the factories are stored here, so no dialog object exists until a property or
            // Show method first touches Value.
            this.openProjectFileDialog = new Lazy<OpenFileDialog>(() => new OpenFileDialog()
            {
                Filter = FileDialogFilters.ProjectFilesIncludingCompressedFiles
            });
            this.saveAsFileDialog = new Lazy<SaveFileDialog>(() => new SaveFileDialog()
            {
                Filter = FileDialogFilters.ProjectFiles,
                OverwritePrompt = true
            });
            this.importFileDialog = new Lazy<OpenFileDialog>(() => new OpenFileDialog()
            {
                Filter = FileDialogFilters.DesignerImportFiles
            });
            // CheckFileExists and CheckPathExists are false so a new archive name in any folder is
            // accepted; AddExtension appends the filter's extension when the user types none.
            this.exportProjectFileDialog = new Lazy<Microsoft.Win32.SaveFileDialog>(() => new Microsoft.Win32.SaveFileDialog()
            {
                CheckPathExists = false,
                AddExtension = true,
                CheckFileExists = false,
                Filter = "ZIP-Datei | *.zip | All Files |*.*"
            });
        }

        private void ShowWarning(string message)
        {
            // Uses GetServiceSafe rather than the MessageBoxService property, so when no service
            // is registered the warning is dropped silently; both callers still write it to the
            // log.
            var messageBoxService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();
            if (messageBoxService is null)
            {
                return;
            }
            messageBoxService.Show(message, TextsIde.Warning);
        }

        protected virtual IProjectSettings ShowNewProjectWizardInfoDialog(bool import)
        {
            // Looked up on every call. When it is missing the user is told and null is returned,
            // so callers must handle null settings.
            var wizardService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<ICreateNewProjectWizardService>();
            if (wizardService != null)
            {
                return wizardService.ShowCreateNewProjectWizard(import);
            }
            this.MessageBoxService.Show(TextsIde.TheICreateNewProjectWizardServiceIsNotRegistered);
            return null;
        }

        protected virtual DialogResult ShowSaveProjectQuestion()
        {
            // Cancel is passed as the default result, and Convert maps the framework's result to a
            // WinForms DialogResult.
            return this.MessageBoxService.Show(TextsIde.TheProjectHasChangedDoYouWantToSaveTheProject, TextsIde.SaveProject, PeldevioMessageBoxButtons.YesNoCancel, PeldevioMessageBoxIcon.Question, PeldevioDialogResult.Cancel).Convert();
        }

        protected virtual DialogResult ShowSaveAsDialog(string filename, string directoryPath)
        {
            // An empty directoryPath leaves whatever InitialDirectory the reused dialog already
            // had.
            if (!string.IsNullOrEmpty(directoryPath))
            {
                this.saveAsFileDialog.Value.InitialDirectory = directoryPath;
            }
            this.saveAsFileDialog.Value.FileName = filename;
            return this.saveAsFileDialog.Value.ShowDialog();
        }

        protected virtual DialogResult ShowExportProjectDialog(string directoryPath)
        {
            bool? showDialog;
            // The project name is used only when no earlier export left a FileName;
            // ResetExportFilename clears it so that the project name is used again. This line
            // needs ProjectManager.Project to be non-null.
            if (string.IsNullOrWhiteSpace(this.exportProjectFileDialog.Value.FileName))
            {
                this.exportProjectFileDialog.Value.FileName = this.ProjectManager.Project.Name;
            }
            // For example, with FileName D:\Out\Plant.zip and an existing C:\Exports, the dialog
            // opens in C:\Exports with Plant.zip. Stripping the directory stops the old full path
            // from overriding InitialDirectory. A directoryPath that is given but does not exist
            // changes nothing.
            if (!string.IsNullOrEmpty(directoryPath))
            {
                if (System.IO.Directory.Exists(directoryPath))
                {
                    this.exportProjectFileDialog.Value.InitialDirectory = directoryPath;
                    this.exportProjectFileDialog.Value.FileName = System.IO.Path.GetFileName(this.exportProjectFileDialog.Value.FileName);
                }
            }
            else
            {
                this.exportProjectFileDialog.Value.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }
            // Shown modally and owned by the main window; this is the first point at which the
            // lazy window service is resolved.
            showDialog = this.exportProjectFileDialog.Value.ShowDialog(this.windowService.Value.MainWindow);
            // Only an explicit true counts as OK; both false and null map to Cancel.
            if (!(showDialog.GetValueOrDefault() == true & showDialog.HasValue))
            {
                return DialogResult.Cancel;
            }
            return DialogResult.OK;
        }

        protected virtual DialogResult ShowImportFileDialog(bool onlyNonScreenFiles)
        {
            if (onlyNonScreenFiles)
            {
                this.importFileDialog.Value.Filter = FileDialogFilters.NonScreenDesignerImportFiles;
            }
            this.importFileDialog.Value.Multiselect = true;
            DialogResult dialogResult = this.importFileDialog.Value.ShowDialog();
            this.importFileDialog.Value.Filter = FileDialogFilters.DesignerImportFiles;
            return dialogResult;
        }

        protected virtual DialogResult ShowGetInvalidNameDialog(string oldName, string nameSuggestion, string errorMessage, out string newName)
        {
            // The error text and the request for a new name are placed on separate lines of the
            // description.
            var viewModel = new RenameDialogViewModel()
            {
                OldName = oldName,
                NewName = nameSuggestion,
                InformationDescription = errorMessage + "\n" + TextsIde.PleaseEnterANewName,
                DialogTitle = TextsIde.Rename
            };
            var success = this.MessageBoxService.ShowWpfDialog(new RenameDialogView(viewModel));
            // On cancel the out value falls back to the suggestion rather than any edit the user
            // made, so newName is always assigned.
            newName = success ? viewModel.NewName : nameSuggestion;
            return success ? DialogResult.OK : DialogResult.Cancel;
        }

        /// <summary>
        /// Same flow as ShowGetInvalidNameDialog, but it shows a fixed information text instead of
        /// a caller-supplied error.
        /// </summary>
        protected virtual DialogResult ShowGetNewNameDialog(string oldName, string nameSuggestion, out string newName)
        {
            var viewModel = new RenameDialogViewModel()
            {
                OldName = oldName,
                NewName = nameSuggestion,
                InformationDescription = TextsIde.NewNameInformationText,
                DialogTitle = TextsIde.Rename
            };
            var success = this.MessageBoxService.ShowWpfDialog(new RenameDialogView(viewModel));
            newName = success ? viewModel.NewName : nameSuggestion;
            return success ? DialogResult.OK : DialogResult.Cancel;
        }

        protected virtual DialogResult ShowOpenProjectDialog()
        {
            return this.openProjectFileDialog.Value.ShowDialog();
        }

        protected virtual DialogResult ShowReloadProjectQuestion()
        {
            return this.MessageBoxService.Show(TextsIde.DoYouWantToReloadProjectFromFileChangesWillBeLost, TextsIde.ReloadProject, PeldevioMessageBoxButtons.OKCancel, PeldevioMessageBoxIcon.Question, PeldevioDialogResult.Cancel).Convert();
        }

        protected virtual void ShowUserMultipleProjectItemsNotAllowed()
        {
            string message = TextsIde.ProjectDoesNotAllowMultipleProjectItemsOfThisType;
            this.ShowWarning(message);
            Log.Warn(message);
        }

        /// <summary>
        /// Shows the expand window again and again until the user either cancels or picks an empty
        /// destination folder. Values entered on the previous pass are filled back in on the next
        /// pass, and errorMessage is shown unchanged every time. The method returns true only
        /// through the break, after the folder check passes.
        /// </summary>
        protected virtual bool ShowExpandCompressedProjectDialog(string compressedProjectFilePath, ref string destinationFolderPath, ref string decryptionPassword, string errorMessage)
        {
            var success = false;
            while (true)
            {
                // A fresh window on each pass, because a WPF window cannot be shown again once it
                // has closed.
                var expandingProjectsDialog = new ExpandCompressedProjectDialogWindow();
                expandingProjectsDialog.CompressedProjectFilePath = compressedProjectFilePath;
                expandingProjectsDialog.ErrorMessage = errorMessage;

                if (!string.IsNullOrEmpty(destinationFolderPath))
                {
                    expandingProjectsDialog.SelectedFolderPath = destinationFolderPath;
                }

                if(!string.IsNullOrEmpty(decryptionPassword))
                {
                    expandingProjectsDialog.Password = decryptionPassword;
                }

                bool? result = expandingProjectsDialog.ShowDialog();
                if (!(result.GetValueOrDefault() == true & result.HasValue))
                {
                    // Cancelling on a later pass returns false, but the ref parameters keep the
                    // folder and password from the pass that was rejected before.
                    return false;
                }

                // The ref values are updated before the folder check, so a rejected folder is both
                // filled back in on the next pass and visible to the caller.
                destinationFolderPath = expandingProjectsDialog.SelectedFolderPath;

                decryptionPassword = expandingProjectsDialog.Password;

                // Check if the selected destination folder is empty
                if (!this.DirectoryHelperInstance.ContainsAnyFiles(destinationFolderPath))
                {
                    success = true;
                }
                else
                {
                    // The rejected path is put into the error text, and the loop then shows the
                    // window again.
                    this.MessageBoxService.Show(string.Format(TextsIde.DestinationFolderContainsFilesSelectEmptyFolder, destinationFolderPath), TextsIde.Error);
                    success = false;
                }

                if (success)
                {
                    break;
                }
            }

            return true;
        }

        /// <summary>
        /// Fills the dialog with the directory of defaultFilePath and, on confirm, returns the
        /// chosen archive path and password. On cancel, backupProjectFilePath still holds that
        /// directory string and encryptionPassword stays empty.
        /// </summary>
        protected virtual bool ShowBackupProjectDialog(string defaultFilePath, out string backupProjectFilePath, out string encryptionPassword)
        {
            var backupProjectDialog = new BackupProjectDialogWindow();
            var viewModel = backupProjectDialog.DataContext as BackupProjectDialogWindowViewModel;
            backupProjectFilePath = GetBackupProjectFilePath(defaultFilePath);

            encryptionPassword = string.Empty;

            // Set initial folder and filename.
            if (viewModel != null && !backupProjectFilePath.IsNullOrEmpty())
            {
                viewModel.ZipFilePath = backupProjectFilePath;
            }

            if (!this.MessageBoxService.ShowWpfDialog(backupProjectDialog))
            {
                return false;
            }

            backupProjectFilePath = backupProjectDialog.SelectedFilePath;
            encryptionPassword = backupProjectDialog.Password;

            return true;
        }

        private static string GetBackupProjectFilePath(string filePath)
        {
            // For example, C:\Work\Plant\Plant.proj gives C:\Work\Plant\ with a trailing
            // separator, so the dialog sees a folder and no file name; null or empty gives the
            // empty string.
            return filePath.IsNullOrEmpty() ? string.Empty : System.IO.Path.GetDirectoryName(filePath) + @"\";
        }

        /// <summary>
        /// Same create-once-on-first-use pattern as the service properties, but a new object is
        /// built here instead of using the container.
        /// </summary>
        private DirectoryHelper DirectoryHelperInstance
        {
            get
            {
                if (this.directoryHelper is null)
                {
                    this.directoryHelper = new DirectoryHelper();
                }
                return this.directoryHelper;
            }
        }

        private void ResetExportFilename()
        {
            // Null, not empty, and IsNullOrWhiteSpace in ShowExportProjectDialog treats both the
            // same way.
            this.exportProjectFileDialog.Value.FileName = null;
        }

        /// <summary>
        /// The explicit implementations below all forward to the protected virtual members above,
        /// so an override in a derived class also changes what callers through the interface see.
        /// </summary>
        string Peldevio.ApplicationFramework.Interfaces.IProjectManagerUI.ImportFilename
        {
            get
            {
                return this.ImportFilename;
            }
        }

        string[] Peldevio.ApplicationFramework.Interfaces.IProjectManagerUI.ImportFilenames
        {
            get
            {
                return this.ImportFilenames;
            }
        }

        string Peldevio.ApplicationFramework.Interfaces.IProjectManagerUI.SaveAsFilename
        {
            get
            {
                return this.SaveAsFilename;
            }
        }

        string Peldevio.ApplicationFramework.Interfaces.IProjectManagerUI.ExportProjectFolderPath
        {
            get
            {
                return this.ExportProjectFolderPath;
            }
        }

        /// <summary>
        /// The interface member OpenFilename forwards to the differently cased OpenFileName.
        /// </summary>
        string Peldevio.ApplicationFramework.Interfaces.IProjectManagerUI.OpenFilename
        {
            get
            {
                return this.OpenFileName;
            }
        }

        IProjectTreeItem Peldevio.ApplicationFramework.Interfaces.IProjectManagerUI.ProjectRootTreeItem
        {
            get
            {
                return this.ProjectRootTreeItem;
            }
            set
            {
                this.ProjectRootTreeItem = value;
            }
        }

        IProjectSettings Peldevio.ApplicationFramework.Interfaces.IProjectManagerUI.ShowNewProjectWizardInfoDialog(bool import)
        {
            return this.ShowNewProjectWizardInfoDialog(import);
        }

        DialogResult Peldevio.ApplicationFramework.Interfaces.IProjectManagerUI.ShowSaveProjectQuestion()
        {
            return this.ShowSaveProjectQuestion();
        }

        DialogResult Peldevio.ApplicationFramework.Interfaces.IProjectManagerUI.ShowSaveAsDialog(string filename, string directoryPath)
        {
            return this.ShowSaveAsDialog(filename, directoryPath);
        }

        DialogResult Peldevio.ApplicationFramework.Interfaces.IProjectManagerUI.ShowExportProjectDialog(string directoryPath)
        {
            return this.ShowExportProjectDialog(directoryPath);
        }

        DialogResult Peldevio.ApplicationFramework.Interfaces.IProjectManagerUI.ShowImportFileDialog(bool onlyNonScreenFiles)
        {
            return this.ShowImportFileDialog(onlyNonScreenFiles);
        }

        DialogResult Peldevio.ApplicationFramework.Interfaces.IProjectManagerUI.ShowGetNewNameDialog(string oldName, string nameSuggestion, out string newName)
        {
            return this.ShowGetNewNameDialog(oldName, nameSuggestion, out newName);
        }

        DialogResult Peldevio.ApplicationFramework.Interfaces.IProjectManagerUI.ShowGetInvalidNameDialog(string oldName, string nameSuggestion, string errorMessage, out string newName)
        {
            return this.ShowGetInvalidNameDialog(oldName, nameSuggestion, errorMessage, out newName);
        }

        DialogResult Peldevio.ApplicationFramework.Interfaces.IProjectManagerUI.ShowOpenProjectDialog()
        {
            return this.ShowOpenProjectDialog();
        }

        DialogResult Peldevio.ApplicationFramework.Interfaces.IProjectManagerUI.ShowReloadProjectQuestion()
        {
            return this.ShowReloadProjectQuestion();
        }

        void Peldevio.ApplicationFramework.Interfaces.IProjectManagerUI.ShowUserMultipleProjectItemsNotAllowed()
        {
            this.ShowUserMultipleProjectItemsNotAllowed();
        }

        /// <summary>
        /// Implemented implicitly and public, unlike the other interface members; name is inserted
        /// into the localized text, which is shown as a warning and logged.
        /// </summary>
        public void ShowUserThisProjectItemNotAllowed(string name)
        {
            string message = string.Format(TextsIde.ProjectDoesNotAllowThisProjectItem, name);
            this.ShowWarning(message);
            Log.Warn(message);
        }

        bool Peldevio.ApplicationFramework.Interfaces.IProjectManagerUI.ShowExpandCompressedProjectDialog(string compressedProjectFilePath, ref string destinationFolderPath, ref string decryptionPassword, string errorMessage)
        {
            return this.ShowExpandCompressedProjectDialog(compressedProjectFilePath, ref destinationFolderPath, ref decryptionPassword, errorMessage);
        }

        bool Peldevio.ApplicationFramework.Interfaces.IProjectManagerUI.ShowBackupProjectDialog(string defaultFilePath, out string backupProjectFilePath, out string encryptionPassword)
        {
            return this.ShowBackupProjectDialog(defaultFilePath, out backupProjectFilePath, out encryptionPassword);
        }

        void Peldevio.ApplicationFramework.Interfaces.IProjectManagerUI.ResetExportFilename()
        {
            this.ResetExportFilename();
        }
    }
}
