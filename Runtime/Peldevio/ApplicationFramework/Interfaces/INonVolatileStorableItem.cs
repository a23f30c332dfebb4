namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A stored value of a non-volatile tag.
    /// </summary>
    public interface INonVolatileStorableItem
    {
        string DataItem { get; set; }

        string DataTypeName { get; set; }

        string Value { get; set; }
    }
}
