/*
 * Supplies fixed wizard settings through explicit interface members: empty strings for the name,
 * location and both file paths, no driver or terminal, and both availability flags switched on.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard
{
    public class CreateNewProjectWizardSettingsService : ICreateNewProjectWizardSettingsService
    {
        string ICreateNewProjectWizardSettingsService.ProjectName => string.Empty;
        string ICreateNewProjectWizardSettingsService.ProjectLocation => string.Empty;
        string ICreateNewProjectWizardSettingsService.NewProjectFilePath => string.Empty;
        string ICreateNewProjectWizardSettingsService.ImportProjectFilePath => string.Empty;
        /// <summary>
        /// Both driver and terminal come back null, so any caller that uses them must handle null.
        /// </summary>
        IControllerProtocol ICreateNewProjectWizardSettingsService.SelectedDriver => null;
        ITerminal ICreateNewProjectWizardSettingsService.SelectedTerminal => null;
        bool ICreateNewProjectWizardSettingsService.IsSelectLocationAvailable => true;
        bool ICreateNewProjectWizardSettingsService.IsFileSelectionEnabled => true;
    }
}
