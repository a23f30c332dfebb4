namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Attribute names of the data source container's project elements; no other code reads or writes them, so each holds its own name.
    /// </summary>
    internal static class DataSourceContainerConstantsXml
    {
        public const string Store = nameof(Store);
    }
}
