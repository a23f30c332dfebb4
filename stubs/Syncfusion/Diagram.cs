// Stand-in for the Syncfusion Essential Diagram view, controller, tools and controls (Syncfusion.Windows.Forms.Diagram(.Controls), not served): a Windows Forms control that paints its model, hit-tests nodes, selects them and lets the line tool hand drawn lines to a shape factory.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Diagram
{
    public delegate Line ShapeFactory(PointF[] points);

    public delegate void NodeMouseEventHandler(object sender, NodeMouseEventArgs e);

    public class NodeMouseEventArgs : EventArgs
    {
        public NodeMouseEventArgs(INode node)
        {
            Node = node;
        }

        public INode Node { get; }
    }

    public class Grid
    {
        public bool Visible { get; set; } = true;
    }

    /// <summary>Shows a model: world coordinates are the model's, view coordinates the control's (origin and zoom).</summary>
    public class View
    {
        private readonly Control control;

        public View(Control control, Model model)
        {
            this.control = control;
            Model = model;
        }

        public Model Model { get; internal set; }
        public Grid Grid { get; } = new Grid();
        public bool ShowPageBounds { get; set; }
        public PointF Origin { get; set; }
        public float Magnification { get; set; } = 1F;

        public PointF WorldToView(PointF point)
        {
            return new PointF((point.X - Origin.X) * Magnification, (point.Y - Origin.Y) * Magnification);
        }

        public PointF ViewToWorld(PointF point)
        {
            return new PointF(point.X / Magnification + Origin.X, point.Y / Magnification + Origin.Y);
        }

        /// <summary>Adds the visible top-level nodes under a view point, topmost first, and returns how many.</summary>
        public int GetNodesAtPoint(NodeCollection nodes, Point point)
        {
            var world = ViewToWorld(point);
            var hits = Model.Nodes.Where(n => n.Visible && n.Bounds.Contains(world)).Reverse().ToList();
            nodes.AddRange(hits);
            return hits.Count;
        }

        public void Update()
        {
            control?.Invalidate();
        }

        public void Draw(Graphics grfx)
        {
            grfx.TranslateTransform(-Origin.X * Magnification, -Origin.Y * Magnification);
            grfx.ScaleTransform(Magnification, Magnification);
            foreach (var node in Model.Nodes)
            {
                node.Draw(grfx);
            }
        }
    }

    public abstract class Tool
    {
        protected Tool(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>Drops what the tool was doing (a line being drawn).</summary>
        public virtual void UserAbort()
        {
        }

        internal virtual void MouseDown(PointF world)
        {
        }

        internal virtual void MouseUp(PointF world)
        {
        }
    }

    public class SelectTool : Tool
    {
        public SelectTool()
            : base("SelectTool")
        {
        }
    }

    public class VertexEditTool : Tool
    {
        public VertexEditTool()
            : base("VertexEditTool")
        {
        }
    }

    /// <summary>Draws a line from where the mouse goes down to where it comes up; the shape factory makes the node for it.</summary>
    public class LineTool : Tool
    {
        private PointF? start;

        public LineTool()
            : base("LineTool")
        {
        }

        public ShapeFactory ShapeFactory { get; set; }

        internal Model Model { get; set; }

        public override void UserAbort()
        {
            start = null;
        }

        internal override void MouseDown(PointF world)
        {
            start = world;
        }

        internal override void MouseUp(PointF world)
        {
            if (start == null)
            {
                return;
            }

            var points = new[] { start.Value, world };
            start = null;
            var line = ShapeFactory != null ? ShapeFactory(points) : new Line(points[0], points[1]);
            if (line != null)
            {
                Model?.AppendChild(line);
            }
        }
    }

    public class DiagramController
    {
        private readonly Dictionary<string, Tool> tools = new Dictionary<string, Tool>();

        public DiagramController()
        {
            foreach (var tool in new Tool[] { new SelectTool(), new LineTool(), new VertexEditTool() })
            {
                tools[tool.Name] = tool;
            }

            ActiveTool = tools["SelectTool"];
        }

        public class ToolEventArgs : EventArgs
        {
            public ToolEventArgs(Tool tool)
            {
                Tool = tool;
            }

            public Tool Tool { get; }
        }

        public event EventHandler<ToolEventArgs> ToolActivate;
        public event EventHandler<ToolEventArgs> ToolDeactivate;

        public Tool ActiveTool { get; private set; }
        public int MaxHistory { get; set; }

        public Tool GetTool(string name)
        {
            return tools.TryGetValue(name, out var tool) ? tool : null;
        }

        public void ActivateTool(Tool tool)
        {
            if (tool == ActiveTool)
            {
                return;
            }

            var previous = ActiveTool;
            ActiveTool = tool;
            ToolDeactivate?.Invoke(this, new ToolEventArgs(previous));
            ToolActivate?.Invoke(this, new ToolEventArgs(tool));
        }
    }
}

namespace Syncfusion.Windows.Forms.Diagram.Controls
{
    public class Diagram : Control
    {
        private Model model;
        private LayoutManager layoutManager;

        public Diagram()
        {
            DoubleBuffered = true;
            Controller = new DiagramController();
            View = new View(this, null);
            Model = new Model();
        }

        public event NodeCollectionEventHandler ChildrenChanging;
        public event NodeCollectionEventHandler ChildrenChangeComplete;
        public event ConnectionCollectionEventHandler ConnectionsChanging;
        public event ConnectionCollectionEventHandler ConnectionsChangeComplete;
        public event NodeMouseEventHandler NodeDoubleClick;

        public DiagramController Controller { get; }
        public View View { get; }
        public NodeCollection SelectionList { get; } = new NodeCollection();
        public bool HScroll { get; set; }
        public bool VScroll { get; set; }
        public bool SmartSizeBox { get; set; }

        public Model Model
        {
            get { return model; }
            set
            {
                if (model != null)
                {
                    model.ChildrenChanging -= OnChildrenChanging;
                    model.ChildrenChangeComplete -= OnChildrenChangeComplete;
                    model.ConnectionsChanging -= OnConnectionsChanging;
                    model.ConnectionsChangeComplete -= OnConnectionsChangeComplete;
                }

                model = value;
                View.Model = value;
                model.ChildrenChanging += OnChildrenChanging;
                model.ChildrenChangeComplete += OnChildrenChangeComplete;
                model.ConnectionsChanging += OnConnectionsChanging;
                model.ConnectionsChangeComplete += OnConnectionsChangeComplete;
                ((LineTool)Controller.GetTool("LineTool")).Model = value;
                Invalidate();
            }
        }

        public LayoutManager LayoutManager
        {
            get { return layoutManager; }
            set
            {
                layoutManager = value;
                layoutManager?.UpdateLayout(null);
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            View.Draw(e.Graphics);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Controller.ActiveTool?.MouseDown(View.ViewToWorld(e.Location));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            Controller.ActiveTool?.MouseUp(View.ViewToWorld(e.Location));
            Invalidate();
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            var nodes = new NodeCollection();
            if (View.GetNodesAtPoint(nodes, e.Location) > 0)
            {
                NodeDoubleClick?.Invoke(this, new NodeMouseEventArgs(nodes.First));
            }
        }

        private void OnChildrenChanging(object sender, NodeCollectionEventArgs e) => ChildrenChanging?.Invoke(this, e);
        private void OnChildrenChangeComplete(object sender, NodeCollectionEventArgs e) { ChildrenChangeComplete?.Invoke(this, e); Invalidate(); }
        private void OnConnectionsChanging(object sender, ConnectionCollectionEventArgs e) => ConnectionsChanging?.Invoke(this, e);
        private void OnConnectionsChangeComplete(object sender, ConnectionCollectionEventArgs e) { ConnectionsChangeComplete?.Invoke(this, e); Invalidate(); }
    }

    /// <summary>A small picture of the whole model, for finding one's way in a large diagram.</summary>
    public class OverviewControl : Control
    {
        private Model model;

        public OverviewControl()
        {
            DoubleBuffered = true;
        }

        public Model Model
        {
            get { return model; }
            set { model = value; Invalidate(); }
        }

        public View View { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (model == null || model.Width <= 0 || model.Height <= 0)
            {
                return;
            }

            var scale = Math.Min(Width / model.Width, Height / model.Height);
            e.Graphics.ScaleTransform(scale, scale);
            foreach (var node in model.Nodes)
            {
                node.Draw(e.Graphics);
            }
        }
    }
}
