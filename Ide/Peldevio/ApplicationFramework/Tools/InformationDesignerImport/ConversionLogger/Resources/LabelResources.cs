namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConversionLogger.Resources
{
    /// <summary>
    /// Label texts of the older designer's import log. No resource in the repository holds these
    /// texts, so each text is its own member name (beside LogResources, which the log helper reads).
    /// </summary>
    internal static class LabelResources
    {
        public static string ConversionDiscardedDynamics => nameof(ConversionDiscardedDynamics);
        public static string ConversionDiscarded => nameof(ConversionDiscarded);
        public static string ConvertingBlock => nameof(ConvertingBlock);
    }
}
