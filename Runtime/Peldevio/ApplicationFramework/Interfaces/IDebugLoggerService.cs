using System.ComponentModel;
namespace Peldevio.ApplicationFramework.Interfaces
{
    using Peldevio.ApplicationFramework.Interfaces.Features;

    /// <summary>
    /// Debug Logger Service Interface
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Always)]
    public interface IDebugLoggerService
    {
        /// <summary>
        /// Enables the debug logger.
        /// </summary>
        [Action(
            Name = "EnableDebugLogger",
            ActionName = "Enable Debug Logger",
            Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/EnableDebugger.png",
            ReferenceType = ReferenceType.Service,
            KeyPanelIsSupported = KeyPanelSupport.Supported,
            HeadlessIsSupported = HeadlessSupport.HeadlessAndDisplaysSupported)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        void EnableDebugLogger();

        /// <summary>
        /// Disables the debug logger.
        /// </summary>
        [Action(
            Name = "DisableDebugLogger",
            ActionName = "Disable Debug Logger",
            Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/DisableDebugger.png",
            ReferenceType = ReferenceType.Service,
            KeyPanelIsSupported = KeyPanelSupport.Supported,
            HeadlessIsSupported = HeadlessSupport.HeadlessAndDisplaysSupported)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        void DisableDebugLogger();

        /// <summary>
        /// Copies the log to a usb memory.
        /// </summary>
        [Action(
            Name = "CopyLoggToUsbMemory",
            ActionName = "Copy Log To Usb Memory",
            Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/CopyDebugLoggToUsb.png",
            ReferenceType = ReferenceType.Service,
            KeyPanelIsSupported = KeyPanelSupport.Supported,
            HeadlessIsSupported = HeadlessSupport.HeadlessAndDisplaysSupported)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        void CopyLogToUsbMemory(ExportLocation exportDebugLogAction);

        /// <summary>
        /// Updates the status.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        void UpdateStatus();

        /// <summary>
        /// Gets a value indicating whether [debug logger active].
        /// </summary>
        /// <value><c>true</c> if [debug logger active]; otherwise, <c>false</c>.</value>
        [EditorBrowsable(EditorBrowsableState.Always)] 
        bool DebugLoggerEnabled();

        /// <summary>
        /// Occurs when [debug logger changed].
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        event System.EventHandler DebugLoggerChanged;
    }
}
