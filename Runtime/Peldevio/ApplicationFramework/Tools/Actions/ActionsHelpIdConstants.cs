namespace Peldevio.ApplicationFramework.Tools.Actions
{
    /// <summary>
    /// Help ids of the actions the tools offer
    /// </summary>
    public static class ActionsHelpIdConstants
    {
        public const string ActionAcknowledgeAlarmServer = "ActionAcknowledgeAlarmServer";
    }
}
