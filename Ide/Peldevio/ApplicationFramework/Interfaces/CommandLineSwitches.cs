namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Names of the command line switches the tools check.
    /// </summary>
    public static class CommandLineSwitches
    {
        public const string SuppressUpgradeAssistant = "SuppressUpgradeAssistant";
        public const string CommandLineSilent = "StudioUnattended";
    }
}
