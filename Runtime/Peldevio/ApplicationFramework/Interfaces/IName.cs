namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// An item known by a name that can be changed.
    /// </summary>
    public interface IName
    {
        string Name { get; set; }
    }
}
