using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.RegionSettings
{
    /// <summary>
    /// Public interface for a region settings service
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IRegionSettingsService
    {
        /// <summary>
        /// ActionMethod to open the change region dialog.
        /// </summary>
        [Peldevio.ApplicationFramework.Interfaces.Action(
            Name = "ShowRegionSelector",
            ActionName = "Show Region Selector",
            GroupName = "SettingsActionGroup",
            Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/TimeZoneEdit.png",
            ReferenceType = Peldevio.ApplicationFramework.Interfaces.ReferenceType.Service,
            KeyPanelIsSupported = Peldevio.ApplicationFramework.Interfaces.KeyPanelSupport.Supported,
            HeadlessIsSupported = Peldevio.ApplicationFramework.Interfaces.HeadlessSupport.OnlyPanelsWithDisplay)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void ShowChangeRegionDialog();
    }
}
