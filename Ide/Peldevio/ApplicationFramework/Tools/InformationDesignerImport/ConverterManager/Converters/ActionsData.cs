namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// The log actions an imported alarm writes its log file with. No code shows these names, so
    /// each stands as its own member name.
    /// </summary>
    internal static class ActionsData
    {
        public const string LogActionName = "LogActionName";
        public const string LogTimeFormatActionName = "LogTimeFormatActionName";
        public const string AddLogMessageText = "AddLogMessageText";
    }
}
