/*
 * Turns a mouse press and release on a selection provider into a SelectedToolbarItemChanged
 * notification. The event is raised only when three things hold: a SelectionChanged arrived before
 * a left press, that press landed on an item, and the release lands on that same item within
 * Deviation along Orientation. The constructor subscribes to the provider's MouseDown, MouseUp and
 * SelectionChanged events, and Dispose detaches them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Controls.ActionMenu
{
    public class ActionScrollDeviationEvaluator : IDisposable
    {
        private readonly IProvideSelection selectionProvider;
        public event EventHandler SelectedToolbarItemChanged;
        public ActionScrollDeviationEvaluator(IProvideSelection provideSelection, double deviation, Orientation orientation)
		{
            if (provideSelection == null) 
            { 
				throw new System.ArgumentNullException( "provideSelection" ); 
            } 
            selectionProvider = provideSelection; 

            selectionProvider.MouseUp += new MouseEventHandler(MouseUp);
            selectionProvider.MouseDown += new MouseEventHandler(MouseDown);
            selectionProvider.SelectionChanged += new EventHandler(SelectionProvider_SelectionChanged);
            Deviation = deviation;
            Orientation = orientation;
		}

        /// <summary>
        /// Set by the provider's SelectionChanged and cleared by the next press or release, so a
        /// press without a fresh selection change never picks an item.
        /// </summary>
        private bool selectionChanged = false;

        void SelectionProvider_SelectionChanged(object sender, EventArgs e)
        {
            selectionChanged = true;
        }

        /// <summary>
        /// Press location that MouseUp measures drift from; it is only written when a press hits an
        /// item.
        /// </summary>
        Point mouseDownPoint = Point.Empty;

        void MouseDown(object sender, MouseEventArgs e)
        {
            // Cleared first so that any press cancels a pending selection, including a non-left
            // button or a press with no selection change.
            SelectedToolbarItem = null;

            if (e.Button != MouseButtons.Left)
                return;

            if (selectionChanged == false)
                return;

            selectionChanged = false;

            object item = null;
            Point loc =
            new Point(e.X, e.Y);

            item = selectionProvider.GetItemAtPoint(loc);

            if (item != null)
            {
                mouseDownPoint = loc;
                SelectedToolbarItem = item;
            }
        }

        void MouseUp(object sender, MouseEventArgs e)
        {
            // Cleared on every release, whatever the outcome, so the next press needs a new
            // SelectionChanged.
            selectionChanged = false;

            object item = null;
            Point point =
            new Point(e.X, e.Y);

            item = selectionProvider.GetItemAtPoint(point);
            // Releasing away from any item returns here and leaves SelectedToolbarItem set until
            // the next press.
            if (item == null)
                return;

            bool accept = DeviationEvaluator.Evaluate(mouseDownPoint, point,Deviation,Orientation);


            // This is a reference comparison, so the release must land on the very object that was
            // pressed. Example: with Horizontal orientation and deviation 5, a press at X=100
            // fires on a release at X=104 but not at X=106.
            if (item == SelectedToolbarItem && accept)
            {
                fireAction();
            }

            SelectedToolbarItem = null;
        }

        void fireAction()
        {
            if (SelectedToolbarItemChanged != null)
            {
                SelectedToolbarItemChanged(this, EventArgs.Empty);
            }
        }
        private Object selectedToolbarItem;
        public Object SelectedToolbarItem
        {
            get { return selectedToolbarItem; }
            set
            {
                selectedToolbarItem = value;
            }
        }
        private double deviation;
        public Double Deviation
        {
            get { return deviation; }
            set
            {
                deviation = value;
            }
        }
        private Orientation orientation;
        public Orientation Orientation
        {
            get { return orientation; }
            set
            {
                orientation = value;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {

            if (disposing)
            {
                // A new delegate for the same method and target compares equal to the subscribed
                // one, so this removes the original subscription.
                selectionProvider.MouseUp -= new MouseEventHandler(MouseUp);
                selectionProvider.MouseDown -= new MouseEventHandler(MouseDown);
                selectionProvider.SelectionChanged -= new EventHandler(SelectionProvider_SelectionChanged);
            }
        }
    }
}
