namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The upgrade assistant's steps, in the order they came: a project stores the number of the
    /// last step it was upgraded with, and only the features of later steps are checked again.
    /// The version names are the steps the detector's features name as the version they came with.
    /// </summary>
    public enum UnsupportedFeatureVersion
    {
        RegionalSettings,
        DateTimeSettings,
        RemoveIn30,
        KeyBeep,
        VirtualKeyboard,
        KeyboardCulture,
        Ftp,
        Watchdog,
        PinCode,
        Print,
        ProjectTransferPassword,
        TopMostWindow,
        Vnc,
        WebServer,
        ModernGraphics,
        FreeCan,
        BrowseNameAddressing,
        OpcUaCertificates,
        OpcUaNonSecureConnections,
        RemoveDiagnosticsIn30,

        /// <summary>The last step; the detector checks no feature for it.</summary>
        MaximumVersion = RemoveDiagnosticsIn30,

        V1_0 = DateTimeSettings,
        V3_0_0 = RemoveIn30,
        V3_2_1 = KeyBeep,
        V3_5 = VirtualKeyboard,
        V3_5_1 = KeyboardCulture,
        V3_6 = TopMostWindow,
        V3_7 = PinCode,
        V3_8 = Print,
        V4_0_Sp1 = WebServer,
        V4_0_Sp2 = BrowseNameAddressing,
        V4_0_Sp3 = Vnc,
        V4_0_Sp4 = FreeCan,
        V4_0_1 = ModernGraphics,
        V8_10 = OpcUaCertificates,
        V9_50 = ProjectTransferPassword,
        V10_50 = OpcUaNonSecureConnections,

        // Versions the upgrade assistant's dialog sets apart (system settings, information
        // messages); no detector feature names them yet, so they name the two steps the detector
        // skips (a value of its own would reach the detector's switch and throw).
        V4_0 = RegionalSettings,
        V4_2_SP3 = RemoveDiagnosticsIn30,
    }
}
