/*
 * Shows the new-project wizard in create or import mode and returns the project settings. It also
 * supplies the target list, the import browse dialog, the startup scene with its view model, and
 * whether a project is being created.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ICreateNewProjectWizardService
    {
        IProjectSettings ShowCreateNewProjectWizard(bool import);

        System.Collections.Generic.IList<ITargetItem> GetTargets(bool filterMasterTerminal);

        string[] ShowImportBrowseDialog(ITargetItem targetItem, System.Func<string> showInformationDesignerBrowseDialog);

        void UpdateProjectSettings(System.Action createProjectFunc);

        object GetCreateProjectStartupScene();

        ICreateProjectStartupViewModel GetCreateProjectStartupViewModelFromView(object view);

        bool IsCreatingNewProject { get; }
    }
}
