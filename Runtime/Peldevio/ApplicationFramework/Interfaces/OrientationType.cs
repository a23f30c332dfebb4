/*
 * Two orientations starting at 1, so default(OrientationType) is 0, which has no name.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum OrientationType
    {
        PORTRAIT = 1,
        LANDSCAPE = 2,
        Landscape = LANDSCAPE,
        Portrait = PORTRAIT
    }
}
