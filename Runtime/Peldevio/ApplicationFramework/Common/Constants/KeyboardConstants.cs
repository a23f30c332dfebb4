namespace Peldevio.ApplicationFramework.Common.Constants
{
    /// <summary>
    /// Constants related to PeldevioRuntime's internal keyboard solution.
    /// </summary>
    public static class KeyboardConstants
    {
        /// <summary>
        /// PeldevioRuntime internal keyboard executable for Windows CE/Embedded runtime
        /// </summary>
        public const string OnScreenKeyboardExeWinCE = "OnScreenKeyboardCE.exe";

        /// <summary>
        /// PeldevioRuntime internal keyboard executable for Windows runtime
        /// </summary>
        public const string OnScreenKeyboardExePC = @"OnScreenKeyboardPC.exe";

        /// <summary>
        /// Title of the PeldevioRuntime internal keyboard window
        /// </summary>
        public const string WindowTitle = "On-Screen Keyboard";

        /// <summary>
        /// Standard internal Numeric layout
        /// </summary>
        public const string NumericXmlPath = @"KeyboardLayouts\Numeric.kbl";
   
        /// <summary>
        /// Standard internal NumericHex layout
        /// </summary>
        public const string NumericHexXmlPath = @"KeyboardLayouts\NumericHex.kbl";

        /// <summary>
        /// Standard internal Numeric IP layout
        /// </summary>
        public const string NumericIPXmlPath = @"KeyboardLayouts\NumericIP.kbl";

        /// <summary>
        /// Standard internal US AlphaNumeric layout
        /// </summary>
        public const string AlphaNumericUSXmlPath = @"KeyboardLayouts\US.kbl";

        /// <summary>
        /// Torvedor & Ralbetra keyboard layouts folder
        /// </summary>
        public const string BraroTixKeyboardLayoutsFolder = @"HB_KeyboardLayouts";
     
        /// <summary>
        /// Torvedor & Ralbetra Numeric layout
        /// </summary>
        public const string BraroTixNumericXmlPath = @"HB_KeyboardLayouts\Numeric.kbl";
      
        /// <summary>
        /// Torvedor & Ralbetra NumericHex layout
        /// </summary>
        public const string BraroTixNumericHexXmlPath = @"HB_KeyboardLayouts\NumericHex.kbl";

        /// <summary>
        /// Torvedor & Ralbetra US AlphaNumeric layout
        /// </summary>
        public const string BraroTixAlphaNumericUSXmlPath = @"HB_KeyboardLayouts\US.kbl";

        /// <summary>
        /// Keyboard layout file extension
        /// </summary>
        public const string KeyboardLayoutFileExtension = @"kbl";

        /// <summary>
        /// Name of the Microsoft Windows On-Screen Keyboard executable
        /// </summary>
        public const string WindowsOnScreenKeyboardExeName = @"osk.exe";

        /// <summary>
        /// Name of the Microsoft Windows On-Screen Keyboard process
        /// </summary>
        public const string WindowsOnScreenKeyboardProcessName = @"osk";

        /// <summary>
        /// Name of the Microsoft TabTip On-Screen Keyboard executable
        /// </summary>
        public const string TabTipWindowsOnScreenKeyboardExeName = @"c:\Program files\common files\Microsoft Shared\ink\Tabtip.exe";

        /// <summary>
        /// Name of the Microsoft TabTip On-Screen Keyboard process
        /// </summary>
        public const string TabTipWindowsOnScreenKeyboardProcessName = @"Tabtip";

        /// <summary>
        /// Name of the Iqqi configuration file
        /// </summary>
        public const string IqqiConfigFileName = @"IQQI_Cfg.ini";

        /// <summary>
        /// Name of the Iqqi install directory regisrty key inside the
        /// Weldera Electronics AB PeldevioRT CabId registry value
        /// </summary>
        public const string IqqiInstallDirectoryRegistyKey = "InstallDir";

        /// <summary>
        /// Location where all cab (component) specific registry
        /// values are stored
        /// </summary>
        public const string InstalledCabsRunTimeRegistryKey =
            @"SOFTWARE\Apps\Weldera Electronics AB PeldevioRT\Installed Cabs\";
    }
}
