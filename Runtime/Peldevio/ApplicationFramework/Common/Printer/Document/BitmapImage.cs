using System;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Common.Printer.Document
{
    /// <summary>
    /// A bitmap to print, e.g. a screenshot.
    /// </summary>
    public class BitmapImage : PrintImage, IDisposable
    {
        private Size m_imageSize;
        private PicturePosition m_scaling;

        public BitmapImage(Bitmap bitmap, PicturePosition position)
        {
            Bitmap = bitmap;
            ImageSize = bitmap.Size;
            Scaling = position;
        }

        public Bitmap Bitmap { get; private set; }

        public override Size ImageSize
        {
            get { return m_imageSize; }
            protected set { m_imageSize = value; }
        }

        public override PicturePosition Scaling
        {
            get { return m_scaling; }
            protected set { m_scaling = value; }
        }

        public void Dispose()
        {
            Bitmap.Dispose();
        }
    }
}
