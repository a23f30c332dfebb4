namespace Peldevio.ApplicationFramework.Constants
{
    /// <summary>
    /// The transfer client's app setting keys; no code shows their values, so they stand as named.
    /// </summary>
    public static class CommandLineConstants
    {
        public const string BuildInProductionMode = "BuildInProductionMode";
        public const string WindowTitleKey = "WindowTitleKey";
    }
}
