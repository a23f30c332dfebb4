namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// Names the alarm banner converter reads from the older designer's banner and gives the
    /// converted viewer. The alarm server is looked up by the name the other alarm converters use,
    /// the columns by the mapping names the viewer's columns carry (date and time as the alarm
    /// block reads them), and the date and time patterns are joined by a space; no code shows the
    /// others, so each stands as its own member name.
    /// </summary>
    internal static class AlarmBannerXML
    {
        public const string AlarmBannerStrScroll = MivenixNames.AlarmServer;
        public const string AlarmBannerPreviewDateColumn = "Date";
        public const string AlarmBannerPreviewTimeColumn = "Time";
        public const string AlarmBannerPreviewDisplayStateColumn = "DisplayState";
        public const string AlarmBannerSpace = " ";
        public const string AlarmBannerGridGroupItemName = "AlarmBannerGridGroupItemName";
        public const string AlarmBannerGridFieldBevelStyle = "AlarmBannerGridFieldBevelStyle";
        public const string AlarmBannerGrpFieldAllGroups = "AlarmBannerGrpFieldAllGroups";
        public const string AlarmBannerGrpFieldcboGroup = "AlarmBannerGrpFieldcboGroup";
        public const string AlarmBannerPassVariablesPassVariables = "AlarmBannerPassVariablesPassVariables";
        public const string AlarmBannerDefaultAssociationHandlerName = "AlarmBannerDefaultAssociationHandlerName";
        public const string AlarmBannerHandlerAlarmAssociatedEventAlarmAssociated = "AlarmBannerHandlerAlarmAssociatedEventAlarmAssociated";
        public const string AlarmBannerHandlerAlarmAssociatedEventType = "AlarmBannerHandlerAlarmAssociatedEventType";
        public const string AlarmBannerOtherOptionsCheckBoxShowState = "AlarmBannerOtherOptionsCheckBoxShowState";
        public const string AlarmBannerOtherOptionsCheckBoxShowActiveTime = "AlarmBannerOtherOptionsCheckBoxShowActiveTime";
        public const string AlarmBannerFilteringShowRtn = "AlarmBannerFilteringShowRtn";
        public const string AlarmBannerSortingChkSortList = "AlarmBannerSortingChkSortList";
        public const string AlarmBannerSortingCboSortingSortingDynamically = "AlarmBannerSortingCboSortingSortingDynamically";
    }
}
