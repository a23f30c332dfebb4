namespace Peldevio.ApplicationFramework.Resources
{
    /// <summary>
    /// Log texts of the runtime controls.
    /// </summary>
    public static class Constants
    {
        public const string FailedLoadResourceFile = "Failed to load ";

        public const string FailedUnloadResourceFile = "Failed to unload ";

        public const string PdfWrapperCfMessage = "the PDF wrapper (PdfWrapperCE.dll)";
    }
}
