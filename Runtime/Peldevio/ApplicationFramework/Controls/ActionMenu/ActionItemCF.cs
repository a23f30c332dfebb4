/*
 * Represents one action menu entry that holds a display name and a symbol name, and builds a
 * bitmap from that symbol only when the image is first read. The bitmap comes from the symbol
 * service and is scaled into the SymbolWidth by SymbolHeight box. It is cached in symbolBitmap
 * until the symbol name or either size changes. Changes to the name, sizes and transparency are
 * reported through a shared NotifyPropertyChangedHelperCF, and the menu reaches most members
 * through explicit IActionItem, ISymbolBase and ICloneable implementations.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Core.Api.Utilities;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common.Collections;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Interfaces;
using Nc = Peldevio.ApplicationFramework.Common;

namespace Peldevio.ApplicationFramework.Controls.ActionMenu
{
    public class ActionItemCF : IActionItem, INotifyPropertyChanged, ISymbolBase, ICloneable
    {
        /// <summary>
        /// Default for both symbol dimensions, set in the constructor, so a new item draws into a
        /// 32 by 32 box until the sizes are changed.
        /// </summary>
        public const int ImageSize = 32;

        #region Constructor
        /// <summary>
        /// Construct ActionItem since the public constructor do not have parameter.
        /// Instantiate lazy to retrieve the global service container.
        /// </summary>
        /// <param name="serviceLazy"></param>
        private ActionItemCF(ILazy<IDrawingServiceCF> serviceLazy)
        {
            // The drawing service is held lazily, and its Value is read only inside
            // CreateScaledImage, so it is not resolved until an image is actually built.
            Assert.IsNotNull(serviceLazy);
            propertyChangedHelper = new NotifyPropertyChangedHelperCF(this);
            symbolWidth = ImageSize;
            symbolHeight = ImageSize;
            drawingServiceLazy = serviceLazy;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ActionItemCF() : this(ServiceContainerCF.GetServiceLazy<IDrawingServiceCF>())
        {
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs when the displayname is changed.
        /// </summary>
        public event EventHandler DisplayNameChanged;

        /// <summary>
        /// Occurs when the item is selected.
        /// </summary>
        public event EventHandler Selected;

        #endregion

        #region Properties

        /// <summary>
        /// Get or set the text of the item.
        /// </summary>
        [PeldevioLocalizable(true)]
        public string DisplayName
        {
            get { return displayName; }
            set
            {
                // Returning early on an equal value means neither DisplayNameChanged nor
                // PropertyChanged fires for a no-op assignment.
                if (displayName == value)
                {
                    return;
                }
                displayName = value;
                //raise the displayname property changed event
                FireDisplayNameChanged();
            }
        }

        /// <summary>
        /// Get or set the symbol name of the image of the item.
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
                symbolName = value;
                // Dropping the cached bitmap makes the next Image read rebuild it from the new
                // symbol; this setter raises no PropertyChanged.
                symbolBitmap = null;
            }
        }

        /// <summary>
        /// Get or set whether the symbol is drawn transparent.
        /// </summary>
        public bool SymbolTransparent
        {
            get
            {
                // The stored flag is ORed with the transparency reported by the last loaded
                // symbol, but that second part counts only outside design mode. For example, with
                // symbolTransparent false and imageTransparent true this returns true at runtime
                // and false in the designer.
                return symbolTransparent || (!PeldevioDesignerProperties.IsInDesignMode && imageTransparent);
            }
            set
            {
                if (symbolTransparent == value)
                {
                    return;
                }

                symbolTransparent = value;
                propertyChangedHelper.FirePropertyChanged("SymbolTransparent");
            }
        }
        #endregion

        #region Internal Properties
        /// <summary>
        /// The owning group is assigned from inside the assembly; IActionItem exposes it read-only.
        /// </summary>
        internal virtual IActionGroup Group
        {
            get { return actionGroup; }
            set { actionGroup = value; }
        }

        #endregion

        #region Protected Properties
        /// <summary>
        /// Get the bitmap of the item. If it is not exists, create it.
        /// </summary>
        protected virtual Bitmap Image
        {
            get
            {
                // A null result is not cached as a value, so when there is no symbol or no service
                // every read calls CreateScaledImage again. SymbolTransparent is evaluated before
                // the symbol is loaded, so transparency learned from a symbol takes effect on a
                // later build.
                if (symbolBitmap == null)
                {
                    symbolBitmap = CreateScaledImage(SymbolName, SymbolTransparent);
                }
                return symbolBitmap;
            }
        }

        /// <summary>
        /// Get or set the symbol height of the image of the item. 
        /// </summary>
        protected virtual double SymbolHeight
        {
            get { return symbolHeight; }
            set
            {
                if (symbolHeight == value)
                {
                    return;
                }
                //non-positive values are invalid
                if (value <= 0)
                {
                    return;
                }
                // The cache is cleared so the next Image read rescales to the new size.
                symbolBitmap = null;
                symbolHeight = value;
                propertyChangedHelper.FirePropertyChanged("SymbolHeight");
            }
        }

        /// <summary>
        /// Get or set the symbol width of the image of the item. 
        /// </summary>
        protected virtual double SymbolWidth
        {
            get { return symbolWidth; }

            set
            {
                if (symbolWidth == value)
                {
                    return;
                }
                //non-positive values are invalid
                if (value <= 0)
                {
                    return;
                }
                symbolBitmap = null;
                symbolWidth = value;
                propertyChangedHelper.FirePropertyChanged("SymbolWidth");
            }
        }

        #endregion

        #region Protected Methods
        /// <summary>
        /// Fire the selected event.
        /// </summary>
        protected virtual void NotifySelected()
        {
            // This is the route IActionItem.NotifySelected takes. Subclasses can override it or
            // FireSelected separately.
            FireSelected();
        }

        /// <summary>
        /// Raise the selected event.
        /// </summary>
        protected virtual void FireSelected()
        {
            if (Selected != null)
            {
                Selected(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raise PropertyChanged event afterward
        /// </summary>
        protected virtual void FireDisplayNameChanged()
        {
            // DisplayNameChanged is raised first, followed by the PropertyChanged notification for
            // "DisplayName".
            if (DisplayNameChanged != null)
            {
                DisplayNameChanged(this, EventArgs.Empty);
            }

            propertyChangedHelper.FirePropertyChanged("DisplayName");
        }

        /// <summary>
        /// Create the bitmap of this item.
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="isTransparent"></param>
        /// <returns></returns>
        private Bitmap CreateScaledImage(string symbol, bool isTransparent)
        {
            // Returns null when the symbol name is empty, no symbol service is registered, the
            // symbol is not found, or the scaled size comes out empty.
            if (string.IsNullOrEmpty(symbol))
            {
                return null;
            }

            var symbolService = ServiceContainerCF.GetServiceSafe<ISymbolServiceCF>();
            if (symbolService == null)
            {
                return null;
            }

            INativeBitmap symbolBitmap = null;
            try
            {
                symbolBitmap = symbolService.GetSymbol(symbol);

                if (symbolBitmap == null)
                {
                    return null;
                }
                if (symbolBitmap.Information != null)
                {
                    // Stored so the SymbolTransparent getter can honour the symbol's own
                    // transparency at runtime.
                    imageTransparent = symbolBitmap.Information.Transparent;
                }
                // The source dimensions and the current SymbolWidth and SymbolHeight box are
                // passed in, and an empty size is treated as nothing to draw.
                var newSize = ImageSizeHelper.GetImageSizeKeepAspectRatio(symbolBitmap.Width, symbolBitmap.Height, SymbolWidth, SymbolHeight, true, true);
                if (newSize == Size.Empty)
                {
                    return null;
                }

                var newBitmap = new Bitmap(newSize.Width, newSize.Height);
                using (var newGraphic = Graphics.FromImage(newBitmap))
                {
                    // The whole bitmap is filled with Fuchsia before drawing, so any pixels the
                    // symbol does not cover keep that colour.
                    newGraphic.Clear(Color.Fuchsia);
                    symbolBitmap.DrawImage(isTransparent, newGraphic, new Rectangle(0, 0, newSize.Width, newSize.Height),
                        symbolService, drawingServiceLazy.Value);

                    return newBitmap;
                }
            }
            finally
            {
                // Runs on every exit, including the early null returns and exceptions, so
                // CloseSymbol can receive null when GetSymbol returned null or threw.
                symbolService.CloseSymbol(symbolBitmap);
            }
        }
        #endregion

        #region Private Vars
        private string displayName;
        private string symbolName;
        private Bitmap symbolBitmap;
        private readonly NotifyPropertyChangedHelperCF propertyChangedHelper;
        private bool imageTransparent;
        private bool symbolTransparent;
        private double symbolWidth;
        private double symbolHeight;
        private readonly ILazy<IDrawingServiceCF> drawingServiceLazy;
        private IActionGroup actionGroup;
        #endregion

        #region Private Clone
        /// <summary>
        /// The copy gets the display name, symbol name, transparency and Selected handlers. Sizes,
        /// group, cached bitmap, DisplayNameChanged and PropertyChanged subscribers are not copied,
        /// and the copy resolves its own lazy drawing service. Because the getter value is copied,
        /// an item that is transparent only through its symbol becomes explicitly transparent in
        /// the copy.
        /// </summary>
        protected virtual object Clone()
        {
            return new ActionItemCF()
            {
                DisplayName = DisplayName,
                SymbolName = SymbolName,
                SymbolTransparent = SymbolTransparent,
                Selected = Selected
            };
        }
        #endregion
        #region Origin Symbol Size
        /// <summary>
        /// Read-only views of the sizes, which ISymbolBase exposes without setters.
        /// </summary>
        protected double OriginSymbolHeight
        {
            get { return SymbolHeight; }
        }

        protected double OriginSymbolWidth
        {
            get { return SymbolWidth; }
        }
        #endregion

        #region ISymbolBase Members
        string ISymbolBase.SymbolName
        {
            get { return SymbolName; }
            set { SymbolName = value; }
        }


        double ISymbolBase.SymbolHeight
        {
            get { return OriginSymbolHeight; }
        }

        double ISymbolBase.SymbolWidth
        {
            get { return OriginSymbolWidth; }
        }

        ImageAlignment ISymbolBase.ImageAlignment
        {
            get { return ImageAlignment.Middle; }
            // Alignment always reads as Middle and assignments are discarded.
            set { /* Do Nothing */ }
        }

        bool ISymbolBase.SymbolTransparent
        {
            get { return SymbolTransparent; }
            set { SymbolTransparent = value; }
        }
        #endregion

        #region INotifyPropertyChanged Members
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            // Subscribers are stored on the helper, which invokes them whenever
            // FirePropertyChanged is called.
            add { propertyChangedHelper.PropertyChanged += value; }
            remove { propertyChangedHelper.PropertyChanged -= value; }
        }
        #endregion

        #region IActionItem Members
        Bitmap IActionItem.Image
        {
            // Reading the image through the interface triggers the lazy build and caching.
            get { return Image; }
        }

        IActionGroup IActionItem.Group
        {
            get { return Group; }
        }

        void IActionItem.NotifySelected()
        {
            NotifySelected();
        }

        bool IActionItem.SymbolTransparent
        {
            get { return SymbolTransparent; }
            set { SymbolTransparent = value; }
        }

        double IActionItem.SymbolHeight
        {
            get { return SymbolHeight; }
            set { SymbolHeight = value; }
        }

        double IActionItem.SymbolWidth
        {
            get { return SymbolWidth; }
            set { SymbolWidth = value; }
        }

        #endregion

        #region ICloneable Members

        object ICloneable.Clone()
        {
            // Forwards to the protected virtual Clone so subclasses can extend what gets copied.
            return Clone();
        }

        #endregion
    }
}
