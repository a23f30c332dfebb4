using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Peldevio.ApplicationFramework.Common.Toolkit
{
    /// <summary>
    /// One transparent pixel, for places that need an image where the element shows a font icon.
    /// </summary>
    public static class PlaceholderBitmapSource
    {
        private static BitmapSource instance;

        public static BitmapSource Instance
        {
            get
            {
                if (instance == null)
                {
                    var bitmap = BitmapSource.Create(1, 1, 96, 96, PixelFormats.Bgra32, null, new byte[4], 4);
                    bitmap.Freeze();
                    instance = bitmap;
                }
                return instance;
            }
        }
    }
}
