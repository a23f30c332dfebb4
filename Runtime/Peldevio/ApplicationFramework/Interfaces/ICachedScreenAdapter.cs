/*
 * Closes and reopens a cached screen, with a flag for firing closing.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ICachedScreenAdapter
    {
        void CloseCached(bool fireClosing);
        void OpenCached();
    }
}
