/*
 * Lets the screen designer draw a polyline by clicking. The first BeginDraw call creates the shape
 * with its start point doubled, Draw moves the trailing point with the mouse, and each later click
 * fixes that point and appends a new trailing one. A click inside a small square near the first
 * point, or any key press, calls EndTool. EndTool drops the trailing point and normalizes the
 * shape through its layout adapter, or discards the shape if no second point was placed. The
 * polyline and the closing square are state shared across these calls.
 */
using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Tools;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Component.Api.Design;
using Core.Controls.Api;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Tools
{
    [ControlMetadataAttribute(typeof(PolylineTool), CreateType = typeof(Polyline), DisplayName = "PolyLineObject", GroupName = "ObjectsGalleryGroupNameShapes", FontIconUniCodeCharacter = "\xe8e8", Priority = 4)]
    public class PolylineTool : ScreenTool
    {
        /// <summary>
        /// Sets the size of the closing square built in BeginDraw: an offset of 12 and a side of
        /// 13.
        /// </summary>
        private const int padding = 2;
        private Polyline polyline;
        private Rect rect;
        private Cursor polyLineCursor;

        public PolylineTool()
        {
            
        }

        public PolylineTool(IPeldevioDesignerHost designerHost)
            : base(designerHost)
        {
            m_EnableDragDrop = true;
        }

        public Cursor ClosePolylineCursor
        {
            get
            {
                // The cursor is read from an embedded resource on first use and cached for later
                // calls.
                if (this.polyLineCursor == null)
                {
                    global::System.IO.Stream resourceStream = this.GetType().Assembly.GetManifestResourceStream("Peldevio.ApplicationFramework.Tools.IDE.Screen.ScreenEditor.Close-Polyline.cur");
                    this.polyLineCursor = new Cursor(resourceStream);
                }

                return polyLineCursor;
            }
        }

        private bool IsTargetCE
        {
            get
            {
                ITargetService serviceSafe = ServiceContainerCF.GetServiceSafe<ITargetService>();
                if (serviceSafe != null && serviceSafe.CurrentTarget.Id == Core.Api.Platform.TargetPlatform.CE)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Draw a polyline.
        /// </summary>
        /// <param name="start">Start position.</param>
        protected override IList<FrameworkElement> BeginDraw(Point start, bool isCopy = false)
        {
            // A null polyline means a new shape. The start point is added twice, and the second
            // copy is the trailing point that Draw moves.
            if (this.polyline == null)
            {
                this.polyline = new Polyline();
                // With padding 2, a start of (100,100) gives a square from (88,88) to (101,101),
                // so it covers the start point and the area up and to the left of it.
                this.rect = new Rect((double) start.X - (double) padding * 6.0, (double) start.Y - (double) padding * 6.0, (double) padding * 5.0 + 3.0, (double) padding * 5.0 + 3.0);
                this.polyline.Fill = (Brush) null;
                this.polyline.Points.Add(start);
                this.polyline.Points.Add(start);
                this.polyline.Stroke = this.DefaultStrokeBrush;
                return (IList<FrameworkElement>) new List<FrameworkElement>()
        {
          (FrameworkElement) this.polyline
        };
            }
            this.polyline.Points.Add(start);
            // A click inside the closing square fills the outline and finishes the shape.
            if (this.rect.Contains(start))
            {
                this.polyline.Fill = this.DefaultFillBrush;
                this.EndTool();
            }
            return (IList<FrameworkElement>) new List<FrameworkElement>()
      {
        (FrameworkElement) this.polyline
      };
        }

        /// <summary>
        /// Move the last point of the line.
        /// </summary>
        /// <param name="start">Start position.</param>
        /// <param name="end">End position.</param>
        protected override void Draw(Point start, Point end)
        {
            // Point is a value type, so this copy is changed and then written back to the
            // collection.
            Point point = this.polyline.Points[this.polyline.Points.Count - 1];

            if (this.rect.Contains(end))
            {
                Mouse.SetCursor(this.ClosePolylineCursor);
                // Inside the closing square, the trailing point snaps onto the first point, which
                // visibly closes the outline.
                this.polyline.Points[this.polyline.Points.Count - 1] = this.polyline.Points[0];
            }
            else
            {
                Mouse.SetCursor(this.Cursor);
                point.X = end.X;
                point.Y = end.Y;
                this.polyline.Points[this.polyline.Points.Count - 1] = point;
            }
        }

        /// <summary>
        /// Draw of a polyline is over.
        /// </summary>
        protected override void EndDraw()
        {
            if (base.Elements.Count == 1)
            {
                LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter((DependencyObject)this.polyline).TargetAdjustOffsetPosition();
            }
        }

        protected override void EndTool()
        {
            if (this.polyline != null)
            {
                this.polyline.RenderTransformOrigin = new Point(0.5, 0.5);

                // Two points means only the doubled start from the first click exists, so the
                // shape is removed instead of kept.
                if (this.polyline.Points.Count == 2)
                {
                    this.ScreenDesignerView.RemoveElement((FrameworkElement) this.polyline);
                    base.Elements.Clear();
                    this.polyline = (Polyline) null;
                }
                else
                {
                    // Drops the trailing point. After a closing click this is the click itself,
                    // leaving the point that Draw snapped onto the start.
                    this.polyline.Points.RemoveAt(this.polyline.Points.Count - 1);
                    ((LayoutObjectAdapterPolyline) LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter((DependencyObject)this.polyline)).Normalize(this.polyline);
                }
            }
            base.EndTool();
        }

        protected override void OnScreenEditorKeyDown(object sender, KeyEventArgs e)
        {
            // Any key finishes the current shape before the normal key handling runs.
            this.EndTool();
            base.OnScreenEditorKeyDown(sender, e);
        }
    }
}
