/*
 * Ties mouse capture of a FrameworkElement to its keyboard focus. The handler is subscribed in
 * OnAttached and removed in OnDetaching. On each mouse move it captures the mouse while the
 * element itself holds keyboard focus, and releases capture when it does not.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    public class MouseCaptureOnKeyboardFocusBehavior : LocalizedBehaviorBase<FrameworkElement>
    {
        #region Overridden behavior methods

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.MouseMove += this.OnAssociatedObjectMouseMove;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.MouseMove -= this.OnAssociatedObjectMouseMove;
        }
        #endregion

        #region Receptors

        private void OnAssociatedObjectMouseMove(object sender, MouseEventArgs e)
        {
            // IsKeyboardFocused is true only when the element itself has focus, so a focused child
            // counts as not focused and capture is released.
            if (!AssociatedObject.IsKeyboardFocused)
            {
                AssociatedObject.ReleaseMouseCapture();

                return;
            }

            // While captured, MouseMove keeps arriving even outside the element, so the release
            // branch runs on the first move after focus is lost.
            AssociatedObject.CaptureMouse();
        }
        #endregion

        #region Helper methods

        private bool VerifyMouseHittingUIElement(MouseEventArgs e)
        {
            // Hit-tests at the pointer position relative to the element; a non-null result means
            // some visual of the element lies under the pointer.
            var hitTest = VisualTreeHelper.HitTest(AssociatedObject, e.GetPosition(AssociatedObject));

            return hitTest != null;
        }
        #endregion
    }
}
