using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Variations;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.ComponentModel;
using System.Windows.Media.Imaging;

namespace Peldevio.ApplicationFramework.Controls.Symbol
{
    /// <summary>
    /// Control that supports showing vector graphics with clear type effect
    /// </summary>
    [SupportsSaveVariation(false)]
    public abstract class SymbolBase : Control, ISymbol
    {
        #region dependecy properties

        /// <summary>
        /// Identifies the <see cref="Source"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SourceProperty;

        /// <summary>
        /// Identifies the <see cref="Stretch"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty StretchProperty;

        /// <summary>
        /// Identifies the <see cref="SymbolName"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SymbolNameProperty;

        /// <summary>
        /// Identifies the <see cref="Transparent"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TransparentProperty;

        #endregion dependecy properties

        private ISymbolService symbolService;
        private BitmapHelper bitmapHelper;
        private bool isTransparencyApplied;
        private bool isInitializing;

        /// <summary>
        /// Initializes static members of the <see cref="SymbolBase"/> class.
        /// </summary>
        static SymbolBase()
        {
            // The same metadata variable is reassigned for each property below, so every
            // registration gets its own new metadata instance.
            FrameworkPropertyMetadata defaultMetadata =
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender);

            // Source reuses the identity of Image.SourceProperty, so styles, bindings and setters
            // written against Image.Source also target this control. AffectsRender makes any new
            // image trigger a redraw.
            SourceProperty =
                Image.SourceProperty.AddOwner(typeof(SymbolBase), defaultMetadata);

            // Stretch is a plain bool here, not the WPF Stretch enum. AffectsArrange makes
            // toggling it re-run arrange.
            defaultMetadata =
                new FrameworkPropertyMetadata(
                false,
                FrameworkPropertyMetadataOptions.AffectsArrange);

            StretchProperty =
                DependencyProperty.Register(
                "Stretch",
                typeof(bool),
                typeof(SymbolBase),
                defaultMetadata);

            // A SymbolName change does not reload the image in this class. It only reaches the
            // virtual SymbolNameChanged, so each derived class decides whether to call Refresh.
            defaultMetadata =
                new FrameworkPropertyMetadata(
                string.Empty,
                OnSymbolNameChanged);

            SymbolNameProperty =
                DependencyProperty.Register(
                "SymbolName",
                typeof(string),
                typeof(SymbolBase),
                defaultMetadata);

            // Changing Transparent reloads the image through Refresh, except while IsInitializing
            // is true.
            defaultMetadata =
                new FrameworkPropertyMetadata(
                false,
                OnTransparentChanged);

            TransparentProperty =
                DependencyProperty.Register(
                "Transparent",
                typeof(bool),
                typeof(SymbolBase),
                defaultMetadata);

            // Gives the control the application's default font family instead of the inherited
            // system font.
            FontFamilyProperty.OverrideMetadata(
                typeof(SymbolBase),
                new FrameworkPropertyMetadata(ApplicationConstants.DefaultFontFamily));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SymbolBase"/> class.
        /// </summary>
        public SymbolBase()
        {
        }

        #region private/protected

        /// <summary>
        /// Gets the symbol service.
        /// </summary>
        /// <value>The symbol service.</value>
        protected ISymbolService SymbolService
        {
            get
            {
                // A null result is not really cached, so the lookup repeats on every access until
                // the service is registered.
                if (symbolService == null)
                {
                    symbolService = ServiceContainerCF.GetServiceSafe<ISymbolService>();
                }

                return symbolService;
            }
        }

        /// <summary>
        /// Gets the bitmap helper.
        /// </summary>
        /// <value>The bitmap helper.</value>
        protected BitmapHelper BitmapHelper
        {
            get
            {
                // Created on first use. The setter lets a different helper replace it.
                if (bitmapHelper == null)
                {
                    bitmapHelper = new BitmapHelper();
                }

                return bitmapHelper;
            }

            set
            {
                bitmapHelper = value;
            }
        }

        /// <summary>
        /// Gets the bitmap source.
        /// <remarks>Gets null if the source is not a bitmap source.</remarks>
        /// </summary>
        /// <value>The bitmap source.</value>
        protected BitmapSource BitmapSource
        {
            get
            {
                // Null when Source is an ImageSource that is not a bitmap, or when no image is
                // loaded.
                return this.Source as BitmapSource;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether it is in initialization mode.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is initializing; otherwise, <c>false</c>.
        /// </value>
        protected bool IsInitializing
        {
            get
            {
                // True only between BeginInit and EndInit.
                return this.isInitializing;
            }

            private set
            {
                this.isInitializing = value;
            }
        }

        #endregion private/protected

        #region public

        /// <summary>
        /// Gets or sets the image source.
        /// </summary>
        /// <value>The image source.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ImageSource Source
        {
            get
            {
                return (ImageSource)this.GetValue(SourceProperty);
            }

            set
            {
                this.SetValue(SourceProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to stretch the image.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if stretch; otherwise, <c>false</c>.
        /// </value>
        [Category("PropertyCategory_Picture")]
        [DefaultValue(false)]
        public bool Stretch
        {
            get
            {
                return (bool)this.GetValue(StretchProperty);
            }

            set
            {
                this.SetValue(StretchProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets name of the symbol.
        /// </summary>
        /// <value>The name.</value>
        [Browsable(false)]
        [DefaultValue("")]
        public virtual string SymbolName
        {
            get
            {
                return (string)this.GetValue(SymbolNameProperty);
            }

            set
            {
                this.SetValue(SymbolNameProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether transparent color is used.
        /// </summary>
        /// <value> <c>true</c> if transparent; otherwise, <c>false</c>.</value>
        [Browsable(true)]
        [Category("PropertyCategory_Picture")]
        [DefaultValue(false)]
        public virtual bool Transparent
        {
            get
            {
                return (bool)this.GetValue(TransparentProperty);
            }

            set
            {
                this.SetValue(TransparentProperty, value);
            }
        }
        #endregion

        #region ISymbol

        /// <summary>
        /// Gets or sets the width. Not browseable. Use the Width property of WinForm control.
        /// </summary>
        protected virtual double SymbolWidth
        {
            get
            {
                // Forwards to Width. Derived classes may override this to size something else.
                return Width;
            }

            set
            {
                Width = value;
            }
        }

        /// <summary>
        /// Gets or sets the height. Not browseable. Use the Height property of WinForm control.
        /// </summary>
        protected virtual double SymbolHeight
        {
            get
            {
                return Height;
            }

            set
            {
                Height = value;
            }
        }

        /// <summary>
        /// Refreshes the image.
        /// </summary>
        protected virtual void Refresh()
        {
            // Source becomes null when there is no symbol service or SymbolName is empty.
            this.Source = GetImageSource(this.SymbolName);
        }

        /// <summary>
        /// Gets the image source. Loads it from the symbol service.
        /// </summary>
        /// <param name="symbolName">Name of the symbol.</param>
        /// <returns>The image.</returns>
        protected BitmapSource GetImageSource(string symbolName)
        {
            // Without a service or a name there is nothing to load. Callers then receive null and
            // clear Source.
            if (SymbolService == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(symbolName))
            {
                return null;
            }

            // When Transparent is set, the service is first asked for its transparent variant of
            // the symbol.
            BitmapSource bitmapSource =
                SymbolService.GetSymbolFx(symbolName, this.Transparent);

            // A transparent symbol that was loaded successfully needs no further processing.
            this.isTransparencyApplied = Transparent && bitmapSource != null;

            // If the transparent symbol could not be loaded, the opaque one is loaded and made transparent afterwards.
            if (Transparent && !isTransparencyApplied)
            {
                // isTransparencyApplied is false on this path, so PerformPostProcessing will make
                // this opaque bitmap transparent.
                bitmapSource =
                    SymbolService.GetSymbolFx(symbolName, false);
            }

            // A bitmap that is still downloading is returned as is, and Source shows it
            // unprocessed. Post-processing runs later in OnBitmapSourceDownloadCompleted, which
            // relies on isTransparencyApplied as set above.
            if (bitmapSource != null && bitmapSource.IsDownloading)
            {
                RegisterBitmapSourceDownload(bitmapSource);
                return bitmapSource;
            }

            // Each load reaches this call with isTransparencyApplied freshly set, so transparency
            // is added at most once per load.
            bitmapSource = PerformPostProcessing(bitmapSource);

            return bitmapSource;
        }

        /// <summary>
        /// Resets the size of the symbol.
        /// </summary>
        protected virtual void ResetSize()
        {
            // Sizing always uses the opaque variant, whatever Transparent is set to.
            BitmapSource bitmapSource =
                this.GetSymbolBitmapSource();

            // No service or no symbol leaves the current size unchanged.
            if (bitmapSource == null)
            {
                return;
            }

            this.SizeToBitmapSource(bitmapSource);
        }

        private BitmapSource GetSymbolBitmapSource()
        {
            if (SymbolService == null)
            {
                return null;
            }

            return SymbolService.GetSymbolFx(SymbolName, false);
        }

        /// <summary>
        /// Performs the post processing on the bitmap source.
        /// </summary>
        /// <param name="bitmapSource">The bit map source</param>
        /// <returns>The post processed bitmap source</returns>
        protected virtual BitmapSource PerformPostProcessing(BitmapSource bitmapSource)
        {
            // The flag is set before returning, so a second call on the same load returns the
            // bitmap untouched instead of applying transparency twice.
            if (this.Transparent && !this.isTransparencyApplied)
            {
                this.isTransparencyApplied = true;
                return BitmapHelper.MakeTransparent(bitmapSource);
            }

            return bitmapSource;
        }

        /// <summary>
        /// Sizes to bitmap source.
        /// </summary>
        /// <param name="bitmapSource">The bitmap source.</param>
        protected virtual void SizeToBitmapSource(BitmapSource bitmapSource)
        {
            // Pixel counts are assigned directly as device-independent units. For example, a
            // 200×100 pixel bitmap gives Width 200 and Height 100, whatever its DPI.
            this.Width = bitmapSource.PixelWidth;
            this.Height = bitmapSource.PixelHeight;
        }
        #endregion

        #region DownloadCompleted support

        void RegisterBitmapSourceDownload(BitmapSource bitmapSource)
        {
            // These subscriptions keep the control referenced from the bitmap. Both the completed
            // and the failed handler remove them, so each download notifies the control only once.
            bitmapSource.DownloadCompleted += this.OnBitmapSourceDownloadCompleted;
            bitmapSource.DownloadFailed += this.OnBitmapSourceDownloadFailed;
        }

        void UnregisterBitmapSourceDownload(BitmapSource bitmapSource)
        {
            bitmapSource.DownloadCompleted -= this.OnBitmapSourceDownloadCompleted;
            bitmapSource.DownloadFailed -= this.OnBitmapSourceDownloadFailed;
        }

        /// <summary>
        /// Called when Bitmap source download completed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected virtual void OnBitmapSourceDownloadCompleted(object sender, EventArgs e)
        {
            // Handlers are removed before Source is set, so this runs once per downloading bitmap.
            BitmapSource bitmapSource = (BitmapSource)sender;
            this.UnregisterBitmapSourceDownload(bitmapSource);
            this.Source = this.PerformPostProcessing(bitmapSource);
        }

        /// <summary>
        /// Called when Bitmap source download failed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Media.ExceptionEventArgs"/> instance containing the event data.</param>
        private void OnBitmapSourceDownloadFailed(object sender, ExceptionEventArgs e)
        {
            // After a failed download, Source stays the unprocessed bitmap that was returned while
            // downloading.
            BitmapSource bitmapSource = (BitmapSource)sender;

            // do nothing on failed, and unregister from the callbacks
            UnregisterBitmapSourceDownload(bitmapSource);
        }

        #endregion

        #region overrides

        /// <summary>
        /// When overridden in a derived class, participates in rendering operations that are directed by the layout system. 
        /// The rendering instructions for this element are not used directly when this method is invoked, 
        /// and are instead preserved for later asynchronous use by layout and drawing.
        /// </summary>
        /// <param name="drawingContext">The drawing instructions for a specific element.
        /// This context is provided to the layout system.</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // In the designer, a control without a symbol would render nothing. The
            // control-coloured rectangle keeps it visible and selectable.
            if (PeldevioDesignerProperties.IsInDesignMode && string.IsNullOrEmpty(SymbolName))
            {
                drawingContext.DrawRectangle(SystemColors.ControlBrush, null, new Rect(this.RenderSize));
            }

            base.OnRender(drawingContext);
        }

        /// <summary>
        /// Passes the old and new names on to the virtual SymbolNameChanged for derived classes.
        /// </summary>
        private static void OnSymbolNameChanged(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            ((SymbolBase)dependencyObject).SymbolNameChanged(
                e.OldValue as string,
                e.NewValue as string);
        }

        private static void OnTransparentChanged(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            SymbolBase symbol = (SymbolBase)dependencyObject;

            // Property values applied during BeginInit/EndInit arrive in any order, so no reload
            // happens then. This class's EndInit does not refresh on its own.
            if (symbol.IsInitializing)
            {
                return;
            }

            symbol.Refresh();
        }

        /// <summary>
        /// When overridden in a dervied class, this method is called when the symbol name is changed.
        /// </summary>
        /// <param name="oldName">The un qualified name of the old symbol. For example Symbol1.</param>
        /// <param name="newName">The un qualified name of the new symbol. For example Symbol2.</param>
        protected virtual void SymbolNameChanged(string oldName, string newName)
        {
        }

        /// <summary>
        /// When overridden in a derived class, is invoked when the 
        /// initialization process begins.
        /// </summary>
        public override void BeginInit()
        {
            // Set before base.BeginInit so that anything the base does during initialization
            // already sees the flag.
            this.IsInitializing = true;
            base.BeginInit();
        }

        /// <summary>
        /// When overridden in a derived class, indicates the 
        /// end of the control initialization process.
        /// </summary>
        public override void EndInit()
        {
            // The flag is cleared only after base.EndInit, so anything raised from it, such as the
            // Initialized event, still sees IsInitializing as true.
            base.EndInit();

            this.IsInitializing = false;
        }

        /// <summary>
        /// Gets or sets the size of the font.
        /// </summary>
        /// <value>The size of the font.</value>
        [Bindable(false)]
        public new double FontSize
        {
            // Hidden with new only to mark it non-bindable. The value itself is still stored in
            // the base property.
            get
            {
                return base.FontSize;
            }

            set
            {
                base.FontSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the foreground.
        /// </summary>
        /// <value>The foreground.</value>
        [Browsable(false)]
        public new Brush Foreground
        {
            // Hidden only to remove it from the property browser. Reads and writes pass through to
            // the base property.
            get
            {
                return base.Foreground;
            }

            set
            {
                base.Foreground = value;
            }
        }
        #endregion overrides

        #region serialization

        /// <summary>
        /// Gets or sets the font family.
        /// </summary>
        /// <value>The font family.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new FontFamily FontFamily
        {
            // Hidden from the browser and from designer serialization. The value comes from the
            // overridden default set in the static constructor.
            get
            {
                return base.FontFamily;
            }

            set
            {
                base.FontFamily = value;
            }
        }

        #endregion

        #region ISymbol Members

        /// <summary>
        /// The explicit ISymbol members below only forward to the class members.
        /// DebuggerStepThrough keeps the debugger from stepping into them.
        /// </summary>
        string ISymbol.SymbolName
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this.SymbolName;
            }

            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                this.SymbolName = value;
            }

        }

        bool ISymbol.Transparent
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return Transparent;
            }

            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                Transparent = value;
            }
        }

        bool ISymbol.Stretch
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this.Stretch;
            }

            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                this.Stretch = value;
            }
        }

        double ISymbol.SymbolWidth
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return SymbolWidth;
            }

            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                SymbolWidth = value;
            }
        }

        double ISymbol.SymbolHeight
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return SymbolHeight;
            }

            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                SymbolHeight = value;
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        void ISymbol.ResetSize()
        {
            ResetSize();
        }

        [System.Diagnostics.DebuggerStepThrough]
        void ISymbol.Refresh()
        {
            Refresh();
        }

        #endregion
    }
}
