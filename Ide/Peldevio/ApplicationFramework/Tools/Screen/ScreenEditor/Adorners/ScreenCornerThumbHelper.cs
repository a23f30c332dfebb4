namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners
{
    using System;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using Peldevio.ApplicationFramework.Controls.Commands;
    using Peldevio.ApplicationFramework.Controls.Layout;

    /// <summary>
    /// The adorner helper to handle thumb of screen.
    /// </summary>
    public class ScreenCornerThumbHelper : CornerThumbHelperBase
    {
        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenCornerThumbHelper" /> class.
        /// </summary>
        /// <param name="serviceProvider">General Service provider.</param>
        public ScreenCornerThumbHelper(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }

        #endregion Constructors

        #region Methods (4)

        // Protected Methods (3) 

        /// <summary>
        /// Get screen rect.
        /// </summary>
        /// <returns>Screen rect</returns>
        protected override Rect GetAdornedElementRect()
        {
            // The screen rect starts at a fixed offset of 2,2 instead of the origin, and its size
            // comes from the screen size in CommandFacade.
            Point topLeftPosition = new Point(2, 2);
            Size screenSize = new Size(
                CommandFacade.Instance.ScreenSize.Width,
                CommandFacade.Instance.ScreenSize.Height);
            return new Rect(
                topLeftPosition,
                screenSize);
        }

        /// <summary>
        /// Calculates the screen size of the owner form.
        /// </summary>
        /// <param name="thumb">The thumb that the drag is coming from.</param>
        /// <param name="horizontalChange">Horizontal offset of move drag.</param>
        /// <param name="verticalChange">Vertical offset of the move drag.</param>
        /// <returns>Size of the screen after the resize.</returns>
        private System.Drawing.Size GetNewSize(CornerThumb thumb, double horizontalChange, double verticalChange)
        {
            // The new width is the current width plus the drag offset; a result of 2 or less
            // becomes 5, so the screen never collapses or flips. A width of 4 dragged by -3 gives
            // 1, which becomes 5.
            double objectx = CommandFacade.Instance.ScreenSize.Width + horizontalChange;
            if (objectx <= 2)
            {
                objectx = 5;
            }

            double objecty = CommandFacade.Instance.ScreenSize.Height + verticalChange;
            if (objecty <= 2)
            {
                objecty = 5;
            }

            // Convert.ToInt32 rounds to the nearest integer, using banker's rounding at .5, so
            // fractional drag offsets are not simply cut off.
            return new System.Drawing.Size(Convert.ToInt32(objectx), Convert.ToInt32(objecty));
        }

        /// <summary>
        /// Thumb is dragged, this method will be called.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event data.</param>
        protected override void OnThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            CornerThumb thumb = sender as CornerThumb;

            if (thumb == null)
            {
                return;
            }

            // The factors scale the raw drag offset for this corner before it is applied as a
            // change in size.
            double horizontalChange = e.HorizontalChange * thumb.HorizontalChangeFactor;
            double verticalChange = e.VerticalChange * thumb.VerticalChangeFactor;

            // size is changing, not position
            CommandFacade.Instance.ActiveScreen.ScreenSize = this.GetNewSize(thumb, horizontalChange, verticalChange);

            // Forwards the event to the base so other listeners see the drag after the screen size
            // has changed.
            this.FireThumbDragDelta(sender, e);
        }

        /// <summary>
        /// Disposes all.
        /// </summary>
        protected override void Dispose()
        {
        }

        #endregion Methods
    }
}
