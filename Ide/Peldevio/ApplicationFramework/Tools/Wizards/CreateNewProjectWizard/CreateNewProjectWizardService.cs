/*
 * Drives the create-new-project wizard: it shows the modal wizard view, lists target terminals
 * from a terminal manager service fetched through a lazy handle, and supplies the startup scene
 * and its view model. ShowCreateNewProjectWizard turns off tool windows and the ribbon, marks the
 * view as import or new, makes the main window its owner, then blocks until the dialog closes and
 * returns the view's result. Most members are virtual so a subclass can replace target listing,
 * import browsing or the startup scene.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard
{
    public class CreateNewProjectWizardService : ICreateNewProjectWizardService
    {
        /// <summary>
        /// Takes a lazy handle from the service container; GetTargets reads it only through Value.
        /// </summary>
        public CreateNewProjectWizardService() : this(ServiceContainerCF.GetServiceLazy<ITerminalManagerService>())
        {
        }

        public CreateNewProjectWizardService(ILazy<ITerminalManagerService> terminalManagerService)
        {
            _terminalManagerService = terminalManagerService;
        }

        public IProjectSettings ShowCreateNewProjectWizard(bool import)
        {
            var createNewProjectWizard = (CreateNewProjectWizardView) CreateNewProjectWizardView.Instance;
            var windowServiceIde = ServiceContainerCF.GetServiceSafe<IWindowServiceIde>();
            windowServiceIde.EnableToolWindowsAndRibbon(false);
            createNewProjectWizard.IsImport = import;
            createNewProjectWizard.MakeMainWindowOwner();
            createNewProjectWizard.ShowDialog();
            return createNewProjectWizard.WizardResult;
        }

        public virtual IList<ITargetItem> GetTargets(bool includeHeadless)
        {
            // With includeHeadless false, headless terminals are dropped; the rest are sorted
            // ascending by SortingPriority.
            var list = _terminalManagerService.Value.GetTerminalList(false).Where(_ =>
            {
                if (includeHeadless)
                    return true;
                return !_.IsHeadless;
            }).OrderBy(_ => _.SortingPriority).ToList();
            var bindingList = new BindingList<ITargetItem>();
            list.ForEach(_ => bindingList.Add((ITargetItem) new TerminalItem(_)));
            return bindingList;
        }

        public virtual void UpdateProjectSettings(System.Action createProjectFunc)
        {
            createProjectFunc();
        }

        public virtual string[] ShowImportBrowseDialog(ITargetItem targetItem, Func<string> showInformationDesignerBrowseDialog)
        {
            // Always yields exactly one entry; a null from the browse delegate becomes an empty
            // string.
            var strArray = new string[1];
            strArray[0] = showInformationDesignerBrowseDialog();
            var strArray1 = strArray;

            if (strArray1[0] == null)
                strArray1[0] = string.Empty;
            return strArray1;
        }

        public virtual object GetCreateProjectStartupScene()
        {
            return new TerminalSelectionScene();
        }

        public virtual ICreateProjectStartupViewModel GetCreateProjectStartupViewModelFromView(object view)
        {
            // Gives null when the view is not a TerminalSelectionScene.
            return view as TerminalSelectionScene;
        }

        public virtual bool IsCreatingNewProject { get; } = false;

        private readonly ILazy<ITerminalManagerService> _terminalManagerService;
    }
}
