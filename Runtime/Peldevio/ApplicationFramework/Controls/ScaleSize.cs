using System.Drawing;

namespace Peldevio.ApplicationFramework.Controls
{
    /// <summary>
    /// Scale Size
    /// </summary>
    internal sealed class ScaleSize
    {
        #region Properties

        /// <summary>
        /// Gets scale height
        /// </summary>
        internal int ScaleHeight
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets scale side width
        /// </summary>
        internal int ScaleWidth
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets buttons width
        /// </summary>
        internal int BtnWidth
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets buttons height
        /// </summary>
        internal int BtnHeight
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets labels height
        /// </summary>
        internal int LabelHeight
        {
            get;
            private set;
        }

        #endregion

        #region Sizes of the alarm event filter dialog

        // The filter dialog takes the scaled screen (ScaleHeight x ScaleWidth, see the remarks of the
        // constructor) and lays its grid out in button-wide cells.

        /// <summary>
        /// Gets the dialog width
        /// </summary>
        internal int width
        {
            get { return ScaleHeight; }
        }

        /// <summary>
        /// Gets the dialog height
        /// </summary>
        internal int height
        {
            get { return ScaleWidth; }
        }

        /// <summary>
        /// Gets the margin between the dialog border and its controls
        /// </summary>
        internal int controlBorderWidth
        {
            get { return LabelHeight / 2; }
        }

        /// <summary>
        /// Gets the height of a grid row
        /// </summary>
        internal int rowHeight
        {
            get { return 2 * LabelHeight; }
        }

        /// <summary>
        /// Gets the width of a grid cell
        /// </summary>
        internal int cellWidth
        {
            get { return BtnWidth; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ScaleSize class
        /// </summary>
        /// <remarks>
        /// 800 width x 480 height : 480 width x 272 height
        /// 1024 width x 600 height : 800 width x 480 height
        /// else 1024 width x 600 height
        /// </remarks>
        /// <param name="inputSize">size of screen resolution</param>
        internal ScaleSize(Size inputSize)
        {
            if (1000 > inputSize.Width)
            {
                this.ScaleHeight = 480;
                this.ScaleWidth = 272;
                this.BtnWidth = 70;
                this.BtnHeight = 45;
                this.LabelHeight = 12;
            }
            else if (1600 > inputSize.Width)
            {
                this.ScaleHeight = 800;
                this.ScaleWidth = 480;
                this.BtnWidth = 100;
                this.BtnHeight = 45;
                this.LabelHeight = 16;
            }
            else
            {
                this.ScaleHeight = 1024;
                this.ScaleWidth = 600;
                this.BtnWidth = 120;
                this.BtnHeight = 50;
                this.LabelHeight = 20;
            }
        }

        #endregion
    }
}
