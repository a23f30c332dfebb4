namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The adapter service for the components of a screen.
    /// </summary>
    public interface IComponentAdapterService : IAdapterService
    {
    }
}
