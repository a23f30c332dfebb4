using System.Drawing;
using Syncfusion.Windows.Forms.Diagram;

namespace Peldevio.ApplicationFramework.Tools.NavigationManager
{

    public partial class LinkSymbol : Link, ILinkSymbol, ISymbol
    {
        private bool _isSelected;
        private readonly CompassHeading _sourceHeading;
        private readonly CompassHeading _targetHeading;

        public LinkSymbol(IScreenSymbol sourceSymbol, IScreenSymbol targetSymbol, CompassHeading sourceHeading, CompassHeading targetHeading)
        {
            _sourceHeading = sourceHeading;
            _targetHeading = targetHeading;
            Connect(sourceSymbol, targetSymbol);
        }

        protected virtual string Name
        {
            get => ToString();
            set => base.Name = value;
        }

        protected virtual bool Selected
        {
            get => _isSelected;
            set => _isSelected = value;
        }

        protected virtual bool Moveable
        {
            get => base.EditStyle.AllowMove;
            set => base.EditStyle.AllowMove = value;
        }

        protected virtual void Connect(IScreenSymbol sourceSymbol, IScreenSymbol targetSymbol)
        {
            sourceSymbol.Connect(base.TailPort);
            targetSymbol.Connect(base.HeadPort);
        }

        protected virtual void Disconnect()
        {
            SourceSymbol.Disconnect(base.TailPort);
            TargetSymbol.Disconnect(base.HeadPort);
        }

        protected override IPoints CreateLinkShape(Shapes shapeType, PointF[] pts)
        {
            return null;
        }

        /// <summary>
        /// A new link shape is always created when the link shape type changes.
        /// Since our requirements at this point simply require showing a static link instead of adjusting one's own shape
        /// at runtime, this response does not need to adjust but to redraw the whole link shape.
        /// </summary>
        protected virtual void ChangeLinkShape(Shapes shapeType)
        {
            //save source location and modify it to generate a valid path
            var sourceStartPos = SourceSymbol.Port.Location;
            var sourceFinalPos = TargetSymbol.Port.Location;


            // create the new shape
            Shape shape = null;
            PointF[] lineData;
            // The right-angled route needs both headings; if either is None, a straight line is
            // drawn even when Ortho is requested.
            if(shapeType == Shapes.Ortho && _sourceHeading != CompassHeading.None && _targetHeading != CompassHeading.None)
            {
                shape = new CustomOrthogonalLine(sourceStartPos, sourceFinalPos, _sourceHeading, _targetHeading) { AutomaticHeadings = false };
                // The path points are read before SetPoints so the new shape keeps its own
                // computed route.
                lineData = shape.GraphicsPath.PathPoints;
            }
            else
            {
                shape = new Line(sourceStartPos, sourceFinalPos);
                lineData = shape.GraphicsPath.PathPoints;
            }
            // Adjust the points of theShape while maintaining its default connections with the  ports
            if (shape != null)
                shape.SetPoints(lineData);

            // replace the shape
            // remove previous shape from the link
            var newChild = shape;
            if (newChild is INode)
            {
                var n = newChild as INode;
                if (n != null)
                {
                    // The index advances only past LinkPort nodes; removing a node shifts the next
                    // one into the same index, so all non-port children go and the ports stay
                    // connected.
                    for (var i = 0; i < Nodes.Count;)
                    {
                        if (Nodes[i] is LinkPort)
                            i++;
                        else
                            Nodes.RemoveAt(i);
                    }

                    // Inserting at index 0 places the new shape ahead of the kept ports.
                    InsertChild(n, 0);
                }
            }


            var endPointModel = Syncfusion.Windows.Forms.Diagram.Global.EndPointDecoratorPalette[avn.aabt(20930)];
            // The decorator is reassigned because the previous shape and its children have been
            // removed.
            if (endPointModel != null)
                EndPoints.LastEndPointDecorator = endPointModel.CreateInstance();

            // The nudge and restore must stay in this order; the one-unit move triggers the route
            // update and the restore leaves the symbol where it was.
            var tempSourceSymbolLoc = SourceSymbol.Location; //Store the original source symbol location
            // Move the source symbol once and back again so that the changed link route is picked up and drawn
            {
                SourceSymbol.Location = new PointF(SourceSymbol.Location.X + 1.0f, SourceSymbol.Location.Y);

                SourceSymbol.Location = tempSourceSymbolLoc;//restore original location
            }
        }

        public override string ToString()
        {
            // Name is derived from the two endpoint names, so the Name setter does not change what
            // the getter returns.
            return string.Format(avn.aabt(20797), SourceSymbol.Name, TargetSymbol.Name);
        }

        #region ISymbol Members

        string ISymbol.Name
        {
            get { return Name; }
            set { Name = value; }
        }

        bool ISymbol.Selected
        {
            get { return Selected; }
            set { Selected = value; }
        }

        bool ISymbol.Moveable
        {
            get { return Moveable; }
            set { Moveable = value; }
        }

        bool ISymbol.Visible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }

        #endregion

        #region ILinkSymbol Members

        IScreenSymbol ILinkSymbol.SourceSymbol => SourceSymbol;

        IScreenSymbol ILinkSymbol.TargetSymbol => TargetSymbol;

        void ILinkSymbol.Connect(IScreenSymbol sourceSymbol, IScreenSymbol targetSymbol)
        {
            Connect(sourceSymbol, targetSymbol);
        }

        void ILinkSymbol.Disconnect()
        {
            Disconnect();
        }

        void ILinkSymbol.ChangeLinkShape(Shapes shapeType)
        {
            ChangeLinkShape(shapeType);
        }
        #endregion
    }
}
