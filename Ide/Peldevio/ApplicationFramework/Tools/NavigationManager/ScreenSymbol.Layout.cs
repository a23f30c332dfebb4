using System.Collections.Generic;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Tools.NavigationManager
{
    public partial class ScreenSymbol
    {
        /// <summary>
        /// Width of a screen's thumbnail; the tree layout spaces the symbols by it.
        /// </summary>
        public const int ShapeWidth = 100;

        /// <summary>
        /// Height of a screen's thumbnail; the tree layout spaces the rows by it.
        /// </summary>
        public const int ShapeHeight = 75;

        /// <summary>
        /// Width of a new screen symbol: the thumbnail.
        /// </summary>
        public const int ScreenSymbolWidth = ShapeWidth;

        /// <summary>
        /// Height of a new screen symbol: the thumbnail and the name below it.
        /// </summary>
        public const int ScreenSymbolHeight = ShapeHeight + TEXT_HEIGHT;

        /// <summary>
        /// Builds the symbol's shapes: the selection shadow (hidden until selected), the box, the
        /// thumbnail and the name below it.
        /// </summary>
        public ScreenSymbol(int x, int y, int width, int height, string name)
        {
            m_shadowShape = new Syncfusion.Windows.Forms.Diagram.Rectangle(x + 3, y + 3, width, height) { Visible = false };
            m_shadowShape.FillStyle.Color = Color.DimGray;
            m_boxShape = new Syncfusion.Windows.Forms.Diagram.Rectangle(x, y, width, height);
            m_imageShape = new Syncfusion.Windows.Forms.Diagram.Rectangle(x, y, width, height - TEXT_HEIGHT);
            m_textNode = new Syncfusion.Windows.Forms.Diagram.TextNode(name, new RectangleF(x, y + height - TEXT_HEIGHT, width, TEXT_HEIGHT));

            AppendChild(m_shadowShape);
            AppendChild(m_boxShape);
            AppendChild(m_imageShape);
            AppendChild(m_textNode);

            Name = name;
            Bounds = new RectangleF(x, y, width, height);
        }

        /// <summary>
        /// The screens that link to this one.
        /// </summary>
        internal ICollection<ScreenSymbol> Parents
        {
            get
            {
                var parents = new List<ScreenSymbol>();
                foreach (ILinkSymbol link in Links)
                {
                    if (link.TargetSymbol == this && link.SourceSymbol is ScreenSymbol parent && !parents.Contains(parent))
                    {
                        parents.Add(parent);
                    }
                }
                return parents;
            }
        }

        /// <summary>
        /// The screens this one links to.
        /// </summary>
        internal ICollection<ScreenSymbol> Children
        {
            get
            {
                var children = new List<ScreenSymbol>();
                foreach (ILinkSymbol link in Links)
                {
                    if (link.SourceSymbol == this && link.TargetSymbol is ScreenSymbol child && !children.Contains(child))
                    {
                        children.Add(child);
                    }
                }
                return children;
            }
        }
    }
}
