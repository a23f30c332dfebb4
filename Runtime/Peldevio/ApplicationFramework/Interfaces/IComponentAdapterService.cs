namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The adapter service of the runtime's components (script objects of screens and controls).
    /// </summary>
    public interface IComponentAdapterService : IAdapterService
    {
    }
}
