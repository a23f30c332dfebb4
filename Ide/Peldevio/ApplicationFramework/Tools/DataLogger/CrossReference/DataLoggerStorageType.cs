namespace Peldevio.ApplicationFramework.Tools.DataLogger.CrossReference
{
    /// <summary>
    /// The data logger's cross-reference category; no code shows its text, so it stands as the member is named.
    /// </summary>
    internal static class DataLoggerStorageType
    {
        public const string DataLogger = nameof(DataLogger);
    }
}
