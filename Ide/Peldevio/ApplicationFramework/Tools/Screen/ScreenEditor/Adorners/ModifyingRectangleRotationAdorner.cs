/*
 * Adds rotation handles to the base rectangle adorner: four ring-shaped corner shapes that rotate
 * the adorned element and a round centre point that moves the element's transform origin. The
 * handles are built in the constructor but are only added to the visual children through
 * ShowRotationAdorners, which runs when ShowRotationThumbs turns on or the base class calls
 * ShowThumbs while it is on. A corner drag creates a RotationHelper and an UndoRotate on press,
 * passes each mouse position to Rotate, and registers the undo unit on release. ArrangeOverride
 * places all handles against the adapter's scaled rectangle on each arrange pass.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Controls.Undo;
using Path = System.Windows.Shapes.Path;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners
{
    public class ModifyingRectangleRotationAdorner : ModifyingRectangleAdorner
    {
        #region Constructors and Finalizers

        /// <summary>
        /// Freezing makes the static brushes read-only, so every instance of the adorner can share
        /// them.
        /// </summary>
        static ModifyingRectangleRotationAdorner()
        {
            ms_adornersFillBrush = Brushes.White;
            ms_adornersFillBrush.Freeze();

            ms_adornersStrokeBrush = new SolidColorBrush(Colors.Blue);
            ms_adornersStrokeBrush.Opacity = 0.25;
            ms_adornersStrokeBrush.Freeze();

            ms_rotationAdornersFillBrush = new SolidColorBrush(Colors.Blue);
            ms_rotationAdornersFillBrush.Opacity = 1;
            ms_rotationAdornersFillBrush.Freeze();
        }

        public ModifyingRectangleRotationAdorner(UIElement adornedElement, IPeldevioDesignerHost designerHost)
            : base(adornedElement, designerHost)
        {
            // Neither build step adds anything to the visual children; the shapes stay hidden
            // until ShowRotationAdorners inserts them.
            BuildRotationThumbs();
            BuildCenterPointAnchor();
        }

        #endregion
        
        #region Public

        public bool ShowRotationThumbs
        {
            get
            {
                return m_showRotationThumbs;
            }
            set
            {
                // Setting the current value does nothing, so the handles are never inserted twice.
                if (value != m_showRotationThumbs)
                {
                    // Removal runs under the old value and insertion under the new one, so turning
                    // the flag on only inserts and turning it off only removes.
                    if (m_showRotationThumbs)
                    {
                        HideRotationAdorners();
                    }

                    m_showRotationThumbs = value;

                    if (m_showRotationThumbs)
                    {
                        ShowRotationAdorners(); ;
                    }

                    // Layout our visuals
                    UpdateLayout();
                }
            }
        }

        #endregion
        #region Protected

        /// <summary>
        /// Ensures that our adorners are visible.
        /// </summary>
        /// <remarks>Will be called by the base class when appropriate</remarks>
        protected override void ShowThumbs()
        {
            // Rotation handles are added only while the flag is on, but HideThumbs removes them
            // whatever the flag says.
            if (m_showRotationThumbs)
            {
                ShowRotationAdorners();
            }

            base.ShowThumbs();
        }

        /// <summary>
        /// Hides our adorners
        /// </summary>
        /// <remarks>Will be called by the base class when appropriate.
        /// Also adorners may hide themselves when appropriate.</remarks>
        protected override void HideThumbs()
        {
            base.HideThumbs();
            HideRotationAdorners();
        }

        /// <summary>
        /// The centre point is inserted and removed together with the corners, so it is visible
        /// only while the rotation thumbs are.
        /// </summary>
        private void ShowRotationAdorners()
        {
            InsertVisualFirst(m_adornerCornerTopLeft);
            InsertVisualFirst(m_adornerCornerTopRight);
            InsertVisualFirst(m_adornerCornerBottomLeft);
            InsertVisualFirst(m_adornerCornerBottomRight);
            InsertVisualFirst(m_centerPoint);
        }

        private void HideRotationAdorners()
        {
            RemoveVisual(m_adornerCornerTopLeft);
            RemoveVisual(m_adornerCornerTopRight);
            RemoveVisual(m_adornerCornerBottomLeft);
            RemoveVisual(m_adornerCornerBottomRight);
            RemoveVisual(m_centerPoint);
        }

        private void BuildRotationThumbs()
        {
            // One cursor is loaded and shared by all four corners; if the resource is missing it
            // is null and the corners set no cursor of their own.
            Cursor customizedCursor = LoadCursorFromResource();

            // Top Left
            m_adornerCornerTopLeft = BuildAdornerCorner(customizedCursor, Corner.TopLeft);
            m_adornerCornerTopRight = BuildAdornerCorner(customizedCursor, Corner.TopRight);
            m_adornerCornerBottomLeft = BuildAdornerCorner(customizedCursor, Corner.BottomLeft);
            m_adornerCornerBottomRight = BuildAdornerCorner(customizedCursor, Corner.BottomRight);
        }


        private void BuildCenterPointAnchor()
        {
            m_centerPoint = new Ellipse();

            m_centerPoint.Stroke = ms_adornersStrokeBrush;
            m_centerPoint.Fill = ms_adornersFillBrush;
            // ArrangeOverride subtracts half of this 29 by 29 size so that the ellipse is centred
            // on the transform origin.
            m_centerPoint.Width = 29;
            m_centerPoint.Height = 29;
            m_centerPoint.MouseLeftButtonDown += centerPoint_MouseLeftButtonDown;
            m_centerPoint.MouseLeftButtonUp += centerPoint_MouseLeftButtonUp;
            m_centerPoint.MouseMove += centerPoint_MouseMove;
            m_centerPoint.Cursor = Cursors.ScrollAll;
        }

        private void corner_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A release with no rotation in progress is ignored, so the undo unit is registered
            // only once per corner drag.
            if (m_rotationHelper == null)
            {
                return;
            }

            m_rotationHelper = null;

            e.Handled = true;

            Mouse.Capture(null);

            // Registers the UndoRotate created on press, after the rotation has been applied.
            m_undoUnit.Register();
        }

        private void centerPoint_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            m_isMovingCenterPoint = false;
            Mouse.Capture(null);
        }


        private void centerPoint_MouseMove(object sender, MouseEventArgs e)
        {
            if (!m_isMovingCenterPoint)
            {
                return;
            }

            // The pointer is read in adorner-layer coordinates and then translated into the
            // adorned element's own coordinates.
            Point adornerPointClickedOn = e.GetPosition(m_AdornerLayer);

            Point clickedPoint = m_AdornerLayer.TranslatePoint(adornerPointClickedOn, AdornedElement);

            // Converts the position to a fraction of the element size; with OriginalWidth 200,
            // Offset.X 0 and a pointer X of 50 this gives 0.25. Nothing clamps the result, so
            // dragging outside the element gives values below 0 or above 1.
            double offsetX = clickedPoint.X / (m_LayoutObjectAdapter.OriginalWidth + 24.0 * m_LayoutObjectAdapter.Offset.X);

            double offsetY = clickedPoint.Y / (m_LayoutObjectAdapter.OriginalHeight + 24.0 * m_LayoutObjectAdapter.Offset.Y);

            m_LayoutObjectAdapter.TransformOrigin = new Point(offsetX, offsetY);
            // Re-arranging makes ArrangeOverride move the ellipse to the new origin.
            this.InvalidateArrange();
        }


        private void centerPoint_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A double click puts the origin back at the middle of the element and does not start
            // a drag.
            if (e.ClickCount == 2)
            {
                m_LayoutObjectAdapter.TransformOrigin = new Point(0.5, 0.5);
                this.InvalidateArrange();
            }
            else
            {
                m_isMovingCenterPoint = true;
                // Capture keeps MouseMove and MouseLeftButtonUp arriving at the ellipse when the
                // pointer leaves it during the drag.
                Mouse.Capture(m_centerPoint);

                e.Handled = true;
            }
        }

        private void corner_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_rotationHelper == null)
            {
                return;
            }

            // Positions are given in the same adorner-layer space as the start point recorded on
            // press.
            m_rotationHelper.Rotate(e.GetPosition(m_AdornerLayer));
        }

        private void corner_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A non-null helper marks a rotation in progress for the move and release handlers.
            m_rotationHelper = new RotationHelper(
                AdornedElement,
                m_AdornerLayer,
                e.GetPosition(m_AdornerLayer));

            // The undo unit is created before any rotation is applied.
            m_undoUnit = new UndoRotate(AdornedElement as FrameworkElement, m_DesignerHost);

            e.Handled = true;

            // Move and release events then go to the top-left shape, which has the same handlers
            // as every other corner.
            Mouse.Capture(m_adornerCornerTopLeft);
        }

        /// <summary>
        /// Load customized cursor.
        /// </summary>
        /// <returns>Return customized cursor.</returns>
        private Cursor LoadCursorFromResource()
        {
            // The cursor is read from an embedded resource; a missing resource yields null instead
            // of an exception.
            using (Stream streamWrite = this.GetType().Assembly.GetManifestResourceStream("Peldevio.ApplicationFramework.Tools.Props.Cursor_Rotate.cur"))
            {
                if (streamWrite == null)
                {
                    return null;
                }

                return new Cursor(streamWrite);
            }
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The handles are placed only while the adapter is valid and the rotation thumbs are
            // shown; otherwise the base layout alone runs.
            if (m_LayoutObjectAdapter.IsValid() && ShowRotationThumbs)
            {
                Rect mainRect = new Rect(m_LayoutObjectAdapter.ScaledOffset, m_LayoutObjectAdapter.ScaledSize);

                // Each corner shape gets its rectangle from the scaled bounds of the element
                // through the shared corner helper.
                m_adornerCornerTopLeft.Arrange(CornerThumbHelperBase.GetCornerRect(Corner.TopLeft, mainRect));
                m_adornerCornerTopRight.Arrange(CornerThumbHelperBase.GetCornerRect(Corner.TopRight, mainRect));
                m_adornerCornerBottomLeft.Arrange(CornerThumbHelperBase.GetCornerRect(Corner.BottomLeft, mainRect));
                m_adornerCornerBottomRight.Arrange(CornerThumbHelperBase.GetCornerRect(Corner.BottomRight, mainRect));

                Point transformOrigin = m_LayoutObjectAdapter.TransformOrigin;
                // The centre point is placed at the origin fraction of the scaled width and
                // height, then shifted back by a fraction of its own size. With a width of 100,
                // ScaledOffset.X of 0 and origin X of 0.5, the left edge is at 50 minus 29/2.
                Rect centerPointRect = new Rect(
                    (mainRect.Width + 24.0 * m_LayoutObjectAdapter.ScaledOffset.X) * transformOrigin.X - m_centerPoint.Width / 2.0,
                    (mainRect.Height + 24.0 * m_LayoutObjectAdapter.ScaledOffset.Y) * transformOrigin.Y - m_centerPoint.Height / 2.0,
                    m_centerPoint.Width,
                    m_centerPoint.Height);
                m_centerPoint.Arrange(centerPointRect);
            }

            // The base class arranges its own thumbs and supplies the returned size.
            return base.ArrangeOverride(finalSize);
        }

        #endregion

        #region Private

        #endregion

        #region Private Data
        private const double ms_rotationAnchorSize = 30.0;
        private const double ms_rotationAnchorOffset = 30.0;
        private const double ms_rotationAnchorCentralPointOffset = 15.0;
        private static readonly Brush ms_adornersFillBrush;
        private static readonly Brush ms_adornersStrokeBrush;
        /// <summary>
        /// Ellipse whose position shows the adapter's transform origin and which is dragged to
        /// change it.
        /// </summary>
        private Shape m_centerPoint;
        private static readonly Brush ms_rotationAdornersFillBrush;
        private Shape m_adornerCornerTopLeft;
        private Shape m_adornerCornerTopRight;
        private Shape m_adornerCornerBottomLeft;
        private Shape m_adornerCornerBottomRight;
        /// <summary>
        /// Non-null only between press and release on a corner.
        /// </summary>
        private RotationHelper m_rotationHelper;
        private UndoRotate m_undoUnit;

        /// <summary>
        /// True from a single-click press on the centre point until its release; while false, mouse
        /// moves over the ellipse are ignored.
        /// </summary>
        private bool m_isMovingCenterPoint;
        private bool m_showRotationThumbs;

        #endregion

        #region Protected function
        /// <summary>
        /// Returns null, instead of a shape, while the layout adapter is invalid. Derived classes
        /// can override this to supply other corner shapes.
        /// </summary>
        protected virtual Shape BuildAdornerCorner(Cursor customizedCursor, Corner corner)
        {
            if (!m_LayoutObjectAdapter.IsValid())
            {
                return null;
            }

            // The ring starts as a circle of diameter 36 centred at 20,20, from which a 22 by 22
            // square is cut out.
            EllipseGeometry theCornerRect = new EllipseGeometry(new Rect(2, 2, 36, 36));
            // For TopLeft the square covers 22 to 44 on both axes and cuts away the quarter facing
            // the element; for TopRight it moves to X 0 to 22, cutting the lower-left quarter.
            Rect theCircleRect = new Rect(22, 22, 22, 22);
            switch (corner)
            {
                case Corner.TopRight:
                    theCircleRect.X -= 22;
                    break;
                case Corner.BottomLeft:
                    theCircleRect.Y -= 22;
                    break;
                case Corner.BottomRight:
                    theCircleRect.X -= 22;
                    theCircleRect.Y -= 22;
                    break;
            }

            RectangleGeometry theCircle = new RectangleGeometry(theCircleRect);

            CombinedGeometry theCombine = new CombinedGeometry(
                GeometryCombineMode.Exclude, theCornerRect, theCircle);

            // Fill and stroke use the same opaque blue brush, so the shape draws as one solid
            // piece.
            Path p = new Path()
            {
                Data = theCombine,
                Width = 36,
                Height = 36,
                Fill = ms_rotationAdornersFillBrush,
                Stroke = ms_rotationAdornersFillBrush,
                Cursor = customizedCursor,
            };

            // All corners share these three handlers, which is why capture on any one corner is
            // enough for a drag.
            p.MouseLeftButtonDown += corner_MouseLeftButtonDown;
            p.MouseMove += corner_MouseMove;
            p.MouseLeftButtonUp += corner_MouseLeftButtonUp;
            return p;
        }

        #endregion
    }
}
