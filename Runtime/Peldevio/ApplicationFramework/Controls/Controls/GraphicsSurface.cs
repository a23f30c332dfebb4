/*
 * Names two graphics layers: background as 0 and foreground as 1.
 */
namespace Peldevio.ApplicationFramework.Controls.Controls
{
    public enum GraphicsSurface
    {
        BackgroundGraphics,
        ForegroundGraphics
    }
}
