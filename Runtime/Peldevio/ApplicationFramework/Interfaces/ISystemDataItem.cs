namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// This interface represents the system data item
    /// </summary>
    public interface ISystemDataItem : IGlobalDataItem
    {
        /// <summary>
        /// Ties this item to the system tag info it is updated from.
        /// </summary>
        string SystemTagInfoName { get; }

        void UpdateSystemValue(VariantValue value, bool forceValueUpdate);
    }
}
