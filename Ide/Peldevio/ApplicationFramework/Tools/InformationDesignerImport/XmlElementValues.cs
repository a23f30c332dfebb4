namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport
{
    /// <summary>
    /// Values of the older designer's elements the converters compare with (case is ignored).
    /// </summary>
    internal static class XmlElementValues
    {
        // No code in the repository shows these values, so each stands for its own member name.
        public const string BacklightControlEnable = "BacklightControlEnable";
        public const string BacklightControlEnableIfAlarmNotifierPopup = "BacklightControlEnableIfAlarmNotifierPopup";
    }
}
