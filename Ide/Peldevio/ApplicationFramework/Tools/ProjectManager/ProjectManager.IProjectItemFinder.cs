/*
 * Part of ProjectManager that acts as the project item finder, guards actions behind a save
 * prompt, and prepares and starts project builds. The finder calls are explicit interface members
 * that forward to the class's own overloads. The build path checks the .NET SDK, then saves,
 * cleans, removes a headless startup screen, stops the project, and hands off to the project's
 * build. Property change subscribers are stored in a private delegate field. Error list selections
 * are routed back into the manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager;
using Peldevio.ApplicationFramework.Tools.Build.ErrorListManager;
using Peldevio.ApplicationFramework.Tools.Design;
using log4net;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.ProjectConfiguration;
using Peldevio.ApplicationFramework.Tools.Build.TargetManager;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// The Project Manager is a class for managing open projects and the relationships between them.
    /// </summary>
    public partial class ProjectManager : ToolBaseIde, IProjectManager, INotifyPropertyChanged, IProjectItemFinder
    {
        /// <summary>
        /// A single static logger for every ProjectManager instance, used for debug messages that
        /// say why a build was skipped or canceled.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(ProjectManager));

        /// <summary>
        /// A clean project passes at once. Otherwise the user is asked, using the caller's message
        /// or a default text, and the result of SaveProject is returned, so a failed save also
        /// blocks the action.
        /// </summary>
        bool IProjectManager.EnsureProjectSaved(string message)
        {
            if (!this.IsProjectDirty)
                return true;

            var result = this.messageBoxService.Value.Show(
                message ?? TextsIde.ToCompleteThisActionProjectNeedsToBeSavedDoYouWishToProceed, TextsIde.SaveProject, PeldevioMessageBoxButtons.YesNoCancel, PeldevioMessageBoxIcon.Question, PeldevioDialogResult.Yes);
            // Only Yes goes on to save the project; both No and Cancel stop the action here.
            if (result != PeldevioDialogResult.Yes)
                return false;

            return this.SaveProject(null);
        }

        /// <summary>
        /// These explicit implementations only forward to the class's overloads.
        /// DebuggerStepThrough keeps the debugger from stopping inside these thin wrappers.
        /// </summary>
        [DebuggerStepThrough]
        Interfaces.IProjectItem IProjectItemFinder.GetProjectItem(string relativePath)
        {
            return GetProjectItem(relativePath);
        }

        [DebuggerStepThrough]
        Interfaces.IProjectItem IProjectItemFinder.GetProjectItem(object targetComponent)
        {
            return GetProjectItem(targetComponent);
        }

        IList<TTypeOfProjectItem> Interfaces.IProjectItemFinder.GetProjectItems<TTypeOfProjectItem>()
        {
            return GetProjectItems<TTypeOfProjectItem>();
        }

        [DebuggerStepThrough]
        Interfaces.IProjectItem IProjectItemFinder.GetProjectItem(Func<Interfaces.IProjectItem, bool> predicate)
        {
            return GetProjectItem(predicate);
        }

        [DebuggerStepThrough]
        Interfaces.IProjectItem[] IProjectItemFinder.GetProjectItems(Func<Interfaces.IProjectItem, bool> predicate)
        {
            return this.GetProjectItems(predicate);
        }
        [DebuggerStepThrough]
        IList<IDesignerProjectItem> IProjectItemFinder.GetProjectItems(Type designerType)
        {
            return GetProjectItems(designerType);
        }

        /// <summary>
        /// Saves and builds the project when a build is required.
        /// </summary>
        async Task<(bool, bool)> BuildSavesAsync(bool forceGenerateCode)
        {
            // Returns (false,false) when the SDK check, save, clean or startup screen removal
            // fails. It returns (false,true) only when the progress task is aborting, (true,false)
            // when no build is needed, and otherwise the tuple from Project.BuildAsync.
            if (!await this.CanBuildProjectAsync())
            {
                ProjectManager.log.Debug("Build canceled - project cannot be built");
                return (false, false);
            }
            // Any one condition forces a build, so a saved project whose last build failed is
            // rebuilt even if nothing changed.
            if (forceGenerateCode ||
                this.IsProjectDirty ||
                this.HasProjectBuildError ||
                this.ProjectRequiresBuild)
            {
                this.originalCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;

                var progressService = ServiceContainerCF.GetService<IInformationProgressService>();
                // The progress task is disposed on every exit from this block, including the early
                // failure returns.
                using (IProgressTask task = progressService.BeginTask(TextsIde.PreparingBuild, true, null, true))
                {
                    // The steps run in a fixed order: save, clean, headless cleanup, stop. The
                    // first failure returns before any later step runs.
                    if (!this.SaveProject(null))
                        return (false, false);

                    if (!this.CleanBeforeBuild())
                        return (false, false);

                    // A headless project must not keep its startup screen as a child, so it is
                    // deleted before building. If the deletion fails, the build is canceled.
                    if (this.Project.IsHeadless)
                    {
                        if (this.Project.HasChild(this.Project.StartupScreen))
                        {
                            if (!this.DeleteStartupScreen())
                            {
                                ProjectManager.log.Debug("BuildSaves: Headless application selected. Canceling build since startup screen can't be removed");
                                return (false, false);
                            }
                        }
                    }

                    this.StopProject();

                    // Abort is checked only after all preparation is done, so a cancel request
                    // does not undo the save or clean already performed.
                    if (task.IsAborting)
                        return (false, true);

                    return await this.Project.BuildAsync();
                }
            }
            else
            {
                ProjectManager.log.Debug("Build not performed - project not dirty or no errors in previous build or build not requred");

                return (true, false);
            }
        }

        /// <summary>
        /// Checks if the required .NET SDK version is installed and shows an error message if it is not.
        /// </summary>
        /// <returns>True if the required version is installed; otherwise, False.</returns>
        private async Task<bool> CanBuildProjectAsync()
        {
            // If the SDK check fails, the user sees an error naming the required version. For a
            // moniker such as ".NET 8.0", the ".NET " prefix is removed and "8.0" is shown.
            if (await this.dotNetRunnerService.Value.IsCorrectNetSDKInstalledAsync()) return true;
            this.messageBoxService.Value.Show(
                    string.Format(Resources.Texts.TextsIde.NetSDKMissing, Peldevio.ApplicationFramework.Interfaces.Constants.DotNetSdkConfig.DotNetMoniker.Replace(".NET ", string.Empty)),
                    Resources.Texts.TextsIde.ProjectCantRun,
                    PeldevioMessageBoxButtons.OK,
                    PeldevioMessageBoxIcon.Error,
                    PeldevioDialogResult.Yes
                );
            return false;
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Subscriptions made through the interface are added to and removed from the private
        /// propertyChanged delegate field.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            [DebuggerStepThrough]
            add { this.propertyChanged += value; }
            [DebuggerStepThrough]
            remove { this.propertyChanged -= value; }
        }

        #endregion

        #region " Private Methods "

        /// <summary>
        /// newService is dereferenced here, so it must not be null. Selecting an error in it calls
        /// OnDoubleClickErrorListItem.
        /// </summary>
        private void HandleErrorListServiceChanged(IErrorListService newService)
        {
            newService.ErrorSelected += this.OnDoubleClickErrorListItem;
        }

        /// <summary>
        /// Only the project root and GroupProjectItem instances are excluded. Every other item,
        /// whatever its type, counts as a designer item.
        /// </summary>
        private bool IsDesignerProjectItem(IProjectItem obj)
        {
            if (obj == this.Project || obj is GroupProjectItem)
                return false;
            else
                return true;
        }

        #endregion
    }
}
