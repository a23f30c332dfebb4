using System.Drawing;
using Peldevio.ApplicationFramework.Interfaces.Printer;

namespace Peldevio.ApplicationFramework.Common.Printer.Document
{
    /// <summary>
    /// a print image
    /// </summary>
    public abstract class PrintImage : Block
    {
        /// <summary>
        /// Alignment of the whole image within the page width, independent of Scaling.
        /// </summary>
        private Alignment m_horizontalAlignment;

        /// <summary>
        /// returns the size of the printer image
        /// </summary>
        public abstract Size ImageSize { get; protected set; }

        /// <summary>
        /// returns the position of the printer image
        /// </summary>
        public abstract PicturePosition Scaling { get; protected set; }

        /// <summary>
        /// Gets or sets the horizontal alignment.
        /// </summary>
        public Alignment HorizontalAlignment
        {
            get { return m_horizontalAlignment; }
            set { m_horizontalAlignment = value; }
        }
    }
}
