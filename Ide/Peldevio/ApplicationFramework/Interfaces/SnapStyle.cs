/*
 * Declares snapping modes with explicit values: None is 0, Line is 1 and Grid is 2.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum SnapStyle
    {
        None = 0,
        Line = 1,
        Grid = 2
    }
}
