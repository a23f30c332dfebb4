namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion
{
    /// <summary>
    /// Messages the conversion writes to the log.
    /// </summary>
    internal static class log4netMessages
    {
        public const string ProjectSuccessfullyConvert = "ProjectSuccessfullyConvert";
    }
}
