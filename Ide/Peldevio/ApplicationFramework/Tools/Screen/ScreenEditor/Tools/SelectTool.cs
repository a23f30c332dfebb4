namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;

    using Peldevio.ApplicationFramework.Controls.Layout;
    using Peldevio.ApplicationFramework.Tools.Screen;
    using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners;
    using Core.Controls.Api;

    [ControlMetadata(typeof(SelectTool),
                     DisplayName = "SelectTool",
                     GroupName = "ObjectsGalleryGroupNameGeneral",
                     FontIconUniCodeCharacter = "\uE446", // cursor unicode
                     Priority = 0)]
    public class SelectTool : ScreenTool
    {
        #region Fields
        // The background color of the rectangle.
        private static SolidColorBrush rectangleFillBrush;

        // The background gradient of the rectangle.
        private static LinearGradientBrush rectangleGradientBrush;

        // The width of the rectangle stroke line.
        private const double LineWidth = 3.0;

        // The alpha value of the background color.
        private const byte GradientOpacity = 50;

        // The rectangle displayed by the tool when the user drags the mouse.
        private Rectangle selectRect;

        // Whether the selection is updated while the rectangle is drawn.
        private readonly bool liveSelection;

        // Whether the last click selected an object.
        private bool singleSelect;
        #endregion

        #region Constructors and Destructor
        /// <summary>
        /// Initializes a new instance of the SelectTool class.
        /// </summary>
        public SelectTool()
        {
        }

        /// <summary>
        /// Initializes a new instance of the SelectTool class.
        /// </summary>
        /// <param name="designerHost">The designer host.</param>
        public SelectTool(Core.Component.Api.Design.IPeldevioDesignerHost designerHost)
            : base(designerHost)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the selected elements by the rectangle hit.
        /// </summary>
        public List<FrameworkElement> Selection
        {
            // Each read runs a fresh hit test against the current rectangle.
            get
            {
                return this.HitTest();
            }
        }

        private static SolidColorBrush RectangleFillBrush
        {
            get
            {
                // Created once and shared by every SelectTool. It is frozen so the shared brush
                // cannot be modified.
                if (rectangleFillBrush == null)
                {
                    rectangleFillBrush = new SolidColorBrush(SystemColors.HighlightColor);
                    rectangleFillBrush.FreezeFreezable();
                }

                return rectangleFillBrush;
            }
        }

        private static LinearGradientBrush RectangleGradientBrush
        {
            get
            {
                if (rectangleGradientBrush == null)
                {
                    // Both stops use the system highlight colour at alpha 50 of 255, about 20%
                    // opaque, so the fill is flat. The third argument is the gradient angle in
                    // degrees.
                    rectangleGradientBrush = new LinearGradientBrush(
                        Color.FromArgb(GradientOpacity,
                                       SystemColors.HighlightColor.R,
                                       SystemColors.HighlightColor.G,
                                       SystemColors.HighlightColor.B),
                        Color.FromArgb(GradientOpacity,
                                       SystemColors.HighlightColor.R,
                                       SystemColors.HighlightColor.G,
                                       SystemColors.HighlightColor.B),
                        LineWidth);

                    rectangleGradientBrush.FreezeFreezable();
                }

                return rectangleGradientBrush;
            }
        }
        #endregion

        /// <summary>
        /// Gets the clicked objects due to screen editor owner hit test.
        /// </summary>
        /// <param name="clickedPoint">The clicked point.</param>
        /// <returns>The clicked objects.</returns>
        public List<FrameworkElement> GetClickedObjects(Point clickedPoint)
        {
            var clickedObjects = this.DoHitTestDueToClickedPoint(clickedPoint);
            // The probe rectangle exists only for the hit test, so it is removed before returning.
            this.Canvas.Children.Remove(this.selectRect);
            this.Canvas.UpdateLayout();
            return clickedObjects;
        }

        /// <summary>
        /// Hit at point is used when clicking.
        /// </summary>
        /// <param name="clickedPoint">The clicked point.</param>
        /// <returns>The elements hit at the clicked point.</returns>
        protected List<FrameworkElement> DoHitTestDueToClickedPoint(Point clickedPoint)
        {
            // This is cleared on every click and set again only when SelectClickedObjects finds an
            // object.
            this.singleSelect = false;

            // Layout is brought up to date first so the hit test sees current element bounds.
            this.Canvas.UpdateLayout();

            this.UpdateSelectRect(clickedPoint);
            return this.HitTest();
        }

        private void UpdateSelectRect(Point point)
        {
            // Removing the previous rectangle keeps at most one tool rectangle on the canvas.
            if (this.selectRect != null)
            {
                this.Canvas.Children.Remove(this.selectRect);
            }

            this.selectRect = new Rectangle();

            // This centres a square of side ToolboxSelectRectSize on the point. With side S and a
            // click at (100, 50), Left is 100 - S/2 and Top is 50 - S/2.
            this.selectRect.SetValue(System.Windows.Controls.Canvas.LeftProperty, point.X - (PeldevioElement.ToolboxSelectRectSize / 2));
            this.selectRect.SetValue(System.Windows.Controls.Canvas.TopProperty, point.Y - (PeldevioElement.ToolboxSelectRectSize / 2));

            this.selectRect.Stroke = RectangleFillBrush;
            this.selectRect.Fill = RectangleGradientBrush;
            this.selectRect.Width = PeldevioElement.ToolboxSelectRectSize;
            this.selectRect.Height = PeldevioElement.ToolboxSelectRectSize;
            // It stays hidden, so a plain click draws nothing, and HitTest treats a hidden
            // rectangle as a single click.
            this.selectRect.Visibility = Visibility.Hidden;

            if (this.Canvas is PeldevioElementCanvas)
            {
                ((PeldevioElementCanvas)this.Canvas).SelectRectangle = this.selectRect;
            }

            // The rectangle is drawn above the screen objects.
            System.Windows.Controls.Panel.SetZIndex(this.selectRect, 100);
            this.Canvas.Children.Add(this.selectRect);
        }

        protected override IList<FrameworkElement> BeginDraw(Point start, bool isCopy)
        {
            // Perform an extra HitTest, if we click for selecting one object, 
            // select it. If no object is selected, start the rectangle selection
            var selections = this.SelectClickedObjects(start);

            if (selections.Count > 0)
            {
                // When an object is hit, the tool ends the rectangle at once and starts a move
                // adorner on the first selected object. Returning null means no rectangle is
                // drawn.
                this.EndDraw();

                // ドラッグアンドドロップ移動／コピーモードのアドナー表示処理
                ModifyingAdorner.InitializeMoveInAdorner(start, selections[0]);
                return null;
            }

            // Nothing was hit, so the rectangle becomes the element stretched during the drag.
            return new List<FrameworkElement>(new FrameworkElement[] { this.selectRect });
        }

        /// <summary>
        /// Performs a HitTest for the tool rectangle.
        /// </summary>
        /// <returns>Returns all elements hit by this tool.</returns>
        private List<FrameworkElement> HitTest()
        {
            List<FrameworkElement> selectedElements = HitTester.HitTest(this.selectRect, this.Canvas, ScreenRootDesigner.RootElements);

            // A single click only selects the first element hit
            if (this.selectRect != null && this.selectRect.Visibility == Visibility.Hidden)
            {
                if (selectedElements.Count > 0)
                {
                    var element = selectedElements[0];
                    selectedElements.Clear();
                    selectedElements.Add(element);
                    return selectedElements;
                }
            }

            // Check intersection and return contained items only
            var rangeAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(this.selectRect);

            // A drag keeps only elements whose bounding box lies wholly inside the rectangle.
            // Elements the rectangle only touches are dropped.
            selectedElements = selectedElements
                .Select(e => new { e, Adapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(e) })
                .Where(x => rangeAdapter.BoundingBox.Contains(x.Adapter.BoundingBox))
                .Select(x => x.e)
                .ToList();

            return selectedElements;
        }

        private List<FrameworkElement> SelectClickedObjects(Point start)
        {
            // Perform an extra HitTest, if we click for selecting one object, 
            // select it.
            var selections = this.DoHitTestDueToClickedPoint(start);

            if (selections.Count > 0)
            {
                // This tells EndDraw to keep the selection made by the click.
                this.singleSelect = true;
                ScreenRootDesigner.Select(selections);
            }

            return selections;
        }

        protected override void Draw(Point start, Point end)
        {
            base.Draw(start, end);
            if (this.liveSelection)
            {
                ScreenRootDesigner.Select(this.Selection);
            }
        }

        protected override void EndDraw()
        {
            if (!this.liveSelection)
            {
                // After a click has already selected an object, selecting by the rectangle again
                // would replace that selection.
                if (!this.singleSelect)
                {
                    ScreenRootDesigner.Select(this.Selection);
                }
            }

            // Remove the select rectangle from the Canvas
            this.Canvas.Children.Remove(this.selectRect);
            // Elements is cleared after the rectangle is removed, so the next draw starts empty.
            this.Elements.Clear();

            base.EndDraw();
        }

        /// <summary>
        /// Gets the <see cref="Cursor"/> to display when the tool is active. 
        /// </summary>
        protected override Cursor Cursor
        {
            get
            {
                return Cursors.Arrow;
            }
        }

        #region Event Handlers
        /// <summary>
        /// Handles the mouse right click. This handler allows the user to
        /// select an object by right click even the object is already selected.
        /// </summary>
        /// <param name="sender">The object which raise this event.</param>
        /// <param name="e">An <see cref="MouseEventArgs"/> which contains the event data.</param>
        protected override void OnMouseRightButtonDown(object sender, MouseEventArgs e)
        {
            // GetSnapPosition returns the raw position, so the hit test uses the exact pointer
            // location.
            Point position = this.GetSnapPosition(e.GetPosition(this.Canvas));

            // Perform an extra HitTest, if we click for selecting one object, 
            // select it. If no object is selected, continue as a left click
            var selections = this.SelectClickedObjects(position);

            // A right click on an object selects it, even one already selected, and ends at once
            // without starting a drag. A right click on empty space behaves like a left click.
            if (selections.Count > 0)
            {
                this.EndDraw();
            }
            else
            {
                this.OnMouseLeftButtonDown(sender, e);
            }
        }

        /// <summary>
        /// No snapping is applied, so selection and arrow-key moves follow the raw position.
        /// </summary>
        protected override Point GetSnapPosition(Point newPosition)
        {
            // for Selection, never do snapping on arrow key movement
            return newPosition;
        }
        #endregion
    }
}
