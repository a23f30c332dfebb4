/*
 * Holds a named group of action menu items as a WPF dependency object: the display name is a
 * dependency property, and the symbol bitmap is loaded lazily from the symbol service. Items added
 * to the group's list are linked back to the group. Setting the symbol name or size clears the
 * cached bitmap, so the next Image read reloads and rescales it. Explicit interface members expose
 * the same state to callers that only know IActionGroup, ISymbolBase or the other interfaces.
 * Cloning builds a new group and clones each item into it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Controls.ActionMenu
{
    [MappedCFType(typeof(ActionGroupCF))]
    public class ActionGroup : DependencyObject, ISubItems, ISubItemsBase, IParentContainer, IDisplayName, IActionGroup, ISymbolBase, ICloneable
    {
        /// <summary>
        /// Coercion replaces a null or whitespace value with a localized default name, and each
        /// effective change raises DisplayNameChanged through the changed callback.
        /// </summary>
        public static readonly DependencyProperty DisplayNameProperty =
            DependencyProperty.Register(nameof(DisplayName), typeof(string), typeof(ActionGroup), 
                new UIPropertyMetadata(string.Empty, DisplayNamePropertyChangedCallback, 
                    CoerceDisplayName));
        
        public event EventHandler DisplayNameChanged;

        /// <summary>
        /// Created once and only exposed through the getter, so the ListChanged handler attached in
        /// the constructor stays on the same list for the group's lifetime.
        /// </summary>
        private readonly ActionItemListCF mItems = new ActionItemListCF();

        #region Symbolbase Member

        private string mSymbolName;
        private double dOriginalSymbolWidth;
        private double dOriginalSymbolHeight;
        private Bitmap mImage;
        private readonly bool mSymbolTransparent = false;
        private bool mSymbolTransparentSpecified = false;

        #endregion

        public ActionGroup()
        {
            // Only additions are handled: each added ActionItem gets this group as its Group,
            // while removals, resets and items of other types are left as they are. Items that
            // Clone adds to a new group pass through this same handler.
            Items.ListChanged += (obj, e) =>
            {
                if (e.ListChangedType != ListChangedType.ItemAdded)
                    return;

                var item = Items[e.NewIndex] as ActionItem;
                if (item != null)
                    item.Group = this;
            };

            // The default symbol box is 32 by 32 pixels, and LoadImage shrinks larger symbols to
            // fit it.
            dOriginalSymbolWidth = 32;
            dOriginalSymbolHeight = 32;
        }

        [Localizable(true)]
        public string DisplayName
        {
            get { return (string)GetValue(DisplayNameProperty); }
            set { SetValue(DisplayNameProperty, value); }
        }

        [Localizable(true)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        // ReSharper disable once ConvertToAutoPropertyWithPrivateSetter
        public ActionItemListCF Items 
        {
            get{
                return mItems;
            }
        }

        public string SymbolName
        {
            get { return mSymbolName; }

            set
            {
                // Assigning the same name keeps the cached bitmap; a new name drops it so Image
                // reloads on its next read.
                if (mSymbolName == value)
                    return;
                
                mImage = null;
                mSymbolName = value;
            }
        }

        public bool SymbolTransparent
        {
            get
            {
                // Returns true once true has been assigned; otherwise returns mSymbolTransparent,
                // which is false, at run time, and true in design mode.
                return mSymbolTransparentSpecified ? true : PeldevioDesignerProperties.IsInDesignMode == false ? mSymbolTransparent : true;
            }
            set
            {
                // Only the flag is stored; the cached bitmap is kept.
                mSymbolTransparentSpecified = value;
            }
        }

        // ReSharper disable once ConvertToAutoPropertyWhenPossible
        internal virtual ActionMenuHost Parent { get; set; }

        protected virtual void FireDisplayNameChanged()
        {
            // Raised with empty arguments, and only when at least one handler is attached.
            if (DisplayNameChanged != null)
                DisplayNameChanged(this, System.EventArgs.Empty);
        }

        protected virtual double SymbolHeight
        {
            get
            {
                return dOriginalSymbolHeight;
            }

            set
            {
                if (dOriginalSymbolHeight == value)
                    return;

                // Equal and non-positive values are ignored, which keeps the height a divisor in
                // LoadImage away from zero; a new positive height drops the cached bitmap.
                if (value <= 0)
                    return;

                mImage = null;
                dOriginalSymbolHeight = value;
            }
        }

        protected virtual double SymbolWidth
        {
            get
            {
                return dOriginalSymbolWidth;
            }

            set
            {
                if (dOriginalSymbolWidth == value)
                    return;

                // Same rule as SymbolHeight: equal or non-positive widths are ignored, and a new
                // positive width drops the cached bitmap.
                if (value <= 0)
                    return;

                mImage = null;
                dOriginalSymbolWidth = value; 
            }
        }

        protected virtual Bitmap Image
        {
            get
            {
                // A null result leaves the cache empty, so the next read calls LoadImage again.
                if (mImage == null)
                    mImage = LoadImage(SymbolName, SymbolTransparent);

                return mImage;
            }
        }

        private static void DisplayNamePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ActionGroup)d).FireDisplayNameChanged();
        }

        private static object CoerceDisplayName(DependencyObject s, object value)
        {
            if (value == null || string.IsNullOrWhiteSpace((string)value))
                return Texts.ActionMenuGroupDisplayName;

            return value;
        }

        #region LoadImage

        /// <summary>
        /// Returns null when the symbol service is absent, the name is null or empty, or the
        /// service has no bitmap for the name. Otherwise it converts the symbol to a System.Drawing
        /// bitmap, scaling it down only when it exceeds the symbol box.
        /// </summary>
        private Bitmap LoadImage(string symbolName, bool transparent)
        {
            // ReSharper disable once UseObjectOrCollectionInitializer
            var symbolService = ServiceContainerCF.GetServiceSafe<ISymbolService>();
            if (symbolService == null)
                return null;

            if (string.IsNullOrEmpty(symbolName))
                return null;

            // Load symbol
            var bitmapSource = symbolService.GetSymbolFx(symbolName, true);

            if (bitmapSource == null)
                return null;

            var bitmapProcessor = new BitmapHelper();
            if (bitmapSource.PixelWidth > SymbolWidth || bitmapSource.PixelHeight > SymbolHeight)
            {
                // Keeps the aspect ratio: the side that limits the fit is set to the box, and the
                // other follows the ratio. For a 64x32 symbol in a 32x32 box, ratio 2 is not below
                // 1, so width is 32, height is 16 and both scale factors are 0.5. A 20x40 symbol
                // gives height 32, width 16 and factors of 0.8.
                var ratio = (double)bitmapSource.PixelWidth / (double)bitmapSource.PixelHeight;
                var symbolRatio = SymbolWidth / SymbolHeight;

                double width = 0;
                double height = 0;

                if (symbolRatio > ratio)
                {
                    height = SymbolHeight;
                    width = SymbolHeight * ratio;
                }
                else
                {
                    width = SymbolWidth;
                    height = SymbolWidth / ratio;
                }

                var widthRatio = width / bitmapSource.PixelWidth;
                var heightRatio = height / bitmapSource.PixelHeight;

                var transformedBitmap =
                    new TransformedBitmap(bitmapSource, new ScaleTransform(widthRatio, heightRatio));

                return bitmapProcessor.ConvertBitmapSourceToBitmap(transformedBitmap);
            }
            else
            {
                // Symbols that already fit are converted at their own size and are never enlarged.
                var transformedBitmap = bitmapSource;
                return bitmapProcessor.ConvertBitmapSourceToBitmap(transformedBitmap);
            }
        }

        #endregion

        #region Clone

        /// <summary>
        /// Copies the transparency result, display name and symbol name, then clones each item.
        /// Every item must implement ICloneable, or the cast throws. Symbol width, height and
        /// Parent are not copied, so the clone starts with the 32 by 32 box.
        /// </summary>
        protected virtual object Clone()
        {
            var clone = new ActionGroup();

            clone.SymbolTransparent = SymbolTransparent;
            clone.DisplayName = DisplayName;
            clone.SymbolName = SymbolName;

            foreach (var item in Items)
            {
                var clonableItem = (ICloneable)item;
                clone.Items.Add((IActionItem)clonableItem.Clone());
            }

            return clone;
        }

        #endregion

        #region IActionGroup Members

        BindingList<IActionItem> IActionGroup.Items
        {
            // The concrete list is returned as BindingList<IActionItem>, the type it converts to.
            get { return Items; }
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

        #region ISymbolBase 成员

        string ISymbolBase.SymbolName
        {
            get { return SymbolName; }
            set { SymbolName = value; }
        }

        double ISymbolBase.SymbolHeight
        {
            // Reports the size the symbol is shown at, capped by the box, rather than the box
            // itself.
            get { return OriginSymbolHeight; }
        }

        double ISymbolBase.SymbolWidth
        {
            get { return OriginSymbolWidth; }
        }

        ImageAlignment ISymbolBase.ImageAlignment
        {
            // The alignment is fixed, and assignments are ignored.
            get { return ImageAlignment.BottomRight; }
            set { }
        }

        bool ISymbolBase.SymbolTransparent
        {
            get { return SymbolTransparent; }
            set { SymbolTransparent = value; }
        }

        #endregion

        #region ISubItemsBase Members

        ICollection ISubItemsBase.Items
        {
            get { return this.Items; }
        }

        #endregion

        #region IParentContainer Members

        object IParentContainer.Parent
        {
            get { return this.Parent; }
        }

        #endregion

        #region IDisplayName Members

        string IDisplayName.DisplayName
        {
            get { return this.DisplayName; }
        }

        #endregion

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion

        /// <summary>
        /// 获取原始状态的图片宽度
        /// </summary>
        protected double OriginSymbolWidth
        {
            // Gives the smaller of the symbol's pixel width and SymbolWidth, falling back to
            // SymbolWidth when there is no service, name or bitmap. With a 32 box, a 16 pixel wide
            // symbol reports 16 and a 64 pixel one reports 32. The bitmap is fetched from the
            // service on every read, not taken from the cache.
            get
            {
                double dValue = SymbolWidth;
                ISymbolService pSymbolService = ServiceContainerCF.GetServiceSafe<ISymbolService>();

                if (pSymbolService == null)
                    return dValue;

                string sSymbolName = SymbolName;

                if (string.IsNullOrEmpty(sSymbolName))
                    return dValue;

                System.Windows.Media.Imaging.BitmapSource pBitmapSource = pSymbolService.GetSymbolFx(sSymbolName, true);

                if (pBitmapSource == null)
                    return dValue;

                double dOriginalSymbolWidth = pBitmapSource.PixelWidth;

                return dOriginalSymbolWidth > dValue ? dValue : dOriginalSymbolWidth;
            }
        }


        /// <summary>
        /// 获取原始状态的图片高度
        /// </summary>
        protected double OriginSymbolHeight
        {
            // Applies the OriginSymbolWidth rule to height: the pixel height capped by
            // SymbolHeight, or SymbolHeight when no bitmap can be fetched.
            get
            {
                double dValue = SymbolHeight;
                ISymbolService pSymbolService = ServiceContainerCF.GetServiceSafe<ISymbolService>();

                if (pSymbolService == null)
                    return dValue;

                string sSymbolName = SymbolName;

                if (string.IsNullOrEmpty(sSymbolName))
                    return dValue;

                System.Windows.Media.Imaging.BitmapSource pBitmapSource = pSymbolService.GetSymbolFx(sSymbolName, true);

                if (pBitmapSource == null)
                    return dValue;

                double dOriginalSymbolHeigth = pBitmapSource.PixelHeight;

                return dOriginalSymbolHeigth > dValue ? dValue : dOriginalSymbolHeigth;
            }
        }
    }
}
