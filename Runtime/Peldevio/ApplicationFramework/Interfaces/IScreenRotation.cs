/*
 * Read-only rotation data: an angle, an index and whether the orientation is landscape.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IScreenRotation
    {
        int Angle
        {
            get;
        }

        int Index
        {
            get;
        }

        bool IsLandscape
        {
            get;
        }
    }
}
