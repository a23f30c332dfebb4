/*
 * Hands out one designer project item through its Instance property.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IDesignerProjectItemService
    {
        IDesignerProjectItem Instance { get; }
    }
}
