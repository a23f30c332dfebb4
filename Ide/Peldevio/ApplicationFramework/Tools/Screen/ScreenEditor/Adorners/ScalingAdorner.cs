using System.Windows;
using System.Windows.Controls.Primitives;
using Core.Component.Api.Design;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners
{
    /// <summary>
    /// Specifies a style of moving and resizing that allows showing visual feedback when changing the sizes and
    /// position of the ModifyingRectangle and also allows animating it to the sizes and position of the ghostElement
    /// object efficiently.
    /// </summary>
    public class ScalingAdorner : ModifyingRectangleAdorner
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ScalingAdorner"/> class.
        /// </summary>
        /// <param name="adornedElement">The element to be adorned.</param>
        /// <param name="designerHost">The designer host target.</param>
        public ScalingAdorner(UIElement adornedElement, IPeldevioDesignerHost designerHost)
            : base(adornedElement, designerHost)
        {
        }

        #endregion Constructors

        #region Protected Methods

        /// <summary>
        /// Overridden so that it invalidates Arrange.
        /// </summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Contains event data for the DragDelta event.</param>
        protected override void OnThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            // The arrange is invalidated before the base handler runs, so the rectangle is re-laid
            // out for every drag delta.
            InvalidateArrange();
            base.OnThumbDragDelta(sender, e);
        }

        #endregion Protected Methods
    }
}
