using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The IDE's main ribbon: created when a project's desktop is shown, its tabs and resources.
    /// </summary>
    public interface IRibbonService
    {
        void CreateRibbon();

        void ShowDefaultTab();

        bool IsHomeTabSelected();

        /// <summary>
        /// When false, the ribbon does not refresh its content.
        /// </summary>
        bool RibbonUpdateContentEnabled { get; set; }

        void AddResourceDictionary(ResourceDictionary resourceDictionary);
    }
}
