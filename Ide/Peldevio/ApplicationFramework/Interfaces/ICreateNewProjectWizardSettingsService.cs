namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract CreateNewProjectWizardSettingsService and IXSATOCreateNewProjectWizardSettingsService implement; the members its callers use.
    /// </summary>
    public interface ICreateNewProjectWizardSettingsService
    {
        string ProjectName { get; }
        string ProjectLocation { get; }
        string NewProjectFilePath { get; }
        string ImportProjectFilePath { get; }
        IControllerProtocol SelectedDriver { get; }
        ITerminal SelectedTerminal { get; }
        bool IsFileSelectionEnabled { get; }
        bool IsSelectLocationAvailable { get; }
    }
}
