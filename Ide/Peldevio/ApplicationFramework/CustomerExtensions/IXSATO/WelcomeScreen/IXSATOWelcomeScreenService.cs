/*
 * Drives IDE startup from the parsed command line: ShowWelcomeScreen dispatches on the parser's
 * start mode to open, create, import or upload a project. Each mode first runs validation helpers
 * that throw CommandLineParameterException on bad input. The dispatcher catches that exception,
 * logs and shows the message, then runs the global Exit command. Exit also runs when a project,
 * import or upload dialog returns false. OpenProject and the WelcomeScreenActive event throw
 * NotSupportedException.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.IXSATO.WelcomeScreen
{
    using Core.Api.Utilities;
    using Interfaces;
    using log4net;
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Forms;
    using ApplicationFramework.Common.Commands;
    using ApplicationFramework.Common.Utilities;
    using ApplicationFramework.CustomerExtensions.IXSATO.CommandLine;
    using ApplicationFramework.Resources.Texts;

    internal class IXSATOWelcomeScreenService : IWelcomeScreenService
    {
        public IXSATOWelcomeScreenService(ICommandLineService commandLineService, IProjectManager projectManager, IMessageBoxServiceIde messageBoxService, ITransferClientViewService transferClientViewService, ILazy<IGlobalCommandService> globalCommandService, IXSATOCommandLineParser commandLineParser)
        {

            this._commandLineService = commandLineService;

            this._projectManager = projectManager;

            this._messageBoxService = messageBoxService;

            this._transferClientViewService = transferClientViewService;

            this._globalCommandService = globalCommandService;

            this._commandLineParser = commandLineParser;

            return;
        }

        void IWelcomeScreenService.ShowWelcomeScreen()
        {

            this.HandleCommandLineHelper();

            return;
        }

        void IWelcomeScreenService.HideWelcomeScreen()
        {

            this.HideWelcomeScreen();

            return;
        }

        void IWelcomeScreenService.OpenProject(string projectPath)
        {

            throw new NotSupportedException();
        }

        /// <summary>
        /// Subscribing or unsubscribing throws, so callers cannot attach handlers to this service.
        /// </summary>
        event EventHandler IWelcomeScreenService.WelcomeScreenActive
        {
            add
            {

                throw new NotSupportedException();
            }

            remove
            {

                throw new NotSupportedException();
            }
        }

        private void HandleCommandLineHelper()
        {
            // With a project already open, the command line is ignored entirely and no validation
            // or exit happens.
            if (this._projectManager.IsProjectOpen)
            {
                return;
            }

            // Only CommandLineParameterException is caught; any other exception from the project
            // manager, dialogs or file system leaves this method unhandled.
            try
            {
                switch (this._commandLineParser.StartMode)
                {
                    case ProjectStartModes.NewProject:
                        this.NewProject();
                        break;
                    case ProjectStartModes.ExistingProject:
                        this.ExistingProject();
                        break;
                    case ProjectStartModes.ImportedProject:
                        this.ImportProject();
                        break;
                    case ProjectStartModes.UploadToTarget:
                        this.UploadToTargetFromDebugging();
                        break;
                    // Any start mode not listed, for example when no arguments were given, becomes
                    // a parameter error so it reaches the same catch block and ends the program.
                    default:
                        throw new CommandLineParameterException(TextsIde.CommandLineNoArguments);
                }
            }
            catch (CommandLineParameterException cpe)
            {
                this.HandleCommandLineError(cpe.Message);
            }

            return;
        }

        /// <summary>
        /// In this mode the parser's ProjectPath must name an existing file, which is then opened
        /// directly without a dialog; IsProjectSupported is not consulted because the check passes
        /// true.
        /// </summary>
        private void NewProject()
        {

            this.CheckIfProjectExists(this._commandLineParser.ProjectPath, true);

            this._projectManager.OpenProject(this._commandLineParser.ProjectPath);

            return;
        }

        /// <summary>
        /// Checks run in order: the name, then that the file name matches it, then that workspace
        /// plus name is a valid path. They run before the new-project dialog opens, and the first
        /// failing check throws and stops the rest.
        /// </summary>
        private void ExistingProject()
        {

            this.CheckProjectName(this._commandLineParser.NewProjectName);

            this.CheckProjectNameAndFile(this._commandLineParser.NewProjectFilePath, this._commandLineParser.NewProjectName);

            this.CheckImportProjectPath(this._commandLineParser.ProjectWorkspace, this._commandLineParser.NewProjectName);

            if (!this._projectManager.NewProjectUI())
            {
                this.ExitProgram();
            }

            return;
        }

        /// <summary>
        /// The import file must exist; then the import name and the path built from the import
        /// workspace and that name are validated before the import dialog opens.
        /// </summary>
        private void ImportProject()
        {

            this.CheckIfProjectExists(this._commandLineParser.ImportProjectFilePath, true);

            this.CheckProjectName(this._commandLineParser.ImportProjectName);
            this.CheckImportProjectPath(this._commandLineParser.ImportProjectWorkspace, this._commandLineParser.ImportProjectName);

            if (!this._projectManager.ImportProjectUI())
            {
                this.ExitProgram();
            }

            return;
        }

        private void UploadToTargetFromDebugging()
        {

            if (!this._transferClientViewService.ShowUploadFromTarget())
            {
                this.ExitProgram();
            }

            return;
        }

        private void HandleCommandLineError(string errorText)
        {

            // Arguments are joined with single spaces, so the arguments a and b appear as "a b" in
            // the message.
            string activeArguments = string.Join(" ", _commandLineService.Arguments);
            string errorMessageText;

            // The same template is used twice: first with the error text and joined arguments for
            // the log, then with that whole logged text and the program-will-exit notice for the
            // message box.
            errorMessageText = string.Format(Texts.CommandLineErrorTemplateForPath, errorText, Environment.NewLine, activeArguments);
            _log.Error(errorMessageText);
            this._messageBoxService.Show(string.Format(Texts.CommandLineErrorTemplateForPath, errorMessageText, Environment.NewLine, TextsIde.ProgramWillExit), TextsIde.CommandLineInvalidArguments, (PeldevioMessageBoxButtons)MessageBoxButtons.OK, (PeldevioMessageBoxIcon)MessageBoxIcon.Error, (PeldevioDialogResult)DialogResult.OK);

            this.ExitProgram();

            return ;
        }

        /// <summary>
        /// The global command service is reached through the lazy Value only here, when an exit is
        /// actually requested.
        /// </summary>
        private void ExitProgram()
        {

            this._globalCommandService.Value.Execute(ApplicationCommands.Exit);

            return;
        }

        /// <summary>
        /// Throws a parameter error naming the path when no file exists there. With
        /// checkDirectoryOnly true, which every caller in this class passes, it returns right after
        /// that test and skips the support check.
        /// </summary>
        private void CheckIfProjectExists(string path, bool checkDirectoryOnly = false)
        {

            var projectDoesntExist = !File.Exists(path);
            if (projectDoesntExist)
            {
                throw new CommandLineParameterException(string.Format(TextsIde.CommandLineProjectDoesNotExist, path));
            }

            if (checkDirectoryOnly)
            {
                return;
            }

            if (!this._projectManager.IsProjectSupported(path))
            {
                throw new CommandLineParameterException(string.Format(TextsIde.CommandLineProjectIsNotSupported, path));
            }

            return;
        }

        /// <summary>
        /// Whatever the project manager leaves in errorMessage through the ref argument goes into
        /// the thrown message beside the rejected name.
        /// </summary>
        private void CheckProjectName(string projectName)
        {

            var errorMessage = string.Empty;

            var isProjectNameInvalid = !this._projectManager.IsValidProjectName(projectName, ref errorMessage);
            if (isProjectNameInvalid)
            {
                throw new CommandLineParameterException(string.Format(TextsIde.CommandLineInvalidProjectName, projectName, errorMessage));
            }

            return;
        }

        private void CheckImportProjectPath(string projectWorkspace, string importProjectName)
        {

            // Path.Combine joins workspace and name, so C:\Work and Demo give C:\Work\Demo; a
            // rooted name replaces the workspace entirely.
            var importProjectPath = Path.Combine(projectWorkspace, importProjectName);
            var errorMessage = string.Empty;

            var isProjectPathInvalid = !this._projectManager.IsValidProjectPath(importProjectPath, ref errorMessage);
            if (isProjectPathInvalid)
            {
                // Before the error is raised, any directory already at the rejected path is
                // deleted through DirectoryHelper.
                new DirectoryHelper().DeleteIfExists(importProjectPath);

                throw new CommandLineParameterException(string.Format(TextsIde.CommandLineInvalidProjectPath, importProjectPath, errorMessage));
            }

            return;
        }

        /// <summary>
        /// The file name without its extension must equal the new project name exactly, case
        /// included; for example, Demo.peldevio requires the name Demo.
        /// </summary>
        private void CheckProjectNameAndFile(string projectPath, string newProjectName)
        {

            var projectName = Path.GetFileNameWithoutExtension(projectPath);
            if (projectName != newProjectName)
            {
                throw new CommandLineParameterException(TextsIde.CommandLineProjectNameAndFolderDiffer);
            }

            return;
        }

        private void HideWelcomeScreen()
        {
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(IXSATOWelcomeScreenService));
        private readonly ICommandLineService _commandLineService;
        private readonly IProjectManager _projectManager;
        private readonly IMessageBoxServiceIde _messageBoxService;
        private readonly ITransferClientViewService _transferClientViewService;
        private readonly IXSATOCommandLineParser _commandLineParser;
        private readonly ILazy<IGlobalCommandService> _globalCommandService;
    }
}
