/*
 * Turns menu-level project commands into calls on the project manager and other services from
 * ServiceContainerCF, and shows confirmation or error boxes around destructive steps. Project,
 * help and message-box services are fetched on first use and cached in fields, while target,
 * controller-manager, driver-update and OPC services arrive as lazy handles that resolve only when
 * a command reads Value. Screen renaming spans two calls: ModifyScreenName puts an adorner on the
 * screen editor canvas and keeps it in a field, and OnScreenLoaded later removes it and raises a
 * change notification. Driver updates save a dirty project first, then refresh drivers,
 * re-initialize the controller manager and rewrite each affected controller's driver info files.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;

using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using IWindowService = Peldevio.ApplicationFramework.Interfaces.WindowManagement.IWindowService;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.Screen;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners;
using Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements;
using Core.Api.Service;
using Core.Component.Api;
using Core.Component.Engine.Design;
using Core.Api.Utilities;
using Core.Api.ProjectTarget;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Tools.Settings;

namespace Peldevio.ApplicationFramework.Tools.Commands
{
    /// <summary>
    /// This class implements the project related commands.
    /// </summary>
    internal partial class ProjectCommands
    {
        private IProjectManager projectInstance;
        private IHelpSystemService helpService;
        private IMessageBoxServiceIde messageBoxService;
        /// <summary>
        /// Set by ModifyScreenName and cleared by OnScreenLoaded; non-null only while a rename
        /// adorner is on a screen canvas.
        /// </summary>
        private ModifyingScreenAdorner modifyingScreenAdorner;
        /// <summary>
        /// Lazy handles are kept unresolved here; each command resolves one through Value only when
        /// it needs that service.
        /// </summary>
        private readonly ILazy<ITargetService> targetService;
        private readonly ILazy<IControllerManagerService> controllerManagerService;
        private readonly ILazy<IUpdateDriverService> updateDriverService;
        private readonly ILazy<IOpcClientServiceIde> opcClient;

        /// <summary>
        /// Create a default <see cref="ProjectCommands"/> instance.
        /// </summary>
        public ProjectCommands()
            : this(
                   ServiceContainerCF.GetServiceLazy<ITargetService>(),
                   ServiceContainerCF.GetServiceLazy<IControllerManagerService>(),
                   ServiceContainerCF.GetServiceLazy<IUpdateDriverService>(),
                   ServiceContainerCF.GetServiceLazy<IOpcClientServiceIde>())
        {
        }

        /// <summary>
        /// Creates a new <see cref="ProjectCommands"/> instance.
        /// </summary>
        private ProjectCommands(
            ILazy<ITargetService> targetServiceArg,
            ILazy<IControllerManagerService> controllerManagerServiceArg,
            ILazy<IUpdateDriverService> updateDriverServiceArg,
            ILazy<IOpcClientServiceIde> opcClientServiceIdeArg)
        {
            // Three of the four handles are asserted; opcClient is stored as given and read only
            // by UpdateControllerParameter.
            Assert.IsNotNull(targetServiceArg, "");
            Assert.IsNotNull(controllerManagerServiceArg, "");
            Assert.IsNotNull(updateDriverServiceArg, "");
            targetService = targetServiceArg;
            controllerManagerService = controllerManagerServiceArg;
            updateDriverService = updateDriverServiceArg;
            opcClient = opcClientServiceIdeArg;
        }

        /// <summary>
        /// Gets <see cref="IProjectManager"/>.
        /// </summary>
        private IProjectManager Project
        {
            get
            {
                // The service is cached only once a non-null result is returned; a null result
                // leaves the field null, so the next read asks the container again.
                if (projectInstance == null)
                {
                    projectInstance = ServiceContainerCF.GetService<IProjectManager>();
                }
                return projectInstance;
            }
        }

        /// <summary>
        /// Gets <see cref="IHelpSystemService"/>.
        /// </summary>
        private IHelpSystemService Help
        {
            get
            {
                if (helpService == null)
                {
                    helpService = ServiceContainerCF.GetService<IHelpSystemService>();
                }
                return helpService;
            }
        }

        /// <summary>
        /// Gets <see cref="IMessageBoxServiceIde"/>
        /// </summary>
        private IMessageBoxServiceIde MessageBox
        {
            get
            {
                if (messageBoxService == null)
                {
                    messageBoxService = ServiceContainerCF.GetService<IMessageBoxServiceIde>();
                }
                return messageBoxService;
            }
        }

        /// <summary>
        /// This method implements a new project command.
        /// </summary>
        internal void NewProject()
        {
            // A successful new-project dialog ends the command here.
            if (Project.NewProjectUI())
            {
                return;
            }

            // If the dialog failed but a project is still loaded, that project stays on screen;
            // the welcome screen shows only when nothing is open.
            if (Project.Project != null)
            {
                return;
            }

            ShowWelcomeScreen();
        }

        /// <summary>
        /// This method implements the open project command.
        /// </summary>
        /// <param name="projectPath">New project path.</param>
        internal void Open(string projectPath)
        {
            // A null or empty path lets the project manager ask the user for the project; any
            // other value is opened directly.
            if (string.IsNullOrEmpty(projectPath))
            {
                if (Project.OpenProject())
                {
                    return;
                }
            }
            else if (Project.OpenProject(projectPath))
            {
                return;
            }

            // On failure the welcome screen is shown only when no project remains open, so a
            // failed open never hides the current project.
            if (Project.IsProjectOpen)
            {
                return;
            }

            ShowWelcomeScreen();
        }

        /// <summary>
        /// This method implements a project close command.
        /// </summary>
        internal void CloseProject()
        {
            // Passes true to the project manager's close call; the meaning of that flag lies with
            // the project manager.
            Project.CloseProject(true);
        }

        /// <summary>
        /// This method implements the save project command.
        /// </summary>
        internal void SaveProject()
        {
            Project.SaveProject();
        }

        /// <summary>
        /// This method implements the save project as command.
        /// </summary>
        internal void SaveProjectAs()
        {
            // Null is handed to SaveProjectAs as its only argument, leaving the choice of target
            // to the project manager.
            Project.SaveProjectAs(null);
        }

        /// <summary>
        /// This method implements the Backup project command.
        /// </summary>
        internal void ShowBackupProject()
        {
            Project.ShowBackupProject();
        }
        /// <summary>
        /// This method implements the upgrading project backup command.
        /// </summary>
        internal void UpgradeProjectBackup()
        {
            Project.ShowUpgradeAssistant();
        }

        /// <summary>
        /// This method implements a exit command.
        /// </summary>
        internal void Exit()
        {
            // GetServiceSafe may return null, in which case the command does nothing; otherwise
            // closing the main window starts the normal shutdown path of the window.
            IWindowService windowManager = ServiceContainerCF.GetServiceSafe<IWindowService>();
            if (windowManager != null)
            {
                windowManager.MainWindow.Close();
            }
        }

        /// <summary>
        /// This method implements project settings import command.
        /// </summary>
        internal void ImportProductSettings()
        {
            Peldevio.ApplicationFramework.Tools.Settings.ImportProductSettings.Instance.RequestImport();
        }

        /// <summary>
        /// This property indicates if the import project command is supported.
        /// </summary>
        internal bool ImportProductSettingsEnabled
        {
            get
            {
                return Peldevio.ApplicationFramework.Tools.Settings.ImportProductSettings.Instance.IsImportSupported;
            }
        }

        /// <summary>
        /// This method implements a update project command.
        /// </summary>
        internal void UpdateApplication()
        {
            // The wait cursor is reset in the finally block once the update information has been
            // read.
            Mouse.SetCursor(Cursors.Wait);

            IUpdateService updateService = ServiceContainerCF.GetServiceSafe<IUpdateService>();
            if (updateService == null)
            {
                return;
            }

            try
            {
                // With version information present, its ItemUrl is passed to Process.Start, which
                // hands it to the shell to open; without it, nothing is opened.
                if (updateService.LatestVersionInformation != null)
                {
                    System.Diagnostics.Process.Start(updateService.LatestVersionInformation.ItemUrl);
                }
            }
            finally
            {
                Mouse.SetCursor(null);
            }
        }

        /// <summary>
        /// This method implements the Drivers updates offline command.
        /// </summary>
        internal void OfflineDriversUpdate()
        {
            // Drivers change only on a saved project: a dirty project must be saved first, and
            // answering No (the default button) cancels the whole update.
            if (Project.IsProjectDirty)
            {
                if (MessageBox.Show(TextsIde.UpdateDrivers_SaveProject, TextsIde.SaveProject, PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Question, PeldevioMessageBoxDefaultButton.Button2, PeldevioDialogResult.Yes) == PeldevioDialogResult.Yes)
                {
                    Project.SaveProject();
                }
                else
                {
                    return;
                }
            }

            // Order matters: drivers are replaced first, then the controller manager is
            // re-initialized, so the compatibility lookup in UpdateControllerParameter runs
            // against the refreshed driver set.
            updateDriverService.Value.UpdateDriversFromFile();
            controllerManagerService.Value.Initialize();
            UpdateControllerParameter();
        }

        /// <summary>
        /// This method implements the Drivers updates Online command.
        /// </summary>
        internal void OnlineDriversUpdate()
        {
            // Same save-or-cancel gate as the offline update; only the source of the new drivers
            // differs.
            if (Project.IsProjectDirty)
            {
                if (MessageBox.Show(TextsIde.UpdateDrivers_SaveProject, TextsIde.SaveProject, PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Question, PeldevioMessageBoxDefaultButton.Button2, PeldevioDialogResult.Yes) == PeldevioDialogResult.Yes)
                {
                    Project.SaveProject();
                }
                else
                {
                    return;
                }
            }

            updateDriverService.Value.UpdateDriversFromInternet();
            controllerManagerService.Value.Initialize();
            UpdateControllerParameter();
        }

        /// <summary>
        /// This method implements a about command.
        /// </summary>
        internal void ShowAbout()
        {
            ServiceContainerCF.GetService<IAboutService>().ShowAboutBox();
        }

        /// <summary>
        /// This method implements the help command.
        /// </summary>
        internal void Help_Info()
        {
            // Opens help at a fixed topic identifier passed as is to the help service.
            Help.ShowHelp("HIDP_0001");
        }

        /// <summary>
        /// Shows the welcome screen.
        /// </summary>
        private void ShowWelcomeScreen()
        {
            // A missing welcome screen service is tolerated; the command then simply shows
            // nothing.
            IWelcomeScreenService welcomeScreenService = ServiceContainerCF.GetServiceSafe<IWelcomeScreenService>();
            if (welcomeScreenService == null)
            {
                return;
            }
            welcomeScreenService.ShowWelcomeScreen();
        }

        /// <summary>
        /// decide whether to accept the suggested name for the screen.
        /// </summary>
        /// <param name="screenName">name of the screen</param>
        /// <param name="screen">screen object</param>
        /// <returns>true if the new screen name is acceptable, false otherwise</returns>
        public bool ShouldKeep(string screenName, IScreen screen)
        {
            //if screen name is null or empty, keep only when screen is non-null.
            if (string.IsNullOrEmpty(screenName))
            {
                // With no name, the decision rests on the screen object alone: true for any
                // non-null screen; every non-empty name is accepted regardless of the screen.
                return screen != null;
            }

            return true;
        }

        /// <summary>
        /// Adds the new screen to the project.
        /// </summary>
        /// <param name="parent">Screen group project where the screen will be added.</param>
        /// <returns>The item that has been added.</returns>
        internal IScreenDesignerProjectItem AddNewScreen(IScreenGroupProjectItem parent)
        {
            // The parent group is identified only by its Name, so a null parent throws here; the
            // new screen is opened in the editor before being returned.
            IScreenDesignerProjectItem newScreen = Project.AddNewScreen(parent.Name);
            newScreen.Show();
            return newScreen;
        }

        /// <summary>
        /// Adds the new screen group to the project.
        /// </summary>
        /// <param name="parent">Screen group project where the screen group will be added.</param>
        /// <returns>The screen group that has been added.</returns>
        internal IScreenGroupProjectItem AddNewScreenGroup(IScreenGroupProjectItem parent)
        {
            // Unlike AddNewScreen, the new group is returned without being shown.
            return Project.AddNewScreenGroup(parent.Name);
        }

        /// <summary>
        /// Convenience overload: no explicit name, so the project manager chooses one, and the
        /// designer is shown.
        /// </summary>
        internal IDesignerProjectItem AddNewDesigner(Type designerType)
        {
            return AddNewDesigner(designerType, null, true);
        }

        /// <summary>
        /// Returns null when the name is taken; the user sees an information box naming the
        /// clashing name, and no exception leaves this method.
        /// </summary>
        internal IDesignerProjectItem AddNewDesigner(Type designerType, string name, bool show = true)
        {
            if (designerType == null)
            {
                throw new ArgumentNullException("designerType");
            }

            IDesignerProjectItem newDesigner = null;

            try
            {
                // The two boolean arguments are forwarded unchanged; name may be null when the
                // caller wants a generated name.
                newDesigner = Project.AddNewDesigner(designerType, true, false, name);
            }
            catch (NameAlreadyExistsException exception)
            {
                IMessageBoxServiceIde messageBox = ServiceContainerCF.GetService<IMessageBoxServiceIde>();
                messageBox.Show(string.Format(TextsIde.DesignerAlreadyExistsMessage, exception.Name), TextsIde.DesignerAlreadyExistsCaption, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Information, PeldevioDialogResult.OK);
            }

            if (newDesigner == null)
            {
                return null;
            }

            // Callers that build designers in the background pass show = false to keep the new
            // designer closed.
            if (show)
            {
                newDesigner.Show();
            }

            return newDesigner;
        }

        /// <summary>
        /// decide whether to accept the suggested name for the designer.
        /// </summary>
        /// <param name="designerName">name of the Designer</param>
        /// <param name="designer">designer object</param>
        /// <returns>true if the new designer name is acceptable, false otherwise</returns>
        public bool ShouldKeep(string designerName, IPeldevioDesignerHost designer)
        {
            // A designer is kept only when its project item can be found and reports itself
            // deletable; an unresolved item yields false.
            IDesignerProjectItem designerItem = GetDesignerProjectItem(designerName, designer);
            if (designerItem == null)
            {
                return false;
            }
            //if designerprojectitem is deletable, keep true.
            return designerItem.IsDeletable;
        }

        /// <summary>
        /// To modify the selected screen name with the given screen name
        /// </summary>
        /// <param name="screenName">name of the screen</param>
        /// <param name="screenDesigner">screen designer object</param>
        internal void ModifyScreenName(string screenName, IPeldevioDesignerHost screenDesigner)
        {
            // Walks from the designer host to the screen editor's adorned element; a root designer
            // that is not an IScreenRootDesigner makes this cast throw.
            var ixsato = ((IScreenRootDesigner)screenDesigner.RootDesigner).DefaultView.ScreenEditor;
            EditorControl ixsatoEditoControl = (EditorControl)(object)ixsato.EditorAdorner.AdornedElement;
            System.Windows.Controls.Canvas editorcanvas = ixsatoEditoControl.Canvas;
            System.Windows.Documents.AdornerLayer adnlayer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(editorcanvas);
            // The adorner is stored in a field so that OnScreenLoaded can later find, remove and
            // dispose it.
            modifyingScreenAdorner = new ModifyingScreenAdorner(editorcanvas, screenDesigner);
            modifyingScreenAdorner.Visibility = Visibility.Visible;
            adnlayer.Add(modifyingScreenAdorner);
        }

        /// <summary>
        /// Called when the designer has loaded
        /// </summary>
        /// <param name="screenName">name of the screen</param>
        /// <param name="screenDesigner">screen designer object</param>
        internal void OnScreenLoaded(string screenName, IPeldevioDesignerHost screenDesigner)
        {
            // Null hosts and non-screen root designers are ignored, so the call is harmless for
            // other designer kinds.
            if (screenDesigner == null)
            {
                return;
            }

            IScreenRootDesigner designer = screenDesigner.RootDesigner as IScreenRootDesigner;
            if (designer == null)
            {
                return;
            }

            EditorControl ixsatoEditoControl = (EditorControl)(object)designer.DefaultView.ScreenEditor.EditorAdorner.AdornedElement;
            System.Windows.Controls.Canvas editorcanvas = ixsatoEditoControl.Canvas;

            // Only acts when a rename adorner is pending; otherwise loading a screen changes
            // nothing.
            if (modifyingScreenAdorner != null)
            {
                System.Windows.Documents.AdornerLayer adnlayer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(editorcanvas);
                adnlayer.Remove(modifyingScreenAdorner);
                // The adorner is detached from the layer before disposal and the field is cleared,
                // so a later load does not remove it twice.
                modifyingScreenAdorner.Dispose();
                modifyingScreenAdorner = null;

                //after closing the screen name modifying adoner, notifying the NOM, So that modifications in the screen will be updated in NOM
                IObjectNotificationService notificationService = ServiceContainerCF.GetService<IObjectNotificationService>();
                // Raised only after the adorner is gone, so the screen's edits during the rename
                // reach listeners of the notification service.
                notificationService.NotifyObjectChanged(false);
            }
        }

        /// <summary>
        /// Deletes the designer.
        /// </summary>
        /// <param name="designerName">The name of the designer</param>
        /// <param name="designer">The designer</param>
        internal void DeleteDesigner(string designerName, IPeldevioDesignerHost designer)
        {
            // The item is resolved by name first, falling back to the designer host; an
            // unresolvable item makes the call a no-op.
            IDesignerProjectItem designerItem = GetDesignerProjectItem(designerName, designer);
            if (designerItem == null)
            {
                return;
            }
            DeleteDesigner(designerItem);
        }

        /// <summary>
        /// Deletes a project item.
        /// </summary>
        /// <param name="item">Item to be deleted.</param>
        /// <returns>True if the item has been deleted, false otherwise.</returns>
        internal bool DeleteProjectItem(IProjectItem item)
        {
            // Only screen groups get the extra checks; any other item is deleted at once without
            // confirmation.
            if (item is IScreenGroupProjectItem)
            {
                if (MessageBox.Show(string.Format("{0}{1}", TextsIde.ScreenGroupDeleteText, TextsIde.DoYouWantToContinue), string.Format("{0}{1}", TextsIde.DeletingHeader, item.Name), PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Question, PeldevioMessageBoxDefaultButton.Button1, PeldevioDialogResult.Yes) == PeldevioDialogResult.No)
                {
                    return false;
                }

                // Cast is lazy, so each item is converted as Count and the later queries enumerate
                // it, and any item that is not an IScreenDesignerProjectItem throws then.
                IEnumerable<IScreenDesignerProjectItem> screenInformation = GetTrendDesignerItems().Cast<IScreenDesignerProjectItem>();
                // When the number of these items equals the group's child count, deletion is
                // refused with an error box; for example 3 items and a group of 3 children stops
                // here.
                if (screenInformation.Count() == item.ProjectItems.Length)
                {
                    MessageBox.Show(TextsIde.ErrorMessageOnTryingToDeleteGroupWithLastScreens, TextsIde.DeletingHeader + item.Name, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);
                    return false;
                }

                // Runs before the group is removed so the startup screen can still be compared
                // against the group's members.
                RemoveChildrenAndBrokenReferences(item, screenInformation);
            }

            // Project.Project must be non-null here; this overload does not check it.
            Project.Project.DeleteChildItem(item);
            return true;
        }

        /// <summary>
        /// Removes broken references when a group is deleted.
        /// </summary>
        /// <param name="item">The group project item.</param>
        /// <param name="screenInformation">The list of screen project items.</param>
        private void RemoveChildrenAndBrokenReferences(IProjectItem item, IEnumerable<IScreenDesignerProjectItem> screenInformation)
        {
            // SingleOrDefault expects at most one screen that is in this group and is the startup
            // screen; when one is found, First picks the first screen outside the group, or with
            // no group, as the new startup screen, and throws if there is none.
            if (screenInformation.SingleOrDefault(scr => scr.Group != null && scr.Group.Equals(item.Name) && scr.Name.Equals(Project.Project.StartupScreen)) != null)
            {
                Project.Project.StartupScreen = screenInformation.First(scr => scr.Group == null || scr.Group != null && scr.Group.Equals(item.Name) == false).Name;
            }
        }

        /// <summary>
        /// Returns false without side effects when no project is loaded, when the last item would
        /// go, or when the user declines; returns true after deletion.
        /// </summary>
        internal bool DeleteDesigner(IDesignerProjectItem designerItem)
        {
            if (Project == null || Project.Project == null)
            {
                return false;
            }

            // Type.GetType with a namespace-qualified name and no assembly name searches only the
            // calling assembly and mscorlib, returning null if the type is not found there.
            Type designerType = Type.GetType("Peldevio.ApplicationFramework.Tools.TrendValue.TrendValuesDesigner");
            bool isTrendDesigner = designerItem.DesignerType == designerType;
            if (isTrendDesigner)
            {
                // Refuses to delete the last item of the kind, showing an error; the user is not
                // asked to confirm first.
                if (IsLastFileOfType(designerItem))
                {
                    return false;
                }
            }

            if (DoDeletionConfirmation(designerItem.DisplayName) == false)
            {
                return false;
            }

            // Startup is moved before the item is removed, while the list still holds the deleted
            // item, which HandleItemDeleted skips by name.
            if (isTrendDesigner && designerItem.Name == Project.Project.StartupScreen)
            {
                HandleItemDeleted(designerItem);
            }

            Project.Project.DeleteChildItem(designerItem);

            // Built output is named after the designer inside the current target's build folder;
            // only the first existing extension is deleted, so a runner file remains if a target
            // file was present.
            string path = Path.Combine(targetService.Value.CurrentTargetInfo.BuildFilesPath, designerItem.Name);
            if (File.Exists(path + ProjectFileExtension.TargetFile))
            {
                File.Delete(path + ProjectFileExtension.TargetFile);
            }
            else if (File.Exists(path + ProjectFileExtension.RunnerFile))
            {
                File.Delete(path + ProjectFileExtension.RunnerFile);
            }

            return true;
        }

        /// <summary>
        /// A non-empty name takes precedence and is looked up in the project; only with no name
        /// does the host's own service supply the item.
        /// </summary>
        private IDesignerProjectItem GetDesignerProjectItem(string designerName, IPeldevioDesignerHost designer)
        {
            IProjectItemFinder projectItemFinder = ServiceContainerCF.GetServiceSafe<IProjectItemFinder>();
            if (projectItemFinder == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(designerName) == false)
            {
                return projectItemFinder.GetProjectItem(designerName) as IDesignerProjectItem;
            }

            if (designer == null)
            {
                return null;
            }

            // The designer host acts as a service provider; a host lacking the item service yields
            // null.
            IDesignerProjectItemService designerItemService = designer.GetService(typeof(IDesignerProjectItemService)) as IDesignerProjectItemService;
            if (designerItemService == null)
            {
                return null;
            }
            return designerItemService.Instance;
        }

        private bool IsLastFileOfType(IDesignerProjectItem designerItem)
        {
            // Counts of 0 or 1 both block deletion and show the error, so this returns true
            // whenever no other item would remain.
            if (GetTrendDesignerItems().Count <= 1)
            {
                MessageBox.Show(TextsIde.ErrorMessageOnTryingToDeleteLastScreen, TextsIde.DeletingHeader + designerItem.Name, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);
                return true;
            }

            return false;
        }

        private IList<IDesignerProjectItem> GetTrendDesignerItems()
        {
            IProjectItemFinder projectItemFinder = ServiceContainerCF.GetServiceSafe<IProjectItemFinder>();
            if (projectItemFinder == null)
            {
                // An empty list lets callers count and enumerate without a null check when the
                // finder service is absent.
                return new List<IDesignerProjectItem>();
            }

            // Looked up by type name at run time; the items returned depend entirely on what the
            // finder matches for that type.
            Type valuesDesignerType = Type.GetType("Peldevio.ApplicationFramework.Tools.TrendValue.TrendValueDocumentItem");
            return projectItemFinder.GetProjectItems(valuesDesignerType);
        }

        private bool DoDeletionConfirmation(string designerName)
        {
            // Only an explicit Yes confirms; No, the default second button, or closing the box all
            // count as a refusal.
            if (MessageBox.Show(TextsIde.DoYouWantToContinue, TextsIde.DeletingHeader + designerName, PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Question, PeldevioMessageBoxDefaultButton.Button2, PeldevioDialogResult.Yes) != PeldevioDialogResult.Yes)
            {
                return false;
            }

            return true;
        }

        private void HandleItemDeleted(IDesignerProjectItem designerItem)
        {
            // Picks the first item whose name differs from the deleted one; for items A, B, C with
            // A deleted, B becomes the startup screen, and with no other item the startup screen
            // is left unchanged.
            using (IEnumerator<IDesignerProjectItem> items = GetTrendDesignerItems().GetEnumerator())
            {
                while (items.MoveNext())
                {
                    IDesignerProjectItem currentItem = items.Current;
                    if (currentItem.Name != designerItem.Name)
                    {
                        Project.Project.StartupScreen = currentItem.Name;
                        break;
                    }
                }
            }
        }

        private void UpdateControllerParameter()
        {
            string compatibleDriverFileInfoFilePath = null;

            // Only Natural32bit controllers are processed; all other driver formats are skipped
            // untouched.
            foreach (var controller in opcClient.Value.Controllers)
            {
                if (controller.DriverFormat != Interfaces.Constants.DriverFormat.Natural32bit)
                {
                    continue;
                }
                // Both info files sit in the project folder under the controller's name; for
                // controller PLC1 these are PLC1.NDFInfo and PLC1.DFInfo.
                string controllerPath = Path.Combine(Project.Project.FolderPath, controller.Name);
                string driverFileInfoDefault = controllerPath + ".NDFInfo";
                string driverFileInfoExt = controllerPath + ".DFInfo";

                // The compatible driver is derived from the controller's initialization string and
                // may be null.
                compatibleDriverFileInfoFilePath = controllerManagerService.Value.GetCompatibleGde(controller.DriverInitializationString);

                // Fix drivers with outdated driver file names
                controller.Driver = compatibleDriverFileInfoFilePath;
                // The .NDFInfo file is rewritten with the driver attribute even when the lookup
                // gave null; only the later parameter rewrite is skipped for null.
                DriverFileInfo driverInfo = new DriverFileInfo(driverFileInfoDefault);
                driverInfo.SetAttribute(DriverFileInfo.DriverAttributeName, compatibleDriverFileInfoFilePath);
                driverInfo.Save();

                if (compatibleDriverFileInfoFilePath == null)
                {
                    continue;
                }

                UpdateParameters(driverFileInfoExt, compatibleDriverFileInfoFilePath);
            }
        }

        private void UpdateParameters(string driverPath, string compatibleDriverFileInfoFilePath)
        {
            // Keeps the file name up to its first dot; for Drivers\Abc.v2.gde this gives Abc.
            string compatibleDriverFileName = compatibleDriverFileInfoFilePath.Split('\\').Last().Split('.').First();
            // ReadAllLines throws if the .DFInfo file does not exist; an empty file returns
            // without writing.
            string[] driverFile = File.ReadAllLines(driverPath);
            if (driverFile.IsNullOrEmpty())
            {
                return;
            }

            // Lookbehind and lookahead capture the text between Name tags without the tags, and
            // only the first line is searched; a line without the tags gives an empty match and
            // leaves the file untouched.
            Regex regEx = new Regex(@"(?<=\<Name\>)(.*)(?=\<\/Name\>)");
            string match = regEx.Match(driverFile[0]).Groups[1].Value;
            if (match.Length == 0)
            {
                return;
            }
            // Replace swaps every occurrence of the old name on that line, so <Name>Old</Name>
            // with Abc becomes <Name>Abc</Name>; the other lines are written back unchanged.
            driverFile[0] = driverFile[0].Replace(match, compatibleDriverFileName);
            File.WriteAllLines(driverPath, driverFile);
        }
    }
}
