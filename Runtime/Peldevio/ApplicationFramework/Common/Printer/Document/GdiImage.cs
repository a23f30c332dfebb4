using System;
using System.Drawing;
using Peldevio.ApplicationFramework.Interfaces.Printer;

namespace Peldevio.ApplicationFramework.Common.Printer.Document
{
    /// <summary>
    /// a GdiImage
    /// </summary>
    public class GdiImage : PrintImage
    {
        #region private members

        /// <summary>
        /// Handle to a device context with the bitmap selected into it; this class only stores it
        /// and never creates or releases it.
        /// </summary>
        private IntPtr m_bitmapDeviceContext;

        private Size m_imageSize;

        private PicturePosition m_scaling;

        #endregion

        #region constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="bitmapDeviceContext"></param>
        /// <param name="imageSize"></param>
        /// <param name="position"></param>
        public GdiImage(IntPtr bitmapDeviceContext, Size imageSize, PicturePosition position)
        {
            // The handle, size and scaling are fixed at construction; all three setters are
            // private or protected.
            BitmapDeviceContext = bitmapDeviceContext;
            ImageSize = imageSize;
            Scaling = position;
        }

        #endregion

        #region properties

        /// <summary>
        /// returns the printer device context with the bitmap selected into it
        /// </summary>
        public IntPtr BitmapDeviceContext
        {
            get { return m_bitmapDeviceContext; }
            private set { m_bitmapDeviceContext = value; }
        }

        /// <summary>
        /// returns the size of the printer image
        /// </summary>
        public override Size ImageSize
        {
            get { return m_imageSize; }
            // Stored as given; no check is made that the size matches the bitmap behind the
            // handle.
            protected set { m_imageSize = value; }
        }

        /// <summary>
        /// returns the printer the position of image
        /// </summary>
        public override PicturePosition Scaling
        {
            get { return m_scaling; }
            protected set { m_scaling = value; }
        }

        #endregion
    }
}
