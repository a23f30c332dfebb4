namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors
{
    /// <summary>
    /// The history modes the trend viewer history action stores as its parameter; the trend viewer
    /// reads them (ShowHistory enters history, ShowLatest goes back to live, UpdateLatest toggles,
    /// any other value opens the history picker).
    /// </summary>
    public static class TrendHistoryModeParameters
    {
        public const string SwitchOn = "ShowHistory";
        public const string SwitchOff = "ShowLatest";
        public const string SwitchToggle = "UpdateLatest";
        // No code shows this value: any value the trend viewer does not know opens the picker, so the member's own name.
        public const string ShowDialog = "ShowDialog";
    }
}
