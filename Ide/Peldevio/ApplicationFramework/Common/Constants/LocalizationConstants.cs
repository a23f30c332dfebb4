namespace Peldevio.ApplicationFramework.Common.Constants
{
    /// <summary>
    /// The command line switch that starts the IDE in a given language (e.g. /culture de-DE).
    /// </summary>
    public static class LocalizationConstants
    {
        public const string Culture = "/culture";
    }
}
