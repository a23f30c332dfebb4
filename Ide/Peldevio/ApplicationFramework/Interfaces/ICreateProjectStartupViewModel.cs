using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The start page of the new-project wizard, as the wizard reads it (TerminalSelectionScene and InstalledTemplateProjectsViewModel implement it).
    /// </summary>
    public interface ICreateProjectStartupViewModel
    {
        ITerminal SelectedTerminal { get; set; }
        Guid TemplateProjectGuid { get; }
    }
}
