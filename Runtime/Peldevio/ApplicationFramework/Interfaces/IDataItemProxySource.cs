namespace Peldevio.ApplicationFramework.Interfaces
{
    using Peldevio.ApplicationFramework.Interop.DataSource;

    /// <summary>
    /// An interface representing a DataItem from a DataSourceGateway or AlarmControl.
    /// </summary>
    public interface IDataItemProxySource : IValue
    {
        /// <summary>
        /// Gets the name of the data item proxy source.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// One element per array index; the array length is ArraySize.
        /// </summary>
        VariantValue[] Values { get; set; }
        /// <summary>
        /// The global data type if one is set; otherwise the item's own data type.
        /// </summary>
        BEDATATYPE GlobalDataTypeOrDataTypeIfDefault { get; }

        /// <summary>
        /// True when the most recent change affected quality rather than only the value.
        /// </summary>
        bool IsQualityChanged { get; }
        /// <summary>
        /// Number of elements; 1 means a single value.
        /// </summary>
        short ArraySize { get; }
    }
}
