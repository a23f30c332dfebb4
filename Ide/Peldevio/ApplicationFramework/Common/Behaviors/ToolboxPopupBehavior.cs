/*
 * Opens and closes a Popup based on where the mouse is over the Grid that parents the attached
 * element. OnAttached takes the attached element as the Popup and its parent as the Grid, then
 * subscribes to the grid's MouseLeave and PreviewMouseMove. Each mouse move closes the popup when
 * the pointer is off the grid or above a fixed screen Y, and opens it otherwise. Leaving the grid
 * closes it. OnDetaching unsubscribes and closes the popup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    public class ToolboxPopupBehavior : LocalizedBehaviorBase<FrameworkElement>
    {
        #region Fields

        private Popup _popup;
        private Grid  _parentCanvas;

        #endregion 

        #region Methods
        protected override void OnAttached()
        {
            base.OnAttached();
            _Popup = AssociatedObject as Popup;
            // Without a Grid parent no handlers are attached, so the popup is never toggled.
            parentCanvas      = AssociatedObject.Parent as Grid;
            if (parentCanvas == null)
            {
                return;
            }

            parentCanvas.MouseLeave += OnPopupLeave;
            parentCanvas.PreviewMouseMove += OnGridEnter;
        }

        private Popup _Popup
        {
            get { return _popup; }
            set { _popup = value; }
        }

        private Grid parentCanvas
        {
            get { return _parentCanvas; }
            set { _parentCanvas = value; }
        }

        private void OnGridEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Control.MousePosition is in screen coordinates, not relative to the grid, so the
            // check below compares the screen's Y.
            var mousePosition = System.Windows.Forms.Control.MousePosition;

            if (!parentCanvas.IsMouseOver)
            {
                _Popup.IsOpen = false;
                return;
            }

            // For example, a pointer at screen Y 90 closes the popup and one at Y 150 opens it.
            if (mousePosition.Y < 110)
            {
                _Popup.IsOpen = false;
            }
            else
            {
                _Popup.IsOpen = true;
            }
            
        }

        private void OnPopupLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            _Popup.IsOpen = false;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // If OnAttached found no Grid, nothing was subscribed, so there is nothing to remove.
            var grid = parentCanvas;
            if (grid == null)
            {
                return;
            }

            parentCanvas.MouseLeave -= OnPopupLeave;
            parentCanvas.PreviewMouseMove -= OnGridEnter;
            _Popup.IsOpen = false;
        }
        #endregion
    }
}
