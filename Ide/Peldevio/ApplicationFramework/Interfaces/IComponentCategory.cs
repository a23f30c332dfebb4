namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A category (tab) of the Component Library, which groups its components.
    /// </summary>
    public interface IComponentCategory
    {
    }
}
