/*
 * Placement modes AddContent accepts for content added to a screen.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum SetElementPositionEnum
    {
        None,
        PasteWithOffset,
        UseDeltaOffset,
        UseNewPosition
    }
}
