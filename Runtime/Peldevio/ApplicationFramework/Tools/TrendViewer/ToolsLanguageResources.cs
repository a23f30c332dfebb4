namespace Peldevio.ApplicationFramework.Tools.TrendViewer
{
    internal static class ToolsLanguageResources
    {
        internal const string GlobalReferenceNotAssignedException = "The global reference service is not assigned.";
        internal const string CurveDataCacheManager_UpdateCacheParameters_WarningNoCacheForTrendViewerName = "There is no curve data cache for the trend viewer '{0}'.";
    }
}
