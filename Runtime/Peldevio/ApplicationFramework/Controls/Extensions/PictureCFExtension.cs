/*
 * Loads a named bitmap embedded in the assembly that holds TextsCF and sets it as a PictureCF's
 * current image, wrapped in a NativeBitmap built from the bitmap's native handle and a
 * SymbolInfoCF of the same size.
 */
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Controls.Extensions
{
    public static class PictureCFExtension
    {

        public static void LoadSystemImage(this PictureCF picture, string imageName)
        {
            // A null or empty name clears the picture instead of loading anything.
            if (string.IsNullOrEmpty(imageName))
            {
                picture.CurrentBitmap = null;
                return;
            }
            Bitmap systemImage = new Bitmap(typeof(TextsCF).Assembly.GetManifestResourceStream(string.Format(Resources.Resources.BitmapFormat, imageName)));
            ISymbolInfoCF symbol = new SymbolInfoCF(string.Empty, string.Empty, systemImage.Width, systemImage.Height, true);
            picture.CurrentBitmap = new NativeBitmap(string.Empty, string.Empty, systemImage.GetHbitmap(), systemImage.Width, systemImage.Height, symbol);
        }
    }
}
