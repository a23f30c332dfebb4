/*
 * Finds bitmaps by symbol name, draws them onto a Graphics, and packs a symbols folder into a zip
 * archive for a TargetPlatform. The symbol name string is the shared key of GetSymbol,
 * GetAnimationSymbol, IsTransparent and IsAnimationTransparent. The drawing overloads add
 * rectangles step by step: a destination only, then a source part, then a clip area.
 */
using System.Drawing;

using Core.Api.Platform;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISymbolServiceCF
    {
        INativeBitmap DefaultImage { get; }

        INativeBitmap GetSymbol(string symbolName);

        INativeBitmap GetAnimationSymbol(string symbolName);

        void CloseSymbol(INativeBitmap symbol);

        /// <summary>
        /// Draws the whole bitmap into rectangle; each DrawImageTransparent twin takes the same
        /// arguments.
        /// </summary>
        void DrawImage(
            Graphics graphics,
            INativeBitmap bitmap,
            Rectangle rectangle);

        void DrawImageTransparent(
            Graphics graphics,
            INativeBitmap bitmap,
            Rectangle rectangle);

        /// <summary>
        /// Same as the overload above, with an explicit transparentColor argument.
        /// </summary>
        void DrawImageTransparent(Graphics graphics, INativeBitmap bitmap, Rectangle rectangle, Color transparentColor);

        /// <summary>
        /// sourceRectangle picks the part of the bitmap that lands in destinationRectangle.
        /// </summary>
        void DrawImage(
            Graphics graphics,
            INativeBitmap bitmap,
            Rectangle destinationRectangle,
            Rectangle sourceRectangle);

        void DrawImageTransparent(
            Graphics graphics,
            INativeBitmap bitmap,
            Rectangle destinationRectangle,
            Rectangle sourceRectangle);

        void DrawImageTransparent(Graphics graphics, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle, Color transparentColor);

        /// <summary>
        /// clipRectangle further limits the area drawn on graphics.
        /// </summary>
        void DrawImage(
            Graphics graphics,
            INativeBitmap bitmap,
            Rectangle destinationRectangle,
            Rectangle sourceRectangle,
            Rectangle clipRectangle);

        void DrawImageTransparent(
            Graphics graphics,
            INativeBitmap bitmap,
            Rectangle destinationRectangle,
            Rectangle sourceRectangle,
            Rectangle clipRectangle);

        void DrawImageTransparent(Graphics graphics, INativeBitmap bitmap, Rectangle destinationRectangle,
            Rectangle sourceRectangle, Rectangle clipRectangle, Color transparentColor);

        bool IsTransparent(string symbolName);

        bool IsAnimationTransparent(string symbolName);

        void Load(string path);

        /// <summary>
        /// Returns a path string, which GetZipArchiveEncryptedMd5FilePath accepts as its
        /// zipArchivePath.
        /// </summary>
        string GetZipArchive(string symbolsFolderPath, TargetPlatform buildTarget);

        string GetZipArchiveEncryptedMd5FilePath(string zipArchivePath);
    }
}
