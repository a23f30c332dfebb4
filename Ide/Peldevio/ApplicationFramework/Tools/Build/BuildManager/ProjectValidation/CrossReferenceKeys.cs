namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation
{
    /// <summary>
    /// Name parts of the cross references the chart validators look for.
    /// </summary>
    internal static class CrossReferenceKeys
    {
        /// <summary>
        /// The ending of the target property of a chart's series binding. No code shows the text,
        /// so it is the member's own name.
        /// </summary>
        public const string ChartTag = "ChartTag";
    }
}
