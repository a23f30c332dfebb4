/*
 * ActionGroupCF holds a display name, a list of action items and a symbol reference, and renders
 * that symbol into a bitmap on demand. When an item is added to the list, the ListChanged handler
 * sets that item's Group back to this group. The Image getter builds the bitmap lazily through
 * CreateImage, which fetches the symbol from the symbol service, sizes it against SymbolWidth and
 * SymbolHeight, and draws it. Changing SymbolName, SymbolHeight or SymbolWidth clears the cached
 * bitmap, so the next read rebuilds it. The IActionGroup and ISymbolBase members forward to these
 * properties, but the ISymbolBase sizes report the loaded symbol's own size.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using Peldevio.ApplicationFramework.Interfaces;
using Core.Utilities.Assertion;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Designer;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Controls.ActionMenu
{
    public class ActionGroupCF : IActionGroup, ISymbolBase, ICloneable
    {
        private string name;
        private readonly ActionItemListCF items;
        private string symbolName;
        /// <summary>
        /// Cached rendered symbol. Null means it has not been built yet or was cleared, and the
        /// next Image read rebuilds it.
        /// </summary>
        private Bitmap bitmap = null;
        private bool isSymbolTransparent;
        /// <summary>
        /// Updated from the symbol's information each time CreateImage loads a symbol. The
        /// SymbolTransparent getter uses it only outside design mode.
        /// </summary>
        private bool DesignTransparent;
        /// <summary>
        /// Target box for the rendered image. Height and width start at 32 from DefaultImageBounds,
        /// and their setters accept only positive values.
        /// </summary>
        private double symbolHeight;
        private double symbolWidth;

        /// <summary>
        /// The default size of the image
        /// </summary>
        public static readonly Rectangle DefaultImageBounds = new Rectangle(0, 0, 32, 32);

        private readonly ILazy<IDrawingServiceCF> lazyDrawingService;
        /// <summary>
        /// Pixel size of the last loaded symbol, recorded by CalculateSize. It stays Empty until a
        /// symbol has loaded.
        /// </summary>
        private Size originSymbolSize = Size.Empty;

        /// <summary>
        /// Default construct to create an empty action group
        /// </summary>
        public ActionGroupCF() : this(ServiceContainerCF.GetServiceLazy<IDrawingServiceCF>()) 
        {
        }
                
        /// <summary>
        /// Creates an empty action group
        /// </summary>
        private ActionGroupCF(ILazy<IDrawingServiceCF> drawingService)
        {
            // The drawing service is resolved only when CreateImage draws, so only the lazy
            // wrapper must exist at construction.
            Assert.IsNotNull(drawingService, "(3252,24381)-(3252,24454)");

            items = new ActionItemListCF();
            // With this handler attached, every item later added to Items gets its Group set to
            // this group, including items added by Clone.
            items.ListChanged += new ListChangedEventHandler(this.OnListChanged);
            symbolHeight = DefaultImageBounds.Height;
            symbolWidth = DefaultImageBounds.Width;
            lazyDrawingService = drawingService;
        }

        #region Properties

        /// <summary>
        /// Occurs when [display name changed].
        /// </summary>
        public event EventHandler DisplayNameChanged;

        /// <summary>
        /// Gets or sets the Name of the action group.
        /// </summary>
        [PeldevioLocalizable(true)]
        public string DisplayName
        {
            get
            {
                return this.name;
            }
            set
            {
                // Equal values return early, so DisplayNameChanged fires only on an actual change.
                if (this.name == value)
                {
                    return;
                }
                this.name = value;
                this.FireDisplayNameChanged();
            }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        public ActionItemListCF Items
        {
            get { return items; }
        }

        /// <summary>
        /// Gets or sets the name of the symbol as it is stored in the symbol service
        /// </summary>
        public string SymbolName
        {
            get { return symbolName; }
            set
            {
                if (symbolName == value)
                {
                    return;
                }
                // The setter does not reset DesignTransparent, which keeps the last loaded
                // symbol's flag until the next render.
                bitmap = null;
                symbolName = value;
            }
        }

        public bool SymbolTransparent
        {
            get
            {
                // For example, with the explicit flag false and DesignTransparent true, this
                // returns true at runtime and false in design mode. Setting false cannot override
                // the symbol's flag at runtime. The setter also does not clear the cached bitmap,
                // so an existing image keeps the transparency it was drawn with.
                return isSymbolTransparent || (DesignTransparent && !PeldevioDesignerProperties.IsInDesignMode);
            }
            set
            {
                isSymbolTransparent = value;
            }
        }

        /// <summary>
        /// The image that will be displayed, if there is one loaded via the Symbol
        /// </summary>
        protected virtual Bitmap Image
        {
            get
            {
                // When CreateImage returns null (no name, no service, or the symbol is not found),
                // bitmap stays null and each later read tries again.
                if (bitmap == null)
                {
                    // The transparency argument is evaluated before CreateImage records the
                    // symbol's own flag in DesignTransparent, so it reflects the flag from any
                    // earlier load.
                    bitmap = CreateImage(SymbolName, SymbolTransparent);
                }
                return bitmap;
            }
        }

        protected virtual void FireDisplayNameChanged()
        {
            if (this.DisplayNameChanged != null)
            {
                this.DisplayNameChanged(this, EventArgs.Empty);
            }
        }

        protected virtual double SymbolHeight
        {
            get { return symbolHeight; }
            set
            {
                if (symbolHeight == value)
                {
                    return;
                }
                // Zero or negative sizes are ignored without notice, keeping both the previous
                // value and the cached bitmap.
                if (value <= 0)
                {
                    return;
                }
                bitmap = null;
                symbolHeight = value;
            }
        }

        protected virtual double SymbolWidth
        {
            get { return symbolWidth; }
            set
            {
                if (symbolWidth == value)
                {
                    return;
                }
                if (value <= 0)
                {
                    return;
                }
                bitmap = null;                
                symbolWidth = value;
            }
        }

        #endregion	

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            // Only additions are handled, so removing an item leaves its Group unchanged.
            if (e.ListChangedType != ListChangedType.ItemAdded)
            {
                return;
            }
            // Items that are not ActionItemCF stay in the list but get no back-reference.
            ActionItemCF actionItem = Items[e.NewIndex] as ActionItemCF;
            if (actionItem != null)
            {
                actionItem.Group = this;
            }
        }         

        /// <summary>
        /// Create an image of a given symbolName
        /// </summary>
        private Bitmap CreateImage(string symbolName, bool symbolTransparent)
        {
            if (string.IsNullOrEmpty(symbolName))
            {
                return null;
            }

            ISymbolServiceCF symbolService = ServiceContainerCF.GetServiceSafe<ISymbolServiceCF>();
            if (symbolService == null)
            {
                return null;
            }

            INativeBitmap symbol = null;

            Bitmap bmp = null;
            try
            {
                // Assigning symbol inside the try lets the finally block close it on every exit,
                // including the early returns. CloseSymbol receives null when GetSymbol returned
                // null or threw.
                symbol = (symbolService.GetSymbol(symbolName));
                if (symbol == null)
                {
                    return null;
                }
                if (symbol.Information != null) 
                {
                    DesignTransparent = symbol.Information.Transparent;
                }

                // An Empty size from the sizing helper means no bitmap is created at all.
                Size originSize = CalculateSize(symbol);
                if (originSize == Size.Empty)
                {
                    return null;
                }
                bmp = new Bitmap(originSize.Width, originSize.Height);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    // The bitmap is filled with Fuchsia before drawing, so any area the symbol
                    // does not paint keeps that color.
                    g.Clear(Color.Fuchsia);
                    // The drawing service's lazy Value is first resolved here, at the first actual
                    // draw.
                    symbol.DrawImage(symbolTransparent, g, new Rectangle(0, 0, originSize.Width, originSize.Height), symbolService, this.lazyDrawingService.Value);
                }
            }
            finally
            {
                symbolService.CloseSymbol(symbol);
            }
            return bmp;
        }

        private Size CalculateSize(INativeBitmap bitmap)
        {
            // Recording the size here is a side effect that OriginSymbolHeight and
            // OriginSymbolWidth depend on.
            originSymbolSize = new Size(bitmap.Width, bitmap.Height);

            return ImageSizeHelper.GetImageSizeKeepAspectRatio(originSymbolSize, SymbolWidth, SymbolHeight);
        }

        protected virtual object Clone()
        {
            // The clone receives the combined SymbolTransparent result as its explicit flag, so it
            // stays transparent even in design mode if the original was transparent through
            // DesignTransparent. Symbol sizes are not copied, so the clone uses the 32x32
            // defaults. DisplayName fires its event only on the new instance, which has no
            // subscribers yet.
            ActionGroupCF ret = new ActionGroupCF
                                    {
                                        SymbolTransparent = this.SymbolTransparent,
                                        SymbolName = this.SymbolName,
                                        DisplayName = this.DisplayName,
                                    };
            // Each item must implement ICloneable and must clone into an IActionItem, or the casts
            // throw. Adding through Items runs OnListChanged, which points each copy's Group at
            // the clone.
            foreach (ICloneable item in Items)
            {
                ret.Items.Add((IActionItem)item.Clone());
            }
            return ret;
        }
        
        /// <summary>
        /// Gets the origin symbol height.
        /// </summary>
        /// <value>The origin symbol height.</value>
        protected double OriginSymbolHeight
        {
            get
            { 
                // Before any symbol has loaded, this falls back to the requested box size.
                if (originSymbolSize != Size.Empty)
                {
                    return originSymbolSize.Height;
                }

                return SymbolHeight;
            }
        }

        /// <summary>
        /// Gets the origin symbol width.
        /// </summary>
        /// <value>The origin symbol width.</value>
        protected double OriginSymbolWidth
        {
            get
            {
                if (originSymbolSize != Size.Empty)
                {
                    return originSymbolSize.Width;
                }

                return SymbolWidth;
            }
        }

        #region IActionGroup Members

        /// <summary>
        /// This returns the same list instance that the public Items property exposes.
        /// </summary>
        BindingList<IActionItem> IActionGroup.Items
        {
            get { return this.Items; }
        }

        Bitmap IActionGroup.Image
        {
            get { return Image; }
        }

        bool IActionGroup.SymbolTransparent
        {
            get { return SymbolTransparent; }
            set { SymbolTransparent = value; }
        }

        double IActionGroup.SymbolHeight
        {
            get { return SymbolHeight; }
            set { SymbolHeight = value; }
        }

        double IActionGroup.SymbolWidth
        {
            get { return SymbolWidth; }
            set { SymbolWidth = value; }
        }

        #endregion
        #region ISymbolBase Members

        string ISymbolBase.SymbolName
        {
            get
            {
                return SymbolName;
            }
            set
            {
                SymbolName = value;
            }
        }

        /// <summary>
        /// These report the symbol's own pixel size rather than the requested box.
        /// </summary>
        double ISymbolBase.SymbolHeight
        {
            get { return OriginSymbolHeight; }
        }

        double ISymbolBase.SymbolWidth
        {
            get { return OriginSymbolWidth; }
        }

        /// <summary>
        /// The alignment is fixed at BottomCenter, and the setter discards any value.
        /// </summary>
        ImageAlignment ISymbolBase.ImageAlignment
        {
            get
            {
                return ImageAlignment.BottomCenter;
            }
            set
            {
                
            }
        }

        bool ISymbolBase.SymbolTransparent
        {
            get
            {
                return SymbolTransparent;
            }
            set
            {
                SymbolTransparent = value;
            }
        }

        /// <summary>
        /// The explicit interface method forwards to the protected virtual Clone, so a derived
        /// class's override is what callers reach.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion
    }
}
