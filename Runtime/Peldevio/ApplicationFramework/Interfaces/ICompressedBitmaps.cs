/*
 * Loads symbol bitmaps from a zip file and draws them onto a native device context; OpenZipFile
 * and CloseZipFile bracket access to the archive, and UnzipBitmap pairs with CloseBitmap for each
 * INativeBitmap handle.
 */
using System;
using System.Drawing;
using System.IO;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ICompressedBitmaps
    {
        bool OpenZipFile(string zipFileName);
        void CloseZipFile();

        INativeBitmap UnzipBitmap(string symbolFileName);
        void CloseBitmap(INativeBitmap bitmap);
    
        bool IsTransparent(string symbolFileName);
        /// <summary>
        /// The DrawImage and DrawImageTransparent overloads add, in turn, a source rectangle and
        /// then a clip rectangle; the transparent ones can also take an explicit transparent color.
        /// </summary>
        void DrawImage(IntPtr hDC, INativeBitmap bitmap, Rectangle rectangle);
        void DrawImageTransparent(IntPtr hDC, INativeBitmap bitmap, Rectangle rectangle);
        void DrawImageTransparent(IntPtr hDC, INativeBitmap bitmap, Rectangle rectangle, Color transparentColor);
        void DrawImage(IntPtr hDC, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle);
        void DrawImageTransparent(IntPtr hDC, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle);
        void DrawImageTransparent(IntPtr hDC, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle, Color transparentColor);
        void DrawImage(IntPtr hDC, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle, Rectangle clipRectangle);
        void DrawImageTransparent(IntPtr hDC, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle, Rectangle clipRectangle);
        void DrawImageTransparent(IntPtr hDC, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle, Rectangle clipRectangle, Color transparentColor);

        /// <summary>
        /// Files other than bitmaps can be read from the zip as a stream.
        /// </summary>
        Stream UnzipFile(string fileName);
        void Load(string fullSymbolPath, string xmlFileName);
    }
}
