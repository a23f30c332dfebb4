namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorServer
{
    /// <summary>
    /// Names a route reports as changed, the name the alarm distributor is instantiated under, and the route message thread's name.
    /// </summary>
    internal static class Description_Resources
    {
        public const string LibraryCannotBeNull = "The global reference service cannot be null.";
        public const string GetString_PropertyId = "Id";
        public const string GetString_PropertyName = "Name";
        public const string GetString_PropertyFilterItemName = "FilterAlarmItemDisplayName";
        public const string GetString_PropertyFilterGroupName = "FilterAlarmGroupName";
        public const string GetString_PropertyFilterDisplayText = "FilterAlarmItemDisplayText";
        public const string GetString_PropertyStateActive = "ActiveStateEnabled";
        public const string GetString_PropertyStateInactive = "InactiveStateEnabled";
        public const string GetString_PropertyStateAcknowledge = "AcknowledgeStateEnabled";
        public const string GetString_PropertyStateNormal = "NormalStateEnabled";
        public const string GetString_ReceiverDistributionComplete = "DistributionComplete";
        public const string GetString_PropertyDistributionCount = "MessageSentListenerCount";
        public const string GetString_PropertyReceivers = "Receivers";
        public const string GetString_PropertyScheduler = "SchedulerJobs";
        public const string GetString_ToolsCoreLibraryName = GlobalReferenceKeys.AlarmDistributorServer;
        public const string ThreadNameRouteMessage = "RouteMessageThread";
    }
}
