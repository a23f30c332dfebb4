namespace Peldevio.ApplicationFramework.Generics
{
    /// <summary>
    /// Names and paths shared by the measurement helpers (the StopWatchCF configuration file and its keys).
    /// </summary>
    internal static class Constants
    {
        public const string StopWatchConfigPath = @"\FlashDrive\StopWatchCF.config";
        public const char StopWatchConfigDelimiter = ':';
        public const string StopWatchConfigSilent = "Silent";
        public const string StopWatchConfigAddress = "IPAddress";
        public const string StopWatchConfigPortNumber = "PortNumber";
        public const string StopWatchConfigShowProjectStartup = "ShowProjectStartupTime";
        public const string StopWatchConfigShowToolManager = "ShowToolManagerTimes";
        public const string StopWatchConfigShowScreen = "ShowScreenTimes";
        public const string StopWatchConfigShowDetailedScreen = "ShowDetailedScreenTimes";
        public const string StopWatchConfigShowInstantiate = "ShowInstantiateTimes";
        public const string StopWatchConfigShowLogThread = "ShowLogThreadTimes";
        public const string StopWatchConfigShowLogThreadDetails = "ShowLogThreadDetails";
        public const string DllKernelPerf = @"/Device/RAMDEV:";
    }
}
