namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The Tag represents a structured data item
    /// </summary>
    public interface ITag : INamedItem, IAddressDescripted, System.ComponentModel.IComponent
    {
        /// <summary>
        /// True for structured tags. Flat and structured tags raise separate change events.
        /// </summary>
        bool IsStructured { get; }
        IGlobalController Controller { get; set; }
    }
}
