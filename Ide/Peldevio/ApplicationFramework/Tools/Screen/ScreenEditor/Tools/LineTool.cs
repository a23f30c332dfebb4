/*
 * Draws a line shape by dragging on the editor canvas, rounding both endpoints with
 * LineDrawer.RoundPoint. If the drag ends with a zero-length line, the line is removed and nothing
 * is kept. While a line exists, key down turns straight-line mode on in the drawer, and key up
 * turns it off using the current mouse position. When exactly one element remains after drawing,
 * its layout adapter adjusts its offset position.
 */
using Core.Component.Api.Design;
using Core.Controls.Api;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Layout;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shapes;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Tools
{
    /// <summary>
    /// Metadata ties this tool to the Line type it creates and places it in the shapes group of the
    /// objects gallery with priority 1.
    /// </summary>
    [ControlMetadata(typeof(LineTool), CreateType = typeof(Line), 
        DisplayName = "LineObject", GroupName = "ObjectsGalleryGroupNameShapes", FontIconUniCodeCharacter = "\ue766", Priority = 1)]
    public class LineTool : ScreenTool
    {
        private readonly LineDrawer lineDrawer;
        private Line line;

        /// <summary>
        /// This constructor leaves lineDrawer unset; only the designer-host constructor creates it.
        /// </summary>
        public LineTool()
        {
        }

        public LineTool(IPeldevioDesignerHost designerHost)
            : base(designerHost)
        {
            m_EnableDragDrop = true;
            lineDrawer = new LineDrawer(new ModifierKeysInfo());
        }

        protected override IList<FrameworkElement> BeginDraw(Point start, bool isCopy)
        {
            // Both endpoints start at the rounded start point, so the line has zero length until
            // Draw moves its end.
            line = new Line();
            line.X1 = LineDrawer.RoundPoint(start.X);
            line.Y2 = LineDrawer.RoundPoint(start.Y);
            line.Y1 = LineDrawer.RoundPoint(start.Y);
            line.Stroke = DefaultStrokeBrush;
            line.X2 = LineDrawer.RoundPoint(start.X);
            return (IList<FrameworkElement>)new List<FrameworkElement>()
            {
                (FrameworkElement) line
            };
        }

        /// <summary>
        /// The Point struct is passed by ref so that the rounding changes the caller's copy.
        /// </summary>
        private static void RoundPointMember(ref Point p)
        {
            p.X = LineDrawer.RoundPoint(p.X);
            p.Y = LineDrawer.RoundPoint(p.Y);
        }

        protected override void Draw(Point start, Point end)
        {
            RoundPointMember(ref start);
            RoundPointMember(ref end);
            lineDrawer.DrawLine(this.line, start, end);
        }

        protected override void EndDraw()
        {
            // Equal endpoints mean a click without a drag: the line is taken off the canvas and
            // Elements is cleared before base.EndDraw runs.
            if (line.X1 == line.X2 && line.Y1 == line.Y2)
            {
                Canvas.Children.Remove((UIElement)line);
                Elements.Clear();
            }
            base.EndDraw();
            if (Elements.Count != 1)
                return;

            var layoutObjectAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(line);
            layoutObjectAdapter.TargetAdjustOffsetPosition();
        }

        protected override void OnScreenEditorKeyDown(object sender, KeyEventArgs e)
        {
            base.OnScreenEditorKeyDown(sender, e);
            // Auto-repeat events are ignored, so straight-line mode is toggled on only once per
            // key press.
            if (e.IsRepeat)
                return;
            if (line == null)
                return;
            lineDrawer.ToggleStraightLinesOn(line);
        }

        protected override void OnScreenEditorKeyUp(object sender, KeyEventArgs e)
        {
            base.OnScreenEditorKeyUp(sender, e);
            if (line == null)
                return;
            // The position is taken relative to the editor canvas, the same space the line's
            // coordinates use.
            Point position = Mouse.GetPosition((IInputElement)ScreenEditor.EditorCanvas);
            lineDrawer.ToggleStraightLinesOff(line, position);
        }
    }
}
