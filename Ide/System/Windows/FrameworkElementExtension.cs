using System.Windows.Threading;

namespace System.Windows
{
    /// <summary>
    /// Class FrameworkElementExtension.
    /// </summary>
    public static class FrameworkElementExtension
    {
        /// <summary>
        /// Forces the layout.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>bool.</returns>
        public static bool ForceLayout(this FrameworkElement element)
        {
            if (element == null)
                return false;
            // Nothing is done if layout is already valid; false then means no forced pass
            // happened.
            if (element.IsLayoutValid())
                return false;
            // Only elements with explicit Width and Height can be laid out here, since auto-sized
            // (NaN) elements give no size to measure against.
            if (Double.IsNaN(element.Width) || Double.IsNaN(element.Height))
                return false;
            Size size = new Size(element.Width, element.Height);

            // Gives the normal layout pass a chance first; if measure is valid afterwards,
            // the manual pass is skipped.
            element.UpdateLayout();

            if (element.IsMeasureValid)
                return false;

            element.Measure(size);

            // Arranges at the origin with the explicit size, e.g. Width 200 and Height 100 give
            // the rect (0,0,200,100).
            element.Arrange(new Rect(size));

            return element.IsArrangeValid;
        }

        /// <summary>
        /// Focuses the asynchronous.
        /// </summary>
        /// <param name="element">The element.</param>
        public static void FocusAsync(this FrameworkElement element)
        {
            // Queued on the element's dispatcher so focus is set after the current work finishes,
            // and the call can come from any thread.
            element.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => element.Focus()));
        }

        /// <summary>
        /// Move focus asynchronous.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="focusNavigationDirection">The focus navigation direction.</param>
        public static void MoveFocusAsync(this FrameworkElement element, Input.FocusNavigationDirection focusNavigationDirection)
        {
            // Deferred for the same reason as FocusAsync; the Boolean result of MoveFocus is
            // discarded.
            element.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(()=>element.MoveFocus(new Input.TraversalRequest(focusNavigationDirection))));
        }

    }
}
