namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// Event names the imported alarms' actions are added on. No code shows them, so each stands
    /// as its own member name.
    /// </summary>
    internal static class IDEActionNames
    {
        public const string JumpToScreenValue = "JumpToScreenValue";
        // The action (not an event) the alarm server's active group tag runs.
        public const string WriteActiveAlarmGroup = "WriteActiveAlarmGroup";
    }
}
