namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// An item that holds sub-items, such as a designer item or a dynamic string.
    /// </summary>
    public interface ISubItems : ISubItemsBase
    {
    }
}
