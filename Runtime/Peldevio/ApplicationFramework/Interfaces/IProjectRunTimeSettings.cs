using System.Drawing;

namespace Peldevio.ApplicationFramework.Interfaces
{
    using Peldevio.ApplicationFramework.Storage.Settings;

    public interface IProjectRunTimeSettings
    {
        /// <summary>
        /// Window settings applied to the main screen at runtime; StartupLocation and
        /// MainScreenSize describe the window before any maximize.
        /// </summary>
        string MainScreenTitle { get; set; }
        bool Topmost { get; set; }
        bool MaximizeOnStartup { get; set; }
        bool UseWideScrollbars { get; set; }
        Point StartupLocation { get; set; }
        Size MainScreenSize { get; set; }
        ScreenBorderStyle BorderStyle { get; set; }
        /// <summary>
        /// InputDelay is a plain int with no unit or range stated here.
        /// </summary>
        int InputDelay { get; set; }
        bool IsOnScreenKeyboardEnabled { get; set; }
        string KeyboardLayoutName { get; set; }
        TerminalGroup TerminalGroup { get; set; }
        IStorageProviderSettings StorageProviderSettings { get; set; }
        IOnScreenKeyboardSizeProperties OnScreenKeyboardSizeProperties { get; set; }
        /// <summary>
        /// With EnableWatchDogSettings the panel restarts when the project has not started within
        /// WatchDogTimeOut seconds.
        /// </summary>
        bool EnableWatchDogSettings { get; set; }
        int WatchDogTimeOut { get; set; }
        /// <summary>
        /// How the project draws its graphics (which symbol set it loads).
        /// </summary>
        Runtime.GraphicsQualityMode GraphicsQualityMode { get; set; }
        /// <summary>
        /// The project's time zone, as the operating system names it; with AdjustForDaylightSaving
        /// the clock follows its daylight saving time.
        /// </summary>
        string TimeZoneOSId { get; set; }
        bool AdjustForDaylightSaving { get; set; }
        /// <summary>
        /// With KeepDisplayOnWhileNotifierWindowIsVisible the display does not sleep while the
        /// notifier window shows.
        /// </summary>
        bool KeepDisplayOnWhileNotifierWindowIsVisible { get; set; }

        /// <summary>
        /// Whether a touch gives a beep.
        /// </summary>
        bool TouchBeep { get; set; }
    }
}
