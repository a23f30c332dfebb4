using System.Drawing;
using Peldevio.ApplicationFramework.Common.Keyboard;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Storage.Settings;

namespace Peldevio.ApplicationFramework.Common.Runtime
{
    /// <summary>
    /// A settings object that holds project related run-time settings.
    /// </summary>
    public class ProjectSettings : IProjectRunTimeSettings
    {
        #region Instance and static fields
        private string mainScreenTitle;
        private bool topmost;
        private bool maximizeOnStartup;
        private Point startupLocation;
        private Size mainScreenSize;
        private ScreenBorderStyle borderStyle;
        private int inputDelay;
        private bool isOnScreenKeyboardEnabled;
        private string keyboardLayoutName;
        private IOnScreenKeyboardSizeProperties onScreenKeyboardSizeProperties;
        private TerminalGroup terminalGroup;
        private IStorageProviderSettings storageProviderSettings;
        private bool enableWatchDogSettings;
        private int watchDogTimeOut;
        private bool useWideScrollbars;
        private string timeZoneOSId;
        private bool adjustForDaylightSaving;
        private bool keepDisplayOnWhileNotifierWindowIsVisible;

        private bool touchBeep;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ProjectSettings class.
        /// </summary>
        public ProjectSettings()
        {
            this.MainScreenTitle = string.Empty;
            this.MaximizeOnStartup = true;
            this.IsOnScreenKeyboardEnabled = true;
            this.KeyboardLayoutName = @"..\..\..\OnScreenKeyboard\Layouts\QwertyContainsNumbersLayout.xml";
            this.OnScreenKeyboardSizeProperties = new OnScreenKeyboardSizeProperties();
            this.MainScreenSize = new Size(800, 600);
            this.BorderStyle = ScreenBorderStyle.None;
            this.Topmost = false;
            ((IProjectRunTimeSettings)this).UseWideScrollbars = false;
            this.StartupLocation = new Point(0, 0);
            this.StorageProviderSettings = null;
        }

        #endregion

        #region Protected/internal properties

        /// <summary>
        /// Gets or sets the main screen title.
        /// </summary>
        protected virtual string MainScreenTitle
        {
            get { return this.mainScreenTitle; }
            set { this.mainScreenTitle = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the main form should be displayed as topmost. The taskbar remains visible.\
        /// To make the taskbar invisible, we select the entire screen size.
        /// </summary>
        protected virtual bool Topmost
        {
            get { return this.topmost; }
            set { this.topmost = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the main form should be maximized on startup. The taskbar and the top
        /// softkey band remains visible.
        /// </summary>
        protected virtual bool MaximizeOnStartup
        {
            get { return this.maximizeOnStartup; }
            set { this.maximizeOnStartup = value; }
        }

        /// <summary>
        /// Gets or sets the start-up location of the main form.
        /// </summary>
        protected virtual Point StartupLocation
        {
            get { return this.startupLocation; }
            set { this.startupLocation = value; }
        }

        /// <summary>
        /// Gets or sets the size of the main screen.
        /// </summary>
        protected virtual Size MainScreenSize
        {
            get { return this.mainScreenSize; }
            set { this.mainScreenSize = value; }
        }

        /// <summary>
        /// Gets or sets the border style for the main form.
        /// </summary>
        protected virtual ScreenBorderStyle BorderStyle
        {
            get { return this.borderStyle; }
            set { this.borderStyle = value; }
        }

        /// <summary>
        /// Gets or sets the input delay in milliseconds.
        /// </summary>
        protected virtual int InputDelay
        {
            get { return this.inputDelay; }
            set { this.inputDelay = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the onscreen keyboard is enabled.
        /// </summary>
        protected virtual bool IsOnScreenKeyboardEnabled
        {
            get { return this.isOnScreenKeyboardEnabled; }
            set { this.isOnScreenKeyboardEnabled = value; }
        }

        /// <summary>
        /// Gets or sets the keyboard layout for the onscreen keyboard.
        /// </summary>
        protected virtual string KeyboardLayoutName
        {
            get { return this.keyboardLayoutName; }
            set { this.keyboardLayoutName = value; }
        }

        /// <summary>
        /// Gets or sets the properties used for the onscreen keyboard.
        /// </summary>
        protected virtual IOnScreenKeyboardSizeProperties OnScreenKeyboardSizeProperties
        {
            get { return this.onScreenKeyboardSizeProperties; }
            set { this.onScreenKeyboardSizeProperties = value; }
        }

        /// <summary>
        /// Gets or sets the terminal group container.
        /// </summary>
        protected virtual TerminalGroup TerminalGroup
        {
            get { return this.terminalGroup; }
            set { this.terminalGroup = value; }
        }

        /// <summary>
        /// Gets or sets properties for all types of storage providers.
        /// </summary>
        protected virtual IStorageProviderSettings StorageProviderSettings
        {
            get { return this.storageProviderSettings; }
            set { this.storageProviderSettings = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether watchdog settings will be enabled.
        /// </summary>
        protected virtual bool EnableWatchDogSettings
        {
            get { return this.enableWatchDogSettings; }
            set { this.enableWatchDogSettings = value; }
        }

        /// <summary>
        /// Gets or sets the watchdog time out value.
        /// </summary>
        protected virtual int WatchDogTimeOut
        {
            get { return this.watchDogTimeOut; }
            set { this.watchDogTimeOut = value; }
        }

        /// <summary>
        /// Gets or sets how the project draws its graphics.
        /// </summary>
        protected virtual Interfaces.Runtime.GraphicsQualityMode GraphicsQualityMode { get; set; }

        #endregion

        #region IProjectRunTimeSettings Explicit Interface Implementation

        string IProjectRunTimeSettings.MainScreenTitle
        {
            get { return this.MainScreenTitle; }
            set { this.MainScreenTitle = value; }
        }

        bool IProjectRunTimeSettings.Topmost
        {
            get { return this.Topmost; }
            set { this.Topmost = value; }
        }

        bool IProjectRunTimeSettings.MaximizeOnStartup
        {
            get { return this.MaximizeOnStartup; }
            set { this.MaximizeOnStartup = value; }
        }

        bool IProjectRunTimeSettings.UseWideScrollbars
        {
            get { return this.useWideScrollbars; }
            set { this.useWideScrollbars = value; }
        }

        Point IProjectRunTimeSettings.StartupLocation
        {
            get { return this.StartupLocation; }
            set { this.StartupLocation = value; }
        }

        Size IProjectRunTimeSettings.MainScreenSize
        {
            get { return this.MainScreenSize; }
            set { this.MainScreenSize = value; }
        }

        ScreenBorderStyle IProjectRunTimeSettings.BorderStyle
        {
            get { return this.BorderStyle; }
            set { this.BorderStyle = value; }
        }

        int IProjectRunTimeSettings.InputDelay
        {
            get { return this.InputDelay; }
            set { this.InputDelay = value; }
        }

        bool IProjectRunTimeSettings.IsOnScreenKeyboardEnabled
        {
            get { return this.IsOnScreenKeyboardEnabled; }
            set { this.IsOnScreenKeyboardEnabled = value; }
        }

        string IProjectRunTimeSettings.KeyboardLayoutName
        {
            get { return this.KeyboardLayoutName; }
            set { this.KeyboardLayoutName = value; }
        }

        IOnScreenKeyboardSizeProperties IProjectRunTimeSettings.OnScreenKeyboardSizeProperties
        {
            get { return this.OnScreenKeyboardSizeProperties; }
            set { this.OnScreenKeyboardSizeProperties = value; }
        }

        TerminalGroup IProjectRunTimeSettings.TerminalGroup
        {
            get { return this.TerminalGroup; }
            set { this.TerminalGroup = value; }
        }

        IStorageProviderSettings IProjectRunTimeSettings.StorageProviderSettings
        {
            get { return this.StorageProviderSettings; }
            set { this.StorageProviderSettings = value; }
        }

        bool IProjectRunTimeSettings.EnableWatchDogSettings
        {
            get { return this.EnableWatchDogSettings; }
            set { this.EnableWatchDogSettings = value; }
        }

        int IProjectRunTimeSettings.WatchDogTimeOut
        {
            get { return this.WatchDogTimeOut; }
            set { this.WatchDogTimeOut = value; }
        }

        Interfaces.Runtime.GraphicsQualityMode IProjectRunTimeSettings.GraphicsQualityMode
        {
            get { return this.GraphicsQualityMode; }
            set { this.GraphicsQualityMode = value; }
        }

        string IProjectRunTimeSettings.TimeZoneOSId
        {
            get { return this.timeZoneOSId; }
            set { this.timeZoneOSId = value; }
        }

        bool IProjectRunTimeSettings.AdjustForDaylightSaving
        {
            get { return this.adjustForDaylightSaving; }
            set { this.adjustForDaylightSaving = value; }
        }

        bool IProjectRunTimeSettings.KeepDisplayOnWhileNotifierWindowIsVisible
        {
            get { return this.keepDisplayOnWhileNotifierWindowIsVisible; }
            set { this.keepDisplayOnWhileNotifierWindowIsVisible = value; }
        }

        bool IProjectRunTimeSettings.TouchBeep
        {
            get { return this.touchBeep; }
            set { this.touchBeep = value; }
        }

        #endregion
    }
}
