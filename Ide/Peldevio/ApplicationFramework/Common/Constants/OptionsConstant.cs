namespace Peldevio.ApplicationFramework.Common.Constants
{
    /// <summary>
    /// The names the IDE's option tools go by.
    /// </summary>
    public static class OptionsConstant
    {
        public const string Localization = "LocalizationTool";
    }
}
