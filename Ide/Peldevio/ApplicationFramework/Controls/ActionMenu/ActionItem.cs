/*
 * Defines a menu action item that carries a display name, a symbol looked up by name from the
 * symbol service, and a list of actions attached through ActionProperties. The Image getter builds
 * the symbol bitmap lazily through GetBitmap, scaled down to fit the configured width and height.
 * That bitmap stays cached until the symbol name or a size changes. Property changes go through a
 * shared helper that raises PropertyChanged, and a DisplayName change flows from the dependency
 * property callback to FireDisplayNameChanged. Selection reaches subscribers through
 * NotifySelected and FireSelected, and Clone builds a fresh item with copies of its actions.
 */
namespace Peldevio.ApplicationFramework.Controls.ActionMenu
{
    using Core.Api.Actions.Interfaces;
    using Core.Api.Service;
    using Core.Controls.Api.Designer;
    using Core.Controls.Api.Mappings;
    using Peldevio.ApplicationFramework.Attributes;
    using Peldevio.ApplicationFramework.Common.Graphics;
    using Peldevio.ApplicationFramework.PropertyChangeHelpers;
    using Peldevio.ApplicationFramework.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// 動作項目。
    /// </summary>
    [PropertyPage("Peldevio.ApplicationFramework.Tools.Actions.PropertyPages.ActionsPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "ActionsPropertyPageTitle")]
    [MappedCFType(typeof(ActionItemCF))]
    [DefaultEvent("Selected")]
    public partial class ActionItem :
        DependencyObject,
         IActionItem,
         INotifyPropertyChanged,
         ISymbolBase,
         ICloneable,
         IParentContainer,
         IDisplayName
    {
        /// <summary>
        /// 影像大小
        /// </summary>
        public const int ImageSize = 32;

        /// <summary>
        /// 顯示名稱的相依屬性。
        /// </summary>
        public static readonly DependencyProperty DisplayNameProperty = ActionGroup.DisplayNameProperty.AddOwner
        (
            typeof(ActionItem),
            new UIPropertyMetadata(DisplayNamePropertyChangedCallback)
        );

        /// <summary>
        /// 圖示名字
        /// </summary>
        private string symbolName;

        /// <summary>
        /// 圖型物件。
        /// </summary>
        private Bitmap image;

        /// <summary>
        /// 屬性變更補助物件
        /// </summary>
        private readonly NotifyPropertyChangedHelperCF propertyChangedHelper;

        /// <summary>
        /// 預設圖型是否透明。
        /// </summary>
        private readonly bool defaultSymbolTransparent;

        /// <summary>
        /// 圖型是否透明。
        /// </summary>
        private bool symbolTransparent;

        /// <summary>
        /// 圖型寬度。
        /// </summary>
        private double symbolWidth;

        /// <summary>
        /// 圖型高度。
        /// </summary>
        private double symbolHeight;

        /// <summary>
        /// 動作群組。
        ///  </summary>
        private IActionGroup group;

        /// <summary>
        /// 初始化 <see cref="ActionItem"/> 類別的新執行個體。
        /// </summary>
        public ActionItem()
        {
            // The helper is created before anything else because every setter that raises
            // notifications uses it. Both sizes start at ImageSize, 32.
            this.propertyChangedHelper = new NotifyPropertyChangedHelperCF(this);
            this.symbolWidth = ImageSize;
            this.symbolHeight = ImageSize;
        }

        /// <summary>
        /// 顯示名稱已變更。
        /// </summary>
        public event EventHandler DisplayNameChanged;

        /// <summary>
        /// 將動作項目已被選取的時候。
        /// </summary>
        [PeldevioMappedCFEvent("Selected")]
        public event EventHandler Selected;

        /// <summary>
        /// 取得或設定顯示名稱。
        /// </summary>
        /// <value>
        /// 顯示名稱。
        /// </value>
        [LocalizableAttribute(true)]
        public string DisplayName
        {
            get
            {
                // The value lives in DisplayNameProperty, which is shared with ActionGroup's
                // property through AddOwner but carries this class's own metadata. A change made
                // here therefore runs DisplayNamePropertyChangedCallback.
                return (string)this.GetValue(ActionItem.DisplayNameProperty);
            }

            set
            {
                this.SetValue(ActionItem.DisplayNameProperty, value);
            }
        }

        /// <inheritdoc />
        public string SymbolName
        {
            get
            {
                return this.symbolName;
            }

            set
            {
                // An unchanged name returns early, so repeated assignment keeps the cached bitmap.
                if (this.symbolName == value)
                {
                    return;
                }

                this.symbolName = value;
                // Drops the cached bitmap so the next Image read loads the new symbol. No
                // PropertyChanged is raised for the name.
                this.image = null;
            }
        }

        /// <inheritdoc />
        public bool SymbolTransparent
        {
            get
            {
                // Design mode forces transparency regardless of the stored flag. Otherwise the
                // result is true only if the stored flag or the readonly default is true.
                if (this.symbolTransparent || PeldevioDesignerProperties.IsInDesignMode)
                {
                    return true;
                }

                return this.defaultSymbolTransparent;
            }

            set
            {
                if (this.symbolTransparent == value)
                {
                    return;
                }

                this.symbolTransparent = value;
                // Listeners are notified only on an actual change of the stored flag.
                this.propertyChangedHelper.FirePropertyChanged("SymbolTransparent");
            }
        }

        /// <summary>
        /// 取得或設定動作群組。
        /// </summary>
        /// <value> 動作群組。 </value>
        internal virtual IActionGroup Group
        {
            get
            {
                return this.group;
            }

            set
            {
                this.group = value;
            }
        }

        /// <summary>
        /// 取得圖型。
        /// </summary>
        /// <value> 圖型。 </value>
        protected virtual Bitmap Image
        {
            get
            {
                // Built on first read and kept until SymbolName, SymbolWidth or SymbolHeight
                // resets it. If GetBitmap returns null, the lookup is repeated on the next read.
                if (this.image == null)
                {
                    this.image = this.GetBitmap(this.SymbolName, this.SymbolTransparent);
                }

                return this.image;
            }
        }

        /// <summary>
        /// 取得或設定圖型高度。
        /// </summary>
        /// <value> 圖型高度。 </value>
        protected virtual double SymbolHeight
        {
            get
            {
                return this.symbolHeight;
            }

            set
            {
                if (this.symbolHeight == value)
                {
                    return;
                }

                // Zero and negative heights are ignored silently. This keeps the field positive,
                // so the ratio division in GetBitmap always has a nonzero divisor.
                if (value <= 0)
                {
                    return;
                }

                // Clearing the cache makes the next Image read rescale the symbol to the new
                // height.
                this.image = null;
                this.symbolHeight = value;
                this.propertyChangedHelper.FirePropertyChanged("SymbolHeight");
                this.propertyChangedHelper.FirePropertyChanged("SymbolContainerHeight");
            }
        }

        /// <summary>
        /// 取得或設定圖型寬度。
        /// </summary>
        /// <value> 圖型寬度。 </value>
        protected virtual double SymbolWidth
        {
            get
            {
                return this.symbolWidth;
            }

            set
            {
                if (this.symbolWidth == value)
                {
                    return;
                }

                // Follows the same rules as SymbolHeight: unchanged or non-positive widths are
                // ignored, and an accepted width clears the cached image and raises two
                // notifications.
                if (value <= 0)
                {
                    return;
                }

                this.image = null;
                this.symbolWidth = value;
                this.propertyChangedHelper.FirePropertyChanged("SymbolWidth");
                this.propertyChangedHelper.FirePropertyChanged("SymbolContainerWidth");
            }
        }

        /// <summary>
        /// 通知點選事件。
        /// </summary>
        protected virtual void NotifySelected()
        {
            // This is the route IActionItem.NotifySelected takes, so overriding FireSelected
            // changes how Selected is raised for interface callers too.
            this.FireSelected();
        }

        /// <summary>
        /// 激發點選事件。
        /// </summary>
        protected virtual void FireSelected()
        {
            // Does nothing when no handler is attached.
            if (this.Selected != null)
            {
                this.Selected(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 顯示名稱變更，會引發變更事件。
        /// </summary>
        protected virtual void FireDisplayNameChanged()
        {
            // Raises the plain event first, then a PropertyChanged notification named
            // ActionItemDisplayNameChanged through the helper.
            if (this.DisplayNameChanged != null)
            {
                this.DisplayNameChanged(this, EventArgs.Empty);
            }

            this.propertyChangedHelper.FirePropertyChanged("ActionItemDisplayNameChanged");
        }

        /// <summary>
        /// 取得圖型物件。
        /// </summary>
        /// <param name="symbolName"> 圖型名稱。 </param>
        /// <param name="transparent"> 是否透明。 </param>
        /// <returns> 轉換後的圖型 </returns>
        private Bitmap GetBitmap(string symbolName, bool transparent)
        {
            double imageWidth;
            double imageHeight;
            double widthScale;
            double heightScale;
            TransformedBitmap scaledBitmap;
            // Returns null in three cases: the service is missing, the name is null or empty, or
            // the service has no symbol for that name. The Image getter stores that null and
            // retries on its next read.
            ISymbolService symbolService = ServiceContainerCF.GetServiceSafe<ISymbolService>();
            if (symbolService == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(symbolName))
            {
                return null;
            }

            BitmapSource bitmapSource = symbolService.GetSymbolFx(symbolName, true);
            if (bitmapSource == null)
            {
                return null;
            }

            BitmapHelper bitmapHelper = new BitmapHelper();

            // Scaling happens only when the symbol exceeds the bounds in either direction. A
            // symbol that already fits is converted at its own size and is never enlarged.
            if ((bitmapSource.PixelWidth > this.SymbolWidth) || (bitmapSource.PixelHeight > this.SymbolHeight))
            {
                // Keeps the aspect ratio by comparing the bounds' ratio with the source's ratio. A
                // 64x32 source in 32x32 bounds has ratio 2, and 1 is not greater than 2, so it
                // becomes 32 by 16 with both scales 0.5. A 32x64 source has ratio 0.5, takes the
                // first branch and becomes 16 by 32.
                double ratio = (double)bitmapSource.PixelWidth / bitmapSource.PixelHeight;

                if (this.SymbolWidth / this.SymbolHeight > ratio)
                {
                    imageWidth = this.SymbolHeight * ratio;
                    imageHeight = this.SymbolHeight;
                }
                else
                {
                    imageWidth = this.SymbolWidth;
                    imageHeight = this.SymbolWidth / ratio;
                }

                widthScale = imageWidth / bitmapSource.PixelWidth;
                heightScale = imageHeight / bitmapSource.PixelHeight;

                // The scale is applied to the WPF bitmap before it is converted to a
                // System.Drawing.Bitmap.
                scaledBitmap = new TransformedBitmap(bitmapSource, new ScaleTransform(widthScale, heightScale));

                return bitmapHelper.ConvertBitmapSourceToBitmap(scaledBitmap);
            }

            return bitmapHelper.ConvertBitmapSourceToBitmap(bitmapSource);
        }

        /// <summary>
        /// Clone a object
        /// </summary>
        /// <returns>
        /// The cloned object.
        /// </returns>
        protected virtual object Clone()
        {
            // Copies the symbol name, the effective transparency and the display name. The new
            // item keeps the constructor's 32 by 32 size and has no group.
            ActionItem newItem = new ActionItem();
            newItem.SymbolName = this.SymbolName;
            newItem.SymbolTransparent = this.SymbolTransparent;
            newItem.DisplayName = this.DisplayName;

            // A collection that contains the actions in this action item.
            ActionList newActions = new ActionList();

            // current action collection
            IEnumerable<IAction> thisActions = ActionProperties.GetActions(this);
            // When the source has no action list, none is set on the copy either.
            if (thisActions != null)
            {
                // copy each action
                foreach (IAction action in thisActions)
                {
                    // Each action is cloned rather than shared, so every action must implement
                    // ICloneable or this cast throws InvalidCastException.
                    newActions.Add((IAction)((ICloneable)action).Clone());
                }

                // set actions to new item.
                ActionProperties.SetActions(newItem, newActions);
            }

            return newItem;
        }

        /// <summary>
        /// 處理顯示名稱屬性變更的回呼。
        /// </summary>
        /// <param name="d">
        /// 相關屬性。
        /// </param>
        /// <param name="e">
        /// 引數。
        /// </param>
        private static void DisplayNamePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The metadata holding this callback is registered for ActionItem as owner, which is
            // what the cast relies on.
            ActionItem actionItem = (ActionItem)d;
            actionItem.FireDisplayNameChanged();
        }

        private double GetSymbolSize(Func<BitmapSource, double> getLength, double defaultLength)
        {
            // Looks the symbol up again on every call instead of using the cached Image. The
            // reported size therefore follows the unscaled symbol, not the scaled bitmap.
            ISymbolService symbolService = ServiceContainerCF.GetServiceSafe<ISymbolService>();
            if (symbolService == null)
            {
                return defaultLength;
            }

            string symbolFxname = this.SymbolName;

            if (string.IsNullOrEmpty(symbolFxname))
            {
                return defaultLength;
            }

            BitmapSource bitmapSource = symbolService.GetSymbolFx(symbolFxname, true);
            if (bitmapSource == null)
            {
                return defaultLength;
            }

            double length = getLength(bitmapSource);

            // Caps the symbol's pixel length at the configured length.
            if (length > defaultLength)
            {
                return defaultLength;
            }
            else
            {
                return length;
            }
        }
    }
}
