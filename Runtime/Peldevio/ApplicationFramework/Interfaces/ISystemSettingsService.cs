using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Interface defining the System Settings Service.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ISystemSettingsService
    {
        /// <summary>
        /// Method for opening the Windows CE system settings dialogs
        /// </summary>
        [Action(
            Name = "ShowSystemSettings",
            ActionName = "Show System Settings",
            GroupName = "SettingsActionGroup",
            Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/SystemSettings.png",
            EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.SystemSettingsActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
            ReferenceType = ReferenceType.Service,
            KeyPanelIsSupported = KeyPanelSupport.Supported,
            HeadlessIsSupported = HeadlessSupport.OnlyPanelsWithDisplay)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void Show(string settingsCategory);
    }
}
