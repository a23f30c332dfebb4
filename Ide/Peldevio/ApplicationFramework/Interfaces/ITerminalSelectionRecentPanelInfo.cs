using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The recent panels of the new-project wizard's terminal page, as the wizard copies them to and
    /// from the project settings (TerminalSelectionScene implements it).
    /// </summary>
    public interface ITerminalSelectionRecentPanelInfo
    {
        IList<string> RecentTerminals { get; set; }
        ProjectWizardPanelGroup SelectedPanelTypeGroup { get; set; }
    }
}
