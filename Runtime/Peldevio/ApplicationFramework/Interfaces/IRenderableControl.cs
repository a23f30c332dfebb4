/*
 * A transparency-aware control that provides a native bitmap as its background.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IRenderableControl : ISupportsTransparency
    {
        INativeBitmap RenderableBackground { get; }
    }
}
