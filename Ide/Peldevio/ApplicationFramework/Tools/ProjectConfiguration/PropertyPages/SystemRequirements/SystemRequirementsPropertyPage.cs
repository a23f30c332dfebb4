namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    /// <summary>
    /// The system requirements page's port range messages (the page's own resources, which the
    /// repository lacks); no text shows for them, so each stands as its own name.
    /// </summary>
    internal static class SystemRequirementsPropertyPage
    {
        public const string SerialPortPortRangeError = "SerialPortPortRangeError";
        public const string SerialPortPortRangeFormatError = "SerialPortPortRangeFormatError";
        public const string SerialPortPortRangeFirstNumberError = "SerialPortPortRangeFirstNumberError";
        public const string SerialPortPortRangeSecondNumberError = "SerialPortPortRangeSecondNumberError";
        public const string SerialPortPortRangeOrderError = "SerialPortPortRangeOrderError";
    }
}
