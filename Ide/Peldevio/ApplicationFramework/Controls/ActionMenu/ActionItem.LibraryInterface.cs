/*
 * Maps the action item's members onto the interfaces it implements, mostly by forwarding explicit
 * interface members to the class's own properties and methods. There are two views of symbol size.
 * IActionItem exposes the configured SymbolWidth and SymbolHeight. ISymbolBase reports those
 * values capped at the pixel size of the symbol the symbol service returns. PropertyChanged
 * subscriptions are handed to the shared helper, so notifications the class raises through that
 * helper reach interface subscribers.
 */
namespace Peldevio.ApplicationFramework.Controls.ActionMenu
{
    using Peldevio.ApplicationFramework.Interfaces;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows;

    /// <summary>
    /// 實作 IActionItem
    /// </summary>
    public partial class ActionItem
    {
        /// <summary>
        /// 取得圖示的實際高度，不超過圖型高度。
        /// </summary>
        protected double OriginSymbolHeight
        {
            get
            {
                // The configured height acts as an upper bound. With SymbolHeight 32, a symbol 48
                // pixels high yields 32 and one 16 pixels high yields 16. With no service, no name
                // or no symbol found, the result is the configured 32.
                return this.GetSymbolSize((o) => o.PixelHeight, this.SymbolHeight);
            }
        }

        /// <summary>
        /// 取得圖示的實際寬度，不超過圖型寬度。
        /// </summary>
        protected double OriginSymbolWidth
        {
            get
            {
                // Applies the same capping as the height, comparing PixelWidth against
                // SymbolWidth.
                return this.GetSymbolSize((o) => o.PixelWidth, this.SymbolWidth);
            }
        }

        /// <summary>
        /// 取得父層物件。
        /// </summary>
        object IParentContainer.Parent
        {
            get
            {
                // The owning group serves as the parent, so this is null until Group is assigned.
                return this.Group;
            }
        }

        /// <summary>
        /// 顯示名稱。
        /// </summary>
        string IDisplayName.DisplayName
        {
            get
            {
                return this.DisplayName;
            }
        }

        /// <inheritdoc />
        string ISymbolBase.SymbolName
        {
            get
            {
                return this.SymbolName;
            }

            set
            {
                this.SymbolName = value;
            }
        }

        /// <inheritdoc />
        double ISymbolBase.SymbolHeight
        {
            get
            {
                // Unlike IActionItem.SymbolHeight, this reports the capped size of the loaded
                // symbol rather than the configured bound.
                return this.OriginSymbolHeight;
            }
        }

        /// <inheritdoc />
        double ISymbolBase.SymbolWidth
        {
            get
            {
                return this.OriginSymbolWidth;
            }
        }

        /// <inheritdoc />
        ImageAlignment ISymbolBase.ImageAlignment
        {
            get
            {
                // Alignment is fixed at CenterCenter, and values assigned through the setter below
                // are discarded.
                return ImageAlignment.CenterCenter;
            }

            set
            {
            }
        }

        /// <inheritdoc />
        bool ISymbolBase.SymbolTransparent
        {
            get
            {
                return this.SymbolTransparent;
            }

            set
            {
                this.SymbolTransparent = value;
            }
        }

        /// <inheritdoc />
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                // Subscribers are stored in the helper, which is what the FirePropertyChanged
                // calls in ActionItem raise.
                this.propertyChangedHelper.PropertyChanged += value;
            }

            remove
            {
                this.propertyChangedHelper.PropertyChanged -= value;
            }
        }

        /// <summary>
        /// 圖型。
        /// </summary>
        Bitmap IActionItem.Image
        {
            get { return this.Image; }
        }

        /// <summary>
        /// 動作群組。
        /// </summary>
        IActionGroup IActionItem.Group
        {
            get { return this.Group; }
        }

        /// <summary>
        /// 通知點選事件。
        /// </summary>
        void IActionItem.NotifySelected()
        {
            this.NotifySelected();
        }

        /// <summary>
        /// 是否透明。
        /// </summary>
        bool IActionItem.SymbolTransparent
        {
            // Reads the effective value, which is true in design mode even when the stored flag is
            // false.
            get { return this.SymbolTransparent; }
            set { this.SymbolTransparent = value; }
        }

        /// <summary>
        /// 圖型高度。
        /// </summary>
        double IActionItem.SymbolHeight
        {
            get { return this.SymbolHeight; }
            // Goes through the class setter, which ignores zero, negative or unchanged values.
            set { this.SymbolHeight = value; }
        }

        /// <summary>
        /// 圖型寬度。
        /// </summary>
        double IActionItem.SymbolWidth
        {
            get { return this.SymbolWidth; }
            set { this.SymbolWidth = value; }
        }

        /// <inheritdoc />
        object ICloneable.Clone()
        {
            return this.Clone();
        }
    }
}
