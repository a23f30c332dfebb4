// Stand-in for the Syncfusion Essential Diagram node model (Syncfusion.Windows.Forms.Diagram, not served): nodes, composite symbols, shapes and text, drawn with GDI+.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.Serialization;

namespace Syncfusion.Windows.Forms.Diagram
{
    public enum CompassHeading
    {
        None,
        North,
        East,
        South,
        West
    }

    public class EditStyle
    {
        public bool AllowMove { get; set; } = true;
        public bool AllowSelect { get; set; } = true;
        public bool AllowDelete { get; set; } = true;
    }

    public class FillStyle
    {
        public Color Color { get; set; } = Color.White;
        public Image Texture { get; set; }
    }

    public class LineStyle
    {
        public Color LineColor { get; set; } = Color.Black;
        public float LineWidth { get; set; } = 1F;
    }

    public class PropertyEventArgs : EventArgs
    {
        public PropertyEventArgs(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; }
    }

    public class BoundsEventArgs : EventArgs
    {
        public BoundsEventArgs(RectangleF oldBounds, RectangleF newBounds)
        {
            OldBounds = oldBounds;
            NewBounds = newBounds;
        }

        public RectangleF OldBounds { get; }
        public RectangleF NewBounds { get; }
    }

    public interface INode
    {
        string Name { get; set; }
        Symbol Parent { get; set; }
        bool Visible { get; set; }
        RectangleF Bounds { get; }
        void Draw(Graphics grfx);
    }

    public class NodeCollection : List<INode>
    {
        public INode First
        {
            get { return Count > 0 ? this[0] : null; }
        }
    }

    /// <summary>A node with a position and size; moving or sizing it raises the bounds events.</summary>
    [Serializable]
    public abstract class Node : INode, ISerializable
    {
        private RectangleF bounds;

        protected Node()
        {
        }

        protected Node(SerializationInfo info, StreamingContext context)
        {
            Name = info.GetString("Name");
            bounds = (RectangleF)info.GetValue("Bounds", typeof(RectangleF));
        }

        public string Name { get; set; }
        public Symbol Parent { get; set; }
        public bool Visible { get; set; } = true;
        public EditStyle EditStyle { get; } = new EditStyle();

        public virtual RectangleF Bounds
        {
            get { return bounds; }
            set
            {
                if (bounds == value)
                {
                    return;
                }

                var old = bounds;
                OnPropertyChanging(new PropertyEventArgs("Bounds"));
                bounds = value;
                OnBoundsChanged(new BoundsEventArgs(old, value));
            }
        }

        public float X
        {
            get { return Bounds.X; }
            set { Bounds = new RectangleF(value, Bounds.Y, Bounds.Width, Bounds.Height); }
        }

        public float Y
        {
            get { return Bounds.Y; }
            set { Bounds = new RectangleF(Bounds.X, value, Bounds.Width, Bounds.Height); }
        }

        public float Width
        {
            get { return Bounds.Width; }
            set { Bounds = new RectangleF(Bounds.X, Bounds.Y, value, Bounds.Height); }
        }

        public float Height
        {
            get { return Bounds.Height; }
            set { Bounds = new RectangleF(Bounds.X, Bounds.Y, Bounds.Width, value); }
        }

        public PointF Location
        {
            get { return Bounds.Location; }
            set { Bounds = new RectangleF(value, Bounds.Size); }
        }

        public virtual void Draw(Graphics grfx)
        {
        }

        protected virtual void OnPropertyChanging(PropertyEventArgs evtArgs)
        {
        }

        protected virtual void OnBoundsChanged(BoundsEventArgs evtArgs)
        {
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", Name);
            info.AddValue("Bounds", Bounds);
        }
    }

    /// <summary>A node drawn from a graphics path.</summary>
    [Serializable]
    public class Shape : Node
    {
        protected GraphicsPath grfxPath = new GraphicsPath();
        protected Dictionary<string, object> propertyValues = new Dictionary<string, object>();

        public Shape()
        {
        }

        protected Shape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public FillStyle FillStyle { get; } = new FillStyle();
        public LineStyle LineStyle { get; } = new LineStyle();

        public GraphicsPath GraphicsPath
        {
            get { return grfxPath; }
        }

        public override RectangleF Bounds
        {
            get { return grfxPath.PointCount > 0 && base.Bounds.IsEmpty ? grfxPath.GetBounds() : base.Bounds; }
            set { base.Bounds = value; }
        }

        /// <summary>Makes the shape the polyline through the points.</summary>
        public void SetPoints(PointF[] points)
        {
            grfxPath = CreateGraphicsPath(points);
            base.Bounds = grfxPath.GetBounds();
        }

        protected GraphicsPath CreateGraphicsPath(PointF[] points)
        {
            var path = new GraphicsPath();
            if (points != null && points.Length > 1)
            {
                path.AddLines(points);
            }

            return path;
        }

        public override void Draw(Graphics grfx)
        {
            if (!Visible)
            {
                return;
            }

            using (var pen = new Pen(LineStyle.LineColor, LineStyle.LineWidth))
            {
                grfx.DrawPath(pen, grfxPath);
            }
        }
    }

    [Serializable]
    public class Rectangle : Shape
    {
        public Rectangle(float x, float y, float width, float height)
        {
            Bounds = new RectangleF(x, y, width, height);
        }

        public override void Draw(Graphics grfx)
        {
            if (!Visible)
            {
                return;
            }

            var bounds = Bounds;
            if (FillStyle.Texture != null)
            {
                grfx.DrawImage(FillStyle.Texture, bounds);
            }
            else
            {
                using (var brush = new SolidBrush(FillStyle.Color))
                {
                    grfx.FillRectangle(brush, bounds);
                }
            }

            using (var pen = new Pen(LineStyle.LineColor, LineStyle.LineWidth))
            {
                grfx.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }
        }
    }

    [Serializable]
    public class Line : Shape
    {
        public Line(PointF from, PointF to)
        {
            SetPoints(new[] { from, to });
        }
    }

    [Serializable]
    public class OrthogonalLine : Shape
    {
        public OrthogonalLine()
        {
        }

        protected OrthogonalLine(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public float PaddingLeft { get; set; } = 10F;
        public float PaddingRight { get; set; } = 10F;
        public float PaddingTop { get; set; } = 10F;
        public float PaddingBottom { get; set; } = 10F;
        public bool AutomaticHeadings { get; set; } = true;
    }

    [Serializable]
    public class TextNode : Node
    {
        public TextNode(string text, RectangleF bounds)
        {
            Text = text;
            Bounds = bounds;
        }

        public string Text { get; set; }
        public Font Font { get; set; } = SystemFonts.DefaultFont;
        public Color ForeColor { get; set; } = Color.Black;

        public override void Draw(Graphics grfx)
        {
            if (!Visible || string.IsNullOrEmpty(Text))
            {
                return;
            }

            using (var brush = new SolidBrush(ForeColor))
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                grfx.DrawString(Text, Font, brush, Bounds, format);
            }
        }
    }

    /// <summary>Right-angled routes between two points.</summary>
    public static class Geometry
    {
        /// <summary>The sides two points face each other on: the larger of the horizontal and vertical distance decides.</summary>
        public static void CalcEndpointDirections(PointF p, PointF q, out CompassHeading headingP, out CompassHeading headingQ)
        {
            var dx = q.X - p.X;
            var dy = q.Y - p.Y;
            if (Math.Abs(dx) >= Math.Abs(dy))
            {
                headingP = dx >= 0 ? CompassHeading.East : CompassHeading.West;
                headingQ = dx >= 0 ? CompassHeading.West : CompassHeading.East;
            }
            else
            {
                headingP = dy >= 0 ? CompassHeading.South : CompassHeading.North;
                headingQ = dy >= 0 ? CompassHeading.North : CompassHeading.South;
            }
        }

        /// <summary>
        /// The corner points of a route that leaves the source and enters the target on the given
        /// sides, going out by the padding first, with horizontal and vertical segments only.
        /// </summary>
        public static PointF[] CalcOrthogonalPoints(PointF source, CompassHeading sourceHeading, PointF target, CompassHeading targetHeading, float paddingLeft, float paddingRight, float paddingTop, float paddingBottom)
        {
            var from = Step(source, sourceHeading, paddingLeft, paddingRight, paddingTop, paddingBottom);
            var to = Step(target, targetHeading, paddingLeft, paddingRight, paddingTop, paddingBottom);
            var horizontalFirst = sourceHeading == CompassHeading.East || sourceHeading == CompassHeading.West;
            var middle = horizontalFirst ? new PointF(to.X, from.Y) : new PointF(from.X, to.Y);
            var points = new List<PointF> { source, from, middle, to, target };
            return points.Where((pt, i) => i == 0 || pt != points[i - 1]).ToArray();
        }

        private static PointF Step(PointF point, CompassHeading heading, float left, float right, float top, float bottom)
        {
            switch (heading)
            {
                case CompassHeading.North: return new PointF(point.X, point.Y - top);
                case CompassHeading.South: return new PointF(point.X, point.Y + bottom);
                case CompassHeading.West: return new PointF(point.X - left, point.Y);
                case CompassHeading.East: return new PointF(point.X + right, point.Y);
                default: return point;
            }
        }
    }
}
