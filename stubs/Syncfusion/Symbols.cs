// Stand-in for the Syncfusion Essential Diagram symbols, ports, links and model (Syncfusion.Windows.Forms.Diagram, not served): composite nodes that connect through ports, and the model that holds them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Syncfusion.Windows.Forms.Diagram
{
    public class Port : Node
    {
        private PointF location;

        public Port(Symbol container)
        {
            Container = container;
        }

        public Symbol Container { get; }

        /// <summary>The port's point: the centre of its container unless set.</summary>
        public new PointF Location
        {
            get { return location.IsEmpty && Container != null ? new PointF(Container.X + Container.Width / 2, Container.Y + Container.Height / 2) : location; }
            set { location = value; }
        }
    }

    public class LinkPort : Port
    {
        public LinkPort(Link link)
            : base(link)
        {
        }
    }

    public class Connection
    {
        public Connection(Port sourcePort, Port targetPort)
        {
            SourcePort = sourcePort;
            TargetPort = targetPort;
        }

        public Port SourcePort { get; }
        public Port TargetPort { get; }
    }

    public class LinkHeadPort : LinkPort
    {
        public LinkHeadPort(Link link)
            : base(link)
        {
        }
    }

    public delegate void NodeCollectionEventHandler(object sender, NodeCollectionEventArgs e);

    public delegate void ConnectionCollectionEventHandler(object sender, ConnectionCollectionEventArgs e);

    public enum CollectionExChangeType
    {
        Inserted,
        Removed
    }

    public class ConnectionCollectionEventArgs : EventArgs
    {
        public ConnectionCollectionEventArgs(Connection connection, CollectionExChangeType changeType)
        {
            Connection = connection;
            ChangeType = changeType;
        }

        public Connection Connection { get; }
        public CollectionExChangeType ChangeType { get; }
        public bool Cancel { get; set; }
    }

    public class NodeCollectionEventArgs : EventArgs
    {
        public NodeCollectionEventArgs(INode node, CollectionExChangeType changeType)
        {
            Node = node;
            ChangeType = changeType;
        }

        public INode Node { get; }
        public CollectionExChangeType ChangeType { get; }
        public bool Cancel { get; set; }
    }

    /// <summary>The base of the nodes that hold other nodes.</summary>
    public abstract class SymbolBase : Node
    {
    }

    /// <summary>A node made of child nodes, with a centre port other symbols connect to.</summary>
    public class Symbol : SymbolBase
    {
        private readonly List<Connection> connections = new List<Connection>();

        public Symbol()
        {
            CenterPort = new Port(this);
        }

        public NodeCollection Nodes { get; } = new NodeCollection();

        public Port CenterPort { get; }

        /// <summary>Moving the symbol moves its child nodes along.</summary>
        public override RectangleF Bounds
        {
            get { return base.Bounds; }
            set
            {
                var old = base.Bounds;
                base.Bounds = value;
                var dx = value.X - old.X;
                var dy = value.Y - old.Y;
                if (old.IsEmpty || (dx == 0 && dy == 0))
                {
                    return;
                }

                foreach (var node in Nodes.OfType<Node>().Where(n => !(n is Port)))
                {
                    node.Location = new PointF(node.Location.X + dx, node.Location.Y + dy);
                }
            }
        }

        public IList<Connection> Connections
        {
            get { return connections; }
        }

        public int ChildCount
        {
            get { return Nodes.Count; }
        }

        public event NodeCollectionEventHandler ChildrenChanging;
        public event NodeCollectionEventHandler ChildrenChangeComplete;
        public event ConnectionCollectionEventHandler ConnectionsChanging;
        public event ConnectionCollectionEventHandler ConnectionsChangeComplete;

        public int AppendChild(INode child)
        {
            InsertChild(child, Nodes.Count);
            return Nodes.Count - 1;
        }

        public void InsertChild(INode child, int index)
        {
            var args = new NodeCollectionEventArgs(child, CollectionExChangeType.Inserted);
            ChildrenChanging?.Invoke(this, args);
            if (args.Cancel)
            {
                return;
            }

            child.Parent = this;
            Nodes.Insert(index, child);
            ChildrenChangeComplete?.Invoke(this, args);
        }

        public int GetChildIndex(INode child)
        {
            return Nodes.IndexOf(child);
        }

        public void RemoveChild(int index)
        {
            var child = Nodes[index];
            var args = new NodeCollectionEventArgs(child, CollectionExChangeType.Removed);
            ChildrenChanging?.Invoke(this, args);
            if (args.Cancel)
            {
                return;
            }

            Nodes.RemoveAt(index);
            child.Parent = null;
            ChildrenChangeComplete?.Invoke(this, args);
        }

        /// <summary>Connects one of this symbol's ports to a link's end; both ends keep the connection.</summary>
        public Connection Connect(Port port, LinkPort linkPort)
        {
            var connection = new Connection(linkPort, port);
            var root = Root;
            var args = new ConnectionCollectionEventArgs(connection, CollectionExChangeType.Inserted);
            root?.OnConnectionsChanging(args);
            if (args.Cancel)
            {
                return null;
            }

            connections.Add(connection);
            linkPort.Container?.connections.Add(connection);
            root?.OnConnectionsChangeComplete(args);
            return connection;
        }

        public void Disconnect(Port port, LinkPort linkPort)
        {
            foreach (var connection in connections.Where(c => c.SourcePort == linkPort && c.TargetPort == port).ToList())
            {
                var args = new ConnectionCollectionEventArgs(connection, CollectionExChangeType.Removed);
                Root?.OnConnectionsChanging(args);
                connections.Remove(connection);
                linkPort.Container?.connections.Remove(connection);
                Root?.OnConnectionsChangeComplete(args);
            }
        }

        public override void Draw(Graphics grfx)
        {
            if (!Visible)
            {
                return;
            }

            foreach (var node in Nodes.Where(n => !(n is Port)))
            {
                node.Draw(grfx);
            }
        }

        private Symbol Root
        {
            get
            {
                var node = (Symbol)this;
                while (node.Parent != null)
                {
                    node = node.Parent;
                }

                return node;
            }
        }

        private void OnConnectionsChanging(ConnectionCollectionEventArgs args)
        {
            ConnectionsChanging?.Invoke(this, args);
        }

        private void OnConnectionsChangeComplete(ConnectionCollectionEventArgs args)
        {
            ConnectionsChangeComplete?.Invoke(this, args);
        }
    }

    /// <summary>The points a link's line runs through.</summary>
    public interface IPoints
    {
        PointF[] GetPoints();
    }

    public class EndPointDecorator
    {
        public EndPointDecorator(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class EndPointDecoratorModel
    {
        public EndPointDecoratorModel(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public EndPointDecorator CreateInstance()
        {
            return new EndPointDecorator(Name);
        }
    }

    public class EndPoints
    {
        public EndPointDecorator FirstEndPointDecorator { get; set; }
        public EndPointDecorator LastEndPointDecorator { get; set; }
    }

    /// <summary>The decorators (arrow heads) links can end in, by name.</summary>
    public static class Global
    {
        public static IDictionary<string, EndPointDecoratorModel> EndPointDecoratorPalette { get; } = new DecoratorPalette();

        private sealed class DecoratorPalette : Dictionary<string, EndPointDecoratorModel>, IDictionary<string, EndPointDecoratorModel>
        {
            EndPointDecoratorModel IDictionary<string, EndPointDecoratorModel>.this[string key]
            {
                get
                {
                    if (key == null)
                    {
                        return null;
                    }

                    if (!TryGetValue(key, out var model))
                    {
                        model = new EndPointDecoratorModel(key);
                        this[key] = model;
                    }

                    return model;
                }
                set { this[key] = value; }
            }
        }
    }

    /// <summary>A connector between two symbols: a line from its tail port to its head port.</summary>
    public class Link : Symbol
    {
        public enum Shapes
        {
            Line,
            OrthogonalLine,
            Ortho = OrthogonalLine
        }

        public Link()
        {
            TailPort = new LinkPort(this);
            HeadPort = new LinkHeadPort(this);
            Nodes.Add(TailPort);
            Nodes.Add(HeadPort);
        }

        public LinkPort TailPort { get; }
        public LinkHeadPort HeadPort { get; }
        public EndPoints EndPoints { get; } = new EndPoints();

        protected virtual IPoints CreateLinkShape(Shapes shapeType, PointF[] pts)
        {
            return null;
        }
    }

    /// <summary>The diagram's document: the root symbol with a size.</summary>
    public class Model : Symbol
    {
        /// <summary>Removes every node.</summary>
        public void Clear()
        {
            while (ChildCount > 0)
            {
                RemoveChild(ChildCount - 1);
            }
        }
    }

    /// <summary>Arranges a model's nodes; raises LayoutUpdated when it has.</summary>
    public abstract class LayoutManager
    {
        protected LayoutManager(Model model)
        {
            Model = model;
        }

        public Model Model { get; }

        public event EventHandler LayoutUpdated;

        public abstract bool UpdateLayout(object contextInfo);

        protected virtual void OnLayoutUpdated(EventArgs e)
        {
            LayoutUpdated?.Invoke(this, e);
        }
    }
}
