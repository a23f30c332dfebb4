using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Diagram;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.NavigationManager
{
    /// <summary>
    /// A specific kind of symbol with functionality for drawing, link management and moving.
    /// </summary>
    public partial class ScreenSymbol : Syncfusion.Windows.Forms.Diagram.Symbol, IScreenSymbol
    {
        #region Constants

        /// <summary>
        /// Height in pixels reserved below the thumbnail for the screen name; the box and shadow
        /// are this much taller than the image.
        /// </summary>
        private const int TEXT_HEIGHT = 20;
        #endregion

        #region Private variables

        /// <summary>
        /// The shadow for the shape
        /// </summary>
        private readonly Syncfusion.Windows.Forms.Diagram.Rectangle m_shadowShape;

        /// <summary>
        /// The rectangle box with the text showed in the shape
        /// </summary>
        private readonly Syncfusion.Windows.Forms.Diagram.Rectangle m_boxShape;

        /// <summary>
        /// The rectangle box with the image showed in the shape
        /// </summary>
        private readonly Syncfusion.Windows.Forms.Diagram.Rectangle m_imageShape;

        /// <summary>
        /// The text node showed in the shape
        /// </summary>
        private readonly Syncfusion.Windows.Forms.Diagram.TextNode m_textNode;

        /// <summary>
        /// The flag used for selection
        /// </summary>
        private bool m_selected;

        /// <summary>
        /// The reference of the screen
        /// </summary>
        private readonly IDesignerProjectItem m_designerProjectItem;

        /// <summary>
        /// The z-order of the shape
        /// </summary>
        private int m_depth;

        /// <summary>
        /// Set while the image is being updated, so that bound changes do not invalidate it.
        /// </summary>
        private bool m_updatingImage;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the ScreenSymbol class with the specified shape, location, size and name.
        /// </summary>
        /// <param name="x">The initial horizontal location of the symbol.</param>
        /// <param name="y">The initial vertical location of the symbol.</param>
        /// <param name="width">The initial width of the symbol.</param>
        /// <param name="height">The initial height of the symbol.</param>
        /// <param name="name">The name of the symbol.</param>
        /// <param name="designerProjectItem">The reference of the screen</param>
        public ScreenSymbol(int x, int y, int width, int height, string name,
            IDesignerProjectItem designerProjectItem)
            : this(x, y, width, height, name)
        {
            m_designerProjectItem = designerProjectItem;
            // Starts with no image so that the first Draw builds a thumbnail from the screen.
            InvalidateImage();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the outline Port
        /// </summary>
        protected virtual Port Port
        {
            get
            {
                return CenterPort;
            }
        }

        /// <summary>
        /// Connects to a LinkPort and returns a Connection.
        /// </summary>
        /// <param name="linkPort">The link port</param>
        /// <returns>The Connection for the screen.</returns>
        protected virtual Syncfusion.Windows.Forms.Diagram.Connection Connect(Syncfusion.Windows.Forms.Diagram.LinkPort linkPort)
        {
            return Connect(Port, linkPort);
        }

        /// <summary>
        /// Disconnects the link line from a LinkPort.
        /// </summary>
        /// <param name="linkPort">The link port.</param>
        protected virtual void Disconnect(Syncfusion.Windows.Forms.Diagram.LinkPort linkPort)
        {
            Disconnect(Port, linkPort);
        }

        /// <summary>
        /// Gets/sets the name of the screen
        /// </summary>
        protected virtual string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        /// <summary>
        /// Gets/sets the selection
        /// </summary>
        protected virtual bool Selected
        {
            get { return m_selected; }
            set
            {
                // Only a real change toggles the shadow, so setting the same value twice does
                // nothing.
                if (value != m_selected)
                {
                    m_selected = value;

                    if (m_selected)
                    {
                        m_shadowShape.Visible = true;
                    }
                    else
                    {
                        m_shadowShape.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets the ability to move the shape
        /// </summary>
        protected virtual bool Moveable
        {
            get { return EditStyle.AllowMove; }
            set { EditStyle.AllowMove = value; }
        }

        /// <summary>
        /// Gets or sets the image displayed by the screen
        /// </summary>
        protected virtual Image Image
        {
            get
            {
                return m_imageShape.FillStyle.Texture;
            }
            set
            {
                // Resizing the shapes below raises bound changes; this flag stops OnBoundsChanged
                // from clearing the image that is being set.
                m_updatingImage = true;

                // A null image keeps the current sizes, so clearing the image never shrinks the
                // symbol.
                if (value != null)
                {
                    m_imageShape.Width = value.Width;
                    m_shadowShape.Width = value.Width;
                    m_boxShape.Width = value.Width;
                    m_textNode.Width = value.Width;

                    m_imageShape.Height = value.Height;
                    // Example: a 160 by 120 thumbnail gives a 160 by 140 box and shadow, leaving
                    // 20 pixels for the name.
                    m_shadowShape.Height = value.Height + TEXT_HEIGHT;
                    m_boxShape.Height = value.Height + TEXT_HEIGHT;
                }

                m_imageShape.FillStyle.Texture = value;
                // The flag is cleared without try/finally, so an exception from the setters above
                // leaves it set and later bound changes would no longer drop the image.
                m_updatingImage = false;
            }
        }

        /// <summary>
        /// Draws the ScreenSymbol.
        /// </summary>
        /// <param name="grfx">The Graphics to draw with.</param>
        public override void Draw(Graphics grfx)
        {
            // Thumbnails are built lazily on the first draw after an invalidation, not when the
            // bounds change.
            if (Image == null && m_designerProjectItem != null)
            {
                // The thumbnail is requested at the symbol size minus the text strip, so setting
                // it keeps the overall height the same.
                Image = m_designerProjectItem.CreateThumbnail((int)Width, ((int)Height - TEXT_HEIGHT));
            }
            
            base.Draw(grfx);
        }

        /// <summary>
        /// Gets/sets the location of the screen
        /// </summary>
        protected virtual PointF Location
        {
            get { return base.Location; }
            set
            {
                // Setting X and Y separately can raise two bound changes, each clearing the image.
                X = value.X;
                Y = value.Y;
            }
        }

        /// <summary>
        /// Notifies the Symbol that its properties are about to change.
        /// </summary>
        /// <param name="evtArgs">The event arguments.</param>
        protected override void OnPropertyChanging(PropertyEventArgs evtArgs)
        {
            base.OnPropertyChanging(evtArgs);
        }

        /// <summary>
        /// Notifies the Symbol that its bounds have changed.
        /// </summary>
        /// <param name="evtArgs">The event arguments.</param>
        protected override void OnBoundsChanged(BoundsEventArgs evtArgs)
        {
            // Any move or resize outside an image update drops the thumbnail so it is rebuilt at
            // the new size on the next draw.
            if (!m_updatingImage)
            {
                InvalidateImage();
            }

            base.OnBoundsChanged(evtArgs);
        }

        /// <summary>
        /// Invalidates the image
        /// </summary>
        protected virtual void InvalidateImage()
        {
            Image = null;
        }
        #endregion

        #region Private methods

        #region IDiagramControlSymbol Members

        /// <summary>
        /// Gets the links to this screen
        /// </summary>
        protected virtual ILinkSymbol[] Links
        {
            get
            {
                List<ILinkSymbol> links = new List<ILinkSymbol>();
                foreach (Connection connection in Connections)
                {
                    // A connection counts once: the source side is checked first and the target
                    // only when the source is not a link.
                    var portContainer = connection.SourcePort.Container as ILinkSymbol;
                    if (portContainer != null)
                    {
                        links.Add(portContainer);
                    }
                    else
                    {
                        portContainer = connection.TargetPort.Container as ILinkSymbol;

                        if (portContainer != null)
                        {
                            links.Add(portContainer);
                        }
                    }
                }

                return links.ToArray();
            }
        }

        /// <summary>
        /// Gets/sets the depth. Used to store z-order information, and not meant to be used directly.
        /// </summary>
        internal virtual int Depth
        {
            get
            {
                // Zero means not yet computed, so a depth set to 0 is recomputed on the next read.
                if (m_depth == 0)
                {
                    // Marks the node as in progress; a parent cycle that reaches this node reads
                    // -1 and is skipped instead of recursing forever.
                    m_depth = -1;

                    ICollection<ScreenSymbol> parents = Parents;
                    if (parents.Count == 0)
                    {
                        // A screen with no parents is a root and gets depth 1.
                        m_depth = 1;
                    }
                    else
                    {
                        int minDepth = int.MaxValue;

                        foreach (ScreenSymbol cur in parents)
                        {
                            int depth = cur.Depth;

                            // Parents still in progress (-1) or unresolved (0) are ignored when
                            // finding the shallowest parent.
                            if (depth < minDepth && depth > 0)
                            {
                                minDepth = depth;
                            }
                        }

                        if (minDepth < int.MaxValue)
                        {
                            // Example: parents at depths 2 and 3 give depth 3, one below the
                            // shallowest parent.
                            m_depth = minDepth + 1;
                        }
                        else
                        {
                            // When every parent is unresolved the depth stays 0, so it is tried
                            // again on the next read.
                            m_depth = 0;
                        }
                    }
                }

                return m_depth;
            }
            set { m_depth = value; }
        }

        #endregion

        #endregion

        /// <summary>
        /// Returns the name of the screen
        /// </summary>
        /// <returns>The name of the screen</returns>
        public override string ToString()
        {
            return Name;
        }

        #region IScreenSymbol Members

        /// <summary>
        /// Gets the name of the screen
        /// </summary>
        string ISymbol.Name
        {
            get { return Name; }
            set { Name = value; }
        }

        /// <summary>
        /// Gets or sets whether the screen is selected
        /// </summary>
        bool ISymbol.Selected
        {
            get { return Selected; }
            set { Selected = value; }
        }

        /// <summary>
        /// Gets or sets whether the screen can be moved
        /// </summary>
        bool ISymbol.Moveable
        {
            get { return Moveable; }
            set { Moveable = value; }
        }

        /// <summary>
        /// Gets or sets whether the screen is visible in the diagram
        /// </summary>
        bool ISymbol.Visible
        {
            get
            {
                return Visible;
            }
            set
            {
                Visible = value;
            }
        }

        Syncfusion.Windows.Forms.Diagram.Port IScreenSymbol.Port
        {
            get { return Port; }
        }

        Image IScreenSymbol.Image
        {
            get
            {
                return Image;
            }
            set
            {
                Image = value;
            }
        }

        /// <summary>
        /// Gets the screens to this screen
        /// </summary>
        ILinkSymbol[] IScreenSymbol.Links
        {
            get { return Links; }
        }

        void IScreenSymbol.InvalidateImage()
        {
            InvalidateImage();
        }

        Syncfusion.Windows.Forms.Diagram.Connection IScreenSymbol.Connect(Syncfusion.Windows.Forms.Diagram.LinkPort a)
        {
            return Connect(a);
        }

        void IScreenSymbol.Disconnect(Syncfusion.Windows.Forms.Diagram.LinkPort a)
        {
            Disconnect(a);
        }

        /// <summary>
        /// Gets or sets the depth
        /// </summary>
        int IScreenSymbol.Depth
        {
            get { return Depth; }
            set { Depth = value; }
        }

        /// <summary>
        /// Gets or sets the location of the screen
        /// </summary>
        PointF IScreenSymbol.Location
        {
            get
            {
                return Location;
            }
            set
            {
                Location = value;
            }
        }

        /// <summary>
        /// Gets the width of the screen
        /// </summary>
        float IScreenSymbol.Width
        {
            get { return Width; }
        }

        /// <summary>
        /// Gets the height of the screen
        /// </summary>
        float IScreenSymbol.Height
        {
            get { return Height; }
        }
        #endregion
    }
}
