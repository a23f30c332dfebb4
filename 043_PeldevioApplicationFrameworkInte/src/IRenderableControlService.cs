using System.Drawing;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Call Load before GetSymbol; each symbol returned should be handed back through CloseSymbol.
    /// </summary>
    public interface IRenderableControlService
    {
        void Load();
        INativeBitmap GetSymbol(string symbolName);
        void CloseSymbol(INativeBitmap symbol);
        void DrawImage(Graphics graphics, INativeBitmap bitmap, Rectangle rectangle);
        /// <summary>
        /// Overloads without a colour leave the choice of transparent colour to the implementation.
        /// </summary>
        void DrawImageTransparent(Graphics graphics, INativeBitmap bitmap, Rectangle rectangle);
        void DrawImageTransparent(Graphics graphics, INativeBitmap bitmap, Rectangle rectangle, Color transparentColor);
        /// <summary>
        /// sourceRectangle picks the part of the bitmap drawn into destinationRectangle, so it can
        /// scale or crop.
        /// </summary>
        void DrawImage(Graphics graphics, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle);
        void DrawImageTransparent(Graphics graphics, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle);
        void DrawImageTransparent(Graphics graphics, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle, Color transparentColor);
    }
}
