/*
 * Returns one resource object; callers must cast it, since it is typed only as object.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IClassicTrueColorResourceFinderService
    {
        object GetClassicTrueColorResource();
    }
}
