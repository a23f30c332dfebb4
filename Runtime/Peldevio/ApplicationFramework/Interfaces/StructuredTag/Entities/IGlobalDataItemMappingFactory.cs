namespace Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities
{
    /// <summary>
    /// Makes the mapping of a global data item that is added to a structured tag's mappings.
    /// </summary>
    public interface IGlobalDataItemMappingFactory
    {
        IGlobalDataItemMapping CreateNew();
    }
}
