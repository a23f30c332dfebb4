namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// An item that knows the object containing it.
    /// </summary>
    public interface IParentContainer
    {
        object Parent { get; }
    }
}
