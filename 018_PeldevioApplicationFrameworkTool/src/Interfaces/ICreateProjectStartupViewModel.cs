using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract TerminalSelectionScene and InstalledTemplateProjectsViewModel implement; the members its callers use.
    /// </summary>
    public interface ICreateProjectStartupViewModel
    {
        IList<string> RecentTerminals { get; set; }
        void UpdateRecentTerminals();
        Interfaces.ITerminal SelectedTerminal { get; set; }
        Guid TemplateProjectGuid { get; set; }
        ProjectWizardPanelGroup SelectedPanelTypeGroup { get; set; }
        bool SupportChangeResolution { get; set; }
        ScreenResolution Resolution { get; set; }
        bool ShowHeadlessProjects { get; set; }
        ITemplateProjectInformation SelectedTemplateProject { get; set; }
        IProject ReferenceProject { get; set; }
    }
}
