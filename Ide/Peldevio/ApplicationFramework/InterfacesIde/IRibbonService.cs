using Peldevio.ApplicationFramework.Interfaces;
using DevComponents.DotNetBar.Rendering;

namespace Peldevio.ApplicationFramework.InterfacesIde
{
    /// <summary>
    /// Controls the ribbon: tool window buttons, layout, tabs and enabling.
    /// </summary>
    public interface IRibbonService 
    {
        /// <summary>
        /// Add a new button which shows a tool window.
        /// </summary>
        /// <param name="name">The button text</param>
        /// <param name="toolWindow">The tool window which should shown if the user click the button.</param>
        void AddToolWindowButton(string name, IToolWindow toolWindow);

        void UpdateLayout();

        /// <summary>
        /// Colour scheme of the ribbon, from DotNetBar.
        /// </summary>
        eOffice2007ColorScheme Office2007ColorTable { get; }

        void ShowDefaultTab();

        bool IsHomeTabSelected();

        /// <summary>
        /// When false, the ribbon does not refresh its content.
        /// </summary>
        bool RibbonUpdateContentEnabled { get; set; }

        /// <summary>
        /// Enables ribbon and toolwindows
        /// </summary>
        void EnableToolWindowsAndRibbon(bool enable, bool includeActiveScreenWindow);
    }
}
