namespace Peldevio.ApplicationFramework.Tools.DataLogger.CrossReference
{
    /// <summary>
    /// The labels of the data logger's project item metadata. No resource file holds them: each is
    /// its own name.
    /// </summary>
    internal static class DataLoggerMetadataResources
    {
        internal const string RoleName_DataLoggerItem = nameof(RoleName_DataLoggerItem);

        internal const string DetailLabel_MetadataItems = nameof(DetailLabel_MetadataItems);
    }
}
