using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.Features;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.Properties;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.Resources;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using log4net;
using System;
using System.Threading;
using System.Windows.Threading;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;


namespace Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.ProjectManagement
{
    /// <summary>
    /// This class defines the service that acts as a wrapper around the template merge feature's business logic.
    /// </summary>
    internal class TemplateMergeRunner : ITemplateMergeMerger
    {
        /// <summary>
        /// This enumerates the possible values for the return code from a template merge operation.
        /// </summary>
        private enum MergeOutcome
        {
            /// <summary>
            /// This indicates that the merge operation can go on with its next step.
            /// </summary>
            Proceed,

            /// <summary>
            /// This indicates that the merge operation is aborted.
            /// </summary>
            Abort,

            /// <summary>
            /// This indicates that the merge operation stops without performing its remaining steps.
            /// </summary>
            Retry,
        }

        /// <summary>
        /// This is the logger used by this class to log issues found during processing.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof (ProjectFileExtractor));

        /// <summary>
        /// This references the object that encapsulates the Win32 API functions that can be used to perform
        /// file operations.
        /// </summary>
        private readonly FileOperationApiWrapper m_FileOperationApiWrapper;

        /// <summary>
        /// This references the object that provides access to the file system's directory operations.
        /// </summary>
        private readonly IDirectoryService m_DirectoryService;

        /// <summary>
        /// This references the object that modifies a project file.
        /// </summary>
        private readonly IProjectFileModifier m_ProjectFileModifier;

        /// <summary>
        /// This references provider used to get the path of the template project folder.
        /// </summary>
        private readonly TemplateMergePathProvider m_TemplateMergePathProvider;

        /// <summary>
        /// This references the object that provides access to project operations.
        /// </summary>
        private readonly IProjectFactory m_ProjectFactory;

        /// <summary>
        /// This stores the object that provides access to project merge operations.
        /// </summary>
        private readonly Lazy<IProjectMerger> m_ProjectMerger;

        /// <summary>
        /// This references the information provider of the  template project.
        /// </summary>
        private readonly ITemplateProjectInformationProvider m_TemplateProjectInformationProvider;

        /// <summary>
        /// This referneces the factory for creating file info instances
        /// </summary>
        private readonly IFileInfoFactory m_FileInfoFactory;

        /// <summary>
        /// Project Manager that handles operations with the opened project
        /// </summary>
        private readonly ILazy<IProjectManager> m_ProjectManager;

        /// <summary>
        /// This stores the absolute path to the merge output folder.
        /// </summary>
        private string m_MergeOutputFolderPath;

        /// <summary>
        /// This stores the absolute path to the template project compressed file (.ptx).
        /// </summary>
        private string m_TemplateProjectZipFilePath;

        /// <summary>
        /// This stores the name of the template project.
        /// </summary>
        private string m_ResultPrefixTemplateName;

        /// <summary>
        /// This stores the terminal type of the template project.
        /// </summary>
        private ITerminal m_TemplateTerminal;

        /// <summary>
        /// This stores the absolute path to the target application folder.
        /// </summary>
        private string m_TargetApplicationFolderPath;

        /// <summary>
        /// This stores the absolute path to the project file that is reopened after it has been saved and closed.
        /// </summary>
        private string m_OpenedProjectFilePath;

        /// <summary>
        /// This creates a new instance of the <see cref="TemplateMergeRunner"/> class using the default services
        /// and utilities.
        /// </summary>
        public TemplateMergeRunner() :
            this(new DirectoryService(), new TemplateMergePathProvider(),
                new ProjectFileModifier(new FileInfoFactory(), new ProjectFileExtractor()),
                new FileOperationApiWrapper(), new ProjectFactory(), null,
                new TemplateProjectInformationProvider(), new FileInfoFactory(),
                ServiceContainerCF.GetServiceLazy<IProjectManager>())
        {
        }

        /// <summary>
        /// This creates a new instance of the <see cref="TemplateMergeRunner"/> class using the desired services
        /// and utilities.
        /// </summary>
        /// <param name="directoryService">This references the object that provides directory
        /// related information.</param>
        /// <param name="templateMergePathProvider">This refereces the object that provides the paths that are
        /// relevant to the template merge operation.</param>
        /// <param name="projectFileModifier">This references the object that modifies a project file.</param>
        /// <param name="fileOperationApiWrapper">This references the object that encapsulates the Win32 API
        /// functions that can be used to perform file operations.</param>
        /// <param name="projectFactory">This references the project factory used for creating IProject instances
        /// and performing project operations.</param>
        /// <param name="projectMerger">This stores the object that provides project merge operations.</param>
        /// <param name="projectInformationProvider">The target project information provider.</param>
        /// <param name="fileInfoFactory">This references the factory for creating file info instances</param>
        /// <param name="projectManager">Project Manager that handles operations with the opened project</param>
        public TemplateMergeRunner(IDirectoryService directoryService,
            TemplateMergePathProvider templateMergePathProvider, IProjectFileModifier projectFileModifier,
            FileOperationApiWrapper fileOperationApiWrapper, IProjectFactory projectFactory,
            Lazy<IProjectMerger> projectMerger, ITemplateProjectInformationProvider projectInformationProvider,
            IFileInfoFactory fileInfoFactory, ILazy<IProjectManager> projectManager)
        {
            m_DirectoryService = directoryService;
            m_TemplateMergePathProvider = templateMergePathProvider;
            m_ProjectFileModifier = projectFileModifier;
            m_FileOperationApiWrapper = fileOperationApiWrapper;
            m_ProjectFactory = projectFactory;
            // The default constructor passes null, so the merger is composed through MEF on first
            // use of Value rather than at construction.
            m_ProjectMerger = projectMerger ?? new Lazy<IProjectMerger>(GetProjectMerger);
            m_TemplateProjectInformationProvider = projectInformationProvider;
            m_FileInfoFactory = fileInfoFactory;
            m_ResultPrefixTemplateName = MergeUiTextsIde.MergeExecute_ResultPrefixDefaultTemplateNameText;
            m_ProjectManager = projectManager;
        }

        /// <summary>
        /// This extracts (decompresses) the template project information from a Compressed Template Project
        /// File (.ptx).
        /// </summary>
        /// <param name="templateProjectZipFilePath">This references the path to the Compressed Template Project
        /// File (.ptx) whose contents have to be extracted.</param>
        /// <returns>This returns the extracted template project folder if extraction was successful; otherwise it
        /// returns null.</returns>
        private string DecompressTemplateProject(string templateProjectZipFilePath)
        {
            return m_ProjectFactory.ExpandCompressedProject(templateProjectZipFilePath, String.Empty,
                m_TemplateMergePathProvider.ExtractedTemplateProjectFolderPath,
                true);
        }

        /// <summary>
        /// This decompresses the template project file in the designated temporary folder and returns the results.
        /// </summary>
        /// <returns>This returns the result of the decompression of the template project file.</returns>
        private MergeOutcome GetAndTransformTemplateProjectFile()
        {
            try
            {
                if (!String.IsNullOrEmpty(DecompressTemplateProject(m_TemplateProjectZipFilePath)))
                {
                    return MergeOutcome.Proceed;
                }

                return CreateResultAndFinish(new MergeResultStatus(MergeResultStatusSeverity.CriticalError),
                    MergeUiTextsIde.MergeExecute_DecompressFailed);
            }
            catch (Exception exception)
            {
                Logger.Error("GetAndTransformTemplateProjectFile", exception);
                return CreateResultAndFinish(new MergeResultStatus(MergeResultStatusSeverity.CriticalError),
                    exception.Message);
            }
        }

        /// <summary>
        /// This extract the  new template ticks from the template project ptx and updates the new template ticks
        /// in the newly cloned project file.
        /// </summary>
        /// <returns>This returns the result of the template ticks updation.</returns>
        private MergeOutcome MoveAndUpdateTemplateTicks()
        {
            MergeOutcome result;
            try
            {
                if (!moveTickAndUpdateProject())
                {
                    return CreateResultAndFinish(new MergeResultStatus(MergeResultStatusSeverity.CriticalError),
                        MergeUiTextsIde.MergeExecute_TemplateTickFailed);
                }

                // The old project folder is sent to the recycle bin before the output folder is
                // moved to the same path; if sending fails, an exception is thrown and the old
                // project is left in place.
                deleteSameLevelExistsProject();

                // Temporary folders are removed here already, once the output has been moved; the
                // caller's finally block deletes them again.
                teardownMergeOperation();
                result = MergeOutcome.Proceed;
            }
            catch (Exception exception)
            {
                Logger.Error("MoveAndUpdateTemplateTicks", exception);
                result = CreateResultAndFinish(new MergeResultStatus(MergeResultStatusSeverity.CriticalError),
                    exception.Message);
            }

            return result;
        }

        /// <summary>
        /// This method reads the template ticks from the template project file and writes them
        /// into the project file in the merge output folder.
        /// </summary>
        /// <returns>
        /// return the status of the operation.
        /// </returns>
        private bool moveTickAndUpdateProject()
        {
            // The template information is read again from the compressed file because the ticks
            // stored there are what is copied into the merged project file.
            var templateProjectInformation = m_TemplateProjectInformationProvider.
                GetTemplateProjectInformation(m_TemplateProjectZipFilePath, false);

            if (templateProjectInformation == null)
            {
                return false;
            }

            // The merged project file keeps the file name of the target project inside the merge
            // output folder.
            var destinationFilePath = Path.Combine(m_MergeOutputFolderPath,
                Path.GetFileName(m_TargetApplicationFolderPath));

            var xmlFileInfo = m_FileInfoFactory.CreateFileInfo(destinationFilePath) as XmlFileInfo;
            if (xmlFileInfo == null)
            {
                return false;
            }

            m_ProjectFileModifier.UpdateTemplateProjectFileTicks(xmlFileInfo,
                templateProjectInformation.ZipFileTicks);
            // The file is saved over itself in the merge output folder before that folder is moved
            // into place.
            xmlFileInfo.SaveAt(Path.GetDirectoryName(destinationFilePath));
            return true;
        }

        /// <summary>
        /// This method sends the folder of the target project to the recycle bin and moves the merge output
        /// folder to its place.
        /// </summary>
        private void deleteSameLevelExistsProject()
        {
            // The target argument is a project file path, so its directory is the folder that gets
            // replaced.
            var path = Path.GetDirectoryName(m_TargetApplicationFolderPath);
            if (!m_FileOperationApiWrapper.SendSilently(path, false))
            {
                throw new Exception(string.Format(MergeUiTextsIde.MoveToRecycleBinFailed,
                    ServiceContainerCF.GetService<IBrandService>().ProductName));
            }

            m_DirectoryService.MoveDirectory(m_MergeOutputFolderPath, path);
        }

        /// <summary>
        ///  This performs the implementation of template merging business logic.
        /// </summary>
        /// <param name="projectToMerge">This refers the path to Template Project.</param>
        /// <param name="mergeResult"> The result of the mergeOperation.</param>
        /// <param name="actionToExecuteBeforeFullMerge">This method to be executed before full merge operation.</param>
        /// <returns>This returns the result of the template project merge.</returns>
        private MergeOutcome MergeTemplateProject(string projectToMerge, ref MergeResult mergeResult,
            Action actionToExecuteBeforeFullMerge)
        {
            try
            {
                var template = new ProjectInfo
                {
                    ProjectFolderPath = m_TemplateMergePathProvider.ExtractedTemplateProjectFolderPath
                };
                var projectA = new ProjectInfo {ProjectFolderPath = Path.GetDirectoryName(projectToMerge)};
                var mergeOperation = new MergeProjectsInfo(template,
                    projectA, m_TemplateTerminal, m_MergeOutputFolderPath);
                // mergeResult is passed by ref so the caller receives the result even though the
                // outcome is returned separately.
                mergeResult = m_ProjectMerger.Value.PerformProjectMerge(mergeOperation);

                // Follow-up work that needs the opened project is scheduled only when the
                // validation status carries the Warning flag; the caller's action runs just before
                // that scheduling.
                if (mergeResult.Result.ValidationStatus.HasFlag(MergeResultStatusSeverity.Warning))
                {
                    //action taken before full merge has been selected
                    if (actionToExecuteBeforeFullMerge != null)
                    {
                        actionToExecuteBeforeFullMerge();
                    }

                    performTemplateMergeFinalActions();
                }

                return CreateResultAndFinish(mergeResult.Result, mergeResult.MergeMessages);
            }

            catch (Exception exception)
            {
                Logger.Error("MergeTemplateProject", exception);
                return CreateResultAndFinish(new MergeResultStatus(MergeResultStatusSeverity.CriticalError),
                    exception.Message);
            }
        }

        /// <summary>
        /// This method creates the merge result for a result status with a message result.
        /// </summary>
        /// <param name="mergeResultStatus">This is the merge result status</param>
        /// <param name="mergeResultMessage">This is the message result.</param>
        /// <returns>The createResultAndFinish of the specified resultAndMessage.</returns>
        private MergeOutcome CreateResultAndFinish(MergeResultStatus mergeResultStatus,
            string mergeResultMessage)
        {
            // A single message is always tagged Critical, whatever the severity of the status it
            // accompanies.
            var mergeMessages = new[] {new MergeMessage(MergeResultStatusSeverity.CriticalError, mergeResultMessage)};
            return CreateResultAndFinish(mergeResultStatus, mergeMessages);
        }

        /// <summary>
        /// This method creates the merge result for a result status with a message result.
        /// </summary>
        /// <param name="mergeResultStatus">This is the merge result status</param>
        /// <param name="mergeMessages">This is the collection of message results.</param>
        /// <returns>The result of the specified resultsStatus and mergeMessages.</returns>
        private MergeOutcome CreateResultAndFinish(MergeResultStatus mergeResultStatus,
            IEnumerable<MergeMessage> mergeMessages)
        {
            DialogResult result;
            // A Critical validation flag turns the default outcome into Retry; any other status
            // defaults to Proceed, and the dialog answer below can still override it.
            var outcome = mergeResultStatus.ValidationStatus.HasFlag(MergeResultStatusSeverity.CriticalError)
                ? MergeOutcome.Retry
                : MergeOutcome.Proceed;
            // With no severity at all nothing is reported: no dialog, no error list entries, no
            // handler on project open.
            if (mergeResultStatus.StatusSeverity == MergeResultStatusSeverity.Null)
            {
                return outcome;
            }

            var dialogTitle = MergeUiTextsIde.MergeExecute_ResultDialogTitle;
            string messageBoxIcon;
            string resultMessageSuffix;
            MessageBoxButtons messageBoxButton;
            MessageBoxIcon icon;

            bool getTrue = getResultBoxIcons(mergeResultStatus, out messageBoxIcon,
                out resultMessageSuffix, out messageBoxButton, out icon);
            var resultPrefix = String.Format(MergeUiTextsIde.MergeExecute_ResultPrefixText, messageBoxIcon,
               m_ResultPrefixTemplateName);
            var messageDetails = getMessageDetails(mergeMessages);
            // This runs before the getTrue check, so an information-only result still fills the
            // error list and subscribes the project-opened handler even though no dialog is shown.
            showFailedEntriesInErrorList();

            // getResultBoxIcons returns false only for results that are neither Critical nor
            // Warning, so information-only results skip the dialog and keep the computed outcome.
            if (!getTrue)
            {
                return outcome;
            }

            var resultMessage = resultPrefix + messageDetails + resultMessageSuffix;

            result = (DialogResult)ServiceContainerCF.GetService<IMessageBoxServiceIde>().Show(resultMessage, dialogTitle,
                    (PeldevioMessageBoxButtons)messageBoxButton, (PeldevioMessageBoxIcon)icon, PeldevioDialogResult.None);

            // OK only comes from the Critical dialog, which has a single button; it maps to Retry,
            // which performTemplateMergeOperation treats as a handled stop and reports as true.
            if (result == DialogResult.OK)
            {
                return MergeOutcome.Retry;
            }
            // Answering No to the warning question stops the merge before the tick update and
            // folder replacement, but still reports Retry rather than Abort.
            if (result == DialogResult.No)
            {
                return MergeOutcome.Retry;
            }
            // Yes keeps the outcome computed from the validation flags, so a warning result
            // confirmed by the user goes on to the next step.
            if (result == DialogResult.Yes)
            {
                return outcome;
            }
            // Any other answer, such as a closed dialog returning None or Cancel, is logged
            // together with the message details and aborts.
            Logger.Error(dialogTitle + "\r\n" + messageDetails);
            return MergeOutcome.Abort;
        }

        /// <summary>
        /// This method gets the details about each merge result.
        /// </summary>
        /// <param name="mergeMessages">This is the collection message result details.</param>
        /// <returns>The formatted details for each message result.</returns>
        private static string getMessageDetails(IEnumerable<MergeMessage> mergeMessages)
        {
            var errorListService = ServiceContainerCF.GetService<IErrorListService>();
            // The error list is cleared on every report, so only the messages of the latest result
            // remain visible.
            errorListService.Clear();
            var stringBuilder = new StringBuilder();
            string message;

            foreach (var mergeResultMessage in mergeMessages)
            {
                message = String.Format(MergeUiConstantsIde.MergeDetailsFormat,
                    mergeResultMessage.GetSeverityString(), mergeResultMessage.Message);
                // Entries carry no file, line or column; the formatted severity and text is the
                // only content.
                errorListService.Add(new CompilerError(String.Empty, 0,
                    0, String.Empty, message));
                stringBuilder.Append(String.Format(
                    MergeUiConstantsIde.TemplateMergeResultMessage, message));
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// This method is used to bring the errors to the error list if any failures occurs during the merge.
        /// </summary>
        private void showFailedEntriesInErrorList()
        {
            var projectManager = m_ProjectManager.Value;
            // The handler is declared first and assigned afterwards so the lambda can refer to
            // itself and unsubscribe after the first project-opened event.
            EventHandler<ProjectOpenedEventArgs> projectOpenedHandler = null;

            // Bind to open project finish event to be able to show the failed merging entries in the error list.
            projectOpenedHandler = (sender, args) =>
            {
                openErrorListToolWindow();
                projectManager.ProjectOpened -= projectOpenedHandler;
            };
            projectManager.ProjectOpened += projectOpenedHandler;
        }

        /// <summary>
        /// This method is used to get the message box icons based on the failure types
        /// for the template project merge operation.
        /// </summary>
        /// <param name="mergeResultStatus">the merge result status.</param>
        /// <param name="messageBoxIcon">message box icon .</param>
        /// <param name="resultMessageSuffix">message suffix in the message box.</param>
        /// <param name="messageBoxButton">message box buttons.</param>
        /// <param name="icon">message box icon.</param>
        /// <returns>returns whether the result has to be shown in a message box or not.</returns>
        private static bool getResultBoxIcons(MergeResultStatus mergeResultStatus, out string messageBoxIcon,
            out string resultMessageSuffix, out MessageBoxButtons messageBoxButton, out MessageBoxIcon icon)
        {
            // Critical takes precedence over Warning; a status holding both is shown as an error
            // with a single OK button.
            var condition = mergeResultStatus.HasStatusSeverity(MergeResultStatusSeverity.CriticalError);

            if (!condition)
            {
                if (mergeResultStatus.HasStatusSeverity(MergeResultStatusSeverity.Warning))
                {
                    messageBoxIcon = MergeUiTextsIde.MergeExecute_Warning;
                    resultMessageSuffix = MergeUiTextsIde.MergeExecute_ResultWarningSuffix;
                    messageBoxButton = MessageBoxButtons.YesNo;
                    icon = MessageBoxIcon.Question;
                    condition = true;
                }
                else
                {
                    // condition stays false here, so these out values are filled only to satisfy
                    // the out parameters and are never shown.
                    messageBoxIcon = MergeUiTextsIde.MergeExecute_Information;
                    resultMessageSuffix = MergeUiTextsIde.MergeExecute_ResultWarningSuffix;
                    icon = MessageBoxIcon.Question;
                    messageBoxButton = MessageBoxButtons.YesNo;
                }
            }
            else
            {
                messageBoxIcon = MergeUiTextsIde.MergeExecute_Error;
                resultMessageSuffix = MergeUiTextsIde.MergeExecute_ResultErrorSuffix;
                messageBoxButton = MessageBoxButtons.OK;
                icon = MessageBoxIcon.Error;
            }

            return condition;
        }

        /// <summary>
        /// This method executed the business logic of template merge operation.
        /// </summary>
        /// <param name="targetProject">This is project selected as target project in the browser.</param>
        /// <param name="newProject">This is the compressed project path of new project
        /// (.ra, .ddf, .apf) created</param>
        /// <param name="actionToExecuteBeforeFullMerge">This is an action delegate to have an
        /// operation before full merge operation.</param>
        /// <returns>It states the status of the template merge operation.</returns>
        private bool performTemplateMergeOperation(string targetProject, string newProject,
            Action actionToExecuteBeforeFullMerge)
        {
            TemplateProjectInformation templateProjectInformation;
            MergeOutcome templateMergeOperationResult;
            bool templateMergeresult;

            // Both checks use the same message text, so a failure does not tell which of the two
            // files is missing.
            Assert.IsTrue(m_DirectoryService.FileExists(targetProject),
                MergeUiTextsIde.MergeExecute_Argument1Exception);

            Assert.IsTrue(m_DirectoryService.FileExists(newProject),
                MergeUiTextsIde.MergeExecute_Argument1Exception);

            // The project name and terminal are taken only when the file is a valid project;
            // otherwise the default template name from the constructor and the previous terminal
            // remain in use.
            templateProjectInformation = new TemplateProjectInformation(newProject, true);

            clearOutputWindow();

            if (templateProjectInformation.IsValidProject)
            {
                m_ResultPrefixTemplateName = templateProjectInformation.ProjectName;
                m_TemplateTerminal = templateProjectInformation.Terminal;
            }

            // Temporary folders left over from an earlier, interrupted run are removed before the
            // new paths are set up.
            teardownMergeOperation();
            initializeFields(targetProject, newProject);

            try
            {
                // Decompression must succeed before merging, because the merge reads the template
                // from the extracted folder.
                if ((GetAndTransformTemplateProjectFile() != MergeOutcome.Proceed))
                {
                    return false;
                }

                MergeResult mergeResult = null;
                templateMergeOperationResult = MergeTemplateProject(targetProject, ref mergeResult,
                    actionToExecuteBeforeFullMerge);
                // Retry here means the result was reported and the user chose to stop or
                // acknowledged an error; it counts as handled, so true is returned without
                // replacing the target folder.
                if (templateMergeOperationResult == MergeOutcome.Retry)
                {
                    return true;
                }

                if (templateMergeOperationResult != MergeOutcome.Proceed)
                {
                    return false;
                }

                // The ticks are written into the merge output and the target folder is replaced
                // only after the merge itself proceeded.
                templateMergeOperationResult = MoveAndUpdateTemplateTicks();
                if (templateMergeOperationResult == MergeOutcome.Proceed)
                {
                    showSuccessfulMergeOutput();
                }

                if (templateMergeOperationResult == MergeOutcome.Retry ||
                    templateMergeOperationResult == MergeOutcome.Proceed)
                {
                    templateMergeresult = true;
                }
                else
                {
                    templateMergeresult = false;
                }
                return templateMergeresult;
            }
            finally
            {
                // Temporary folders are deleted on every exit path, including early returns and
                // exceptions.
                teardownMergeOperation();
            }
        }

        /// <summary>
        /// This method is used to teardown the merge operation by deleting temporary folders and files.
        /// </summary>
        private void teardownMergeOperation()
        {
            m_TemplateMergePathProvider.DeleteMergeOperationFolder();
        }

        /// <summary>
        /// This method is used to clear the output window.
        /// </summary>
        private void clearOutputWindow()
        {
            ServiceContainerCF.GetService<IOutputWindowService>().Clear();
        }

        /// <summary>
        /// This method is used to move to Error list where failed tasks are show.
        /// </summary>
        private static void openErrorListToolWindow()
        {
            var windowService = ServiceContainerCF.GetServiceSafe<IWindowServiceIde>();

            var toolWindow = windowService?.ToolWindows.FirstOrDefault(
                window => window.Title == TextsIde.ErrorList);

            if (toolWindow != null)
            {
                toolWindow.Show();
            }
        }

        /// <summary>
        /// This method reports the successful merge in the output window and shows the output window, also once
        /// the next project has been opened.
        /// </summary>
        private void showSuccessfulMergeOutput()
        {
            var projectManager = m_ProjectManager.Value;
            EventHandler<ProjectOpenedEventArgs> projectOpenedHandler = null;

            //Bind to open project finish event to be able to show the output window at the end of the project openinng
            projectOpenedHandler = (s, e) =>
            {
                openOutputToolWindow();
                projectManager.ProjectOpened -= projectOpenedHandler;
            };
            projectManager.ProjectOpened += projectOpenedHandler;

            ServiceContainerCF.GetService<IOutputWindowService>().Print(
                new[] {MergeUiTextsIde.MergeExecute_SuccessfulMerge});
            openOutputToolWindow();
        }

        /// <summary>
        /// This method is used to show the output window.
        /// </summary>
        private void openOutputToolWindow()
        {
            IWindowServiceIde windowService = ServiceContainerCF.GetServiceSafe<IWindowServiceIde>();

            var toolWindow = windowService?.ToolWindows.FirstOrDefault(window => window.Title == TextsIde.Output);

            if (toolWindow != null)
            {
                toolWindow.Show();
            }
        }

        /// <summary>
        /// This initializes the member fields with values.
        /// </summary> 
        /// <param name="targetProject">Absolute path to the target project.</param>
        /// <param name="newProject">Absolute path to the new project.</param>
        private void initializeFields(string targetProject, string newProject)
        {
            m_MergeOutputFolderPath = m_TemplateMergePathProvider.GetMergeOutputFolderPath(targetProject);
            m_TargetApplicationFolderPath = targetProject;
            m_TemplateProjectZipFilePath = newProject;
        }
        
        /// <summary>
        /// This is the method that which actually performs the business logic of the Merge Feature.
        /// </summary>
        /// <param name="targetProject">Absolute path to the target project.</param>
        /// <param name="newProject">Absolute path to the new project.</param>
        /// <param name="actionToExecuteBeforeFullMerge">This is an action delegate to have an opertion before the
        /// Full merging of projects.</param>
        /// <returns>This returns the result of the merge operation.</returns>
        public bool Execute(string targetProject, string newProject, Action actionToExecuteBeforeFullMerge = null)
        {
            var doProgress = ServiceContainerCF.GetService<IInformationProgressService>().BeginTask(
                MergeUiTextsIde.MergeExecute_InProgress, false, null, true);
            try
            {
                // A named mutex is system-wide, so merges from several application instances run
                // one at a time; WaitOne blocks with no timeout.
                using (var mainProjectMergeLock = new Mutex(false, MergeUiConstantsIde.MainTemplateMergeLockKey))
                {
                    mainProjectMergeLock.WaitOne();
                    try
                    {
                        return performTemplateMergeOperation(targetProject, newProject, actionToExecuteBeforeFullMerge);
                    }
                    finally
                    {
                        // The mutex is released in the same thread that acquired it, as Mutex
                        // requires, before it is disposed.
                        mainProjectMergeLock.ReleaseMutex();
                    }
                }
            }
            finally
            {
                doProgress?.Dispose();
            }
        }

        /// <summary>
        /// This performs the actions of the merge operation that can not
        /// complete without the project already being open.
        /// </summary>
        private void performTemplateMergeFinalActions()
        {
            m_ProjectManager.Value.ProjectOpened += onProjectOpened;
        }

        /// <summary>
        /// Called when target project is opened. Used to execute merge operations after the target project is opened.
        /// </summary>
        /// <param name="sender">This parameter will not be used in this function.</param>
        /// <param name="eventArgs">Some arguments regarding project opening.</param>
        private void onProjectOpened(object sender, ProjectOpenedEventArgs eventArgs)
        {
            m_ProjectManager.Value.ProjectOpened -= onProjectOpened;
            // The handler unsubscribes before checking the origin, so a project opened by any
            // other route cancels the follow-up save and reopen instead of waiting for a later
            // open.
            if (eventArgs.ProjectOrigin != ProjectOriginEnum.CreateOrCloneProject)
            {
                return;
            }

            // Remember the opened project so that it can be reopened once it has been saved and closed.
            m_OpenedProjectFilePath = Path.Combine(m_ProjectManager.Value.Project.FolderPath,
                m_ProjectManager.Value.Project.Filename);
            // Saving and closing is postponed until the dispatcher is idle so the open that raised
            // this event has finished.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(saveAndCloseOpenedProject),
                DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// This saves and closes the opened project; it is reopened when it has been closed.
        /// </summary>
        private void saveAndCloseOpenedProject()
        {
            m_ProjectManager.Value.SaveProject();
            // The close handler is attached before CloseProject so the closed event raised by it
            // is not missed.
            m_ProjectManager.Value.ProjectClosed += onTargetnewProjectClosed;
            m_ProjectManager.Value.CloseProject(false);
        }

        /// <summary>
        /// The on default new project closed event handler.
        /// </summary>
        private void onTargetnewProjectClosed(object sender, EventArgs e)
        {
            // Unsubscribing first ensures the reopen happens only once, even though OpenProject
            // may raise further events.
            m_ProjectManager.Value.ProjectClosed -= onTargetnewProjectClosed;
            // Open project.
            m_ProjectManager.Value.OpenProject(m_OpenedProjectFilePath);
        }

        private IProjectMerger GetProjectMerger()
        {
            // The container is built from the assembly that defines IProjectMerger and also
            // composes this instance's imports before returning the export.
            var test = new CompositionContainer(
                new AssemblyCatalog(typeof(IProjectMerger).Assembly));
            test.ComposeParts(this);
            return test.GetExportedValue<IProjectMerger>();
        }
    }
}
