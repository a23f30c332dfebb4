/*
 * Hosts a third-party control of type TContent in a WPF control. In the designer, when the target
 * is not the PC, it shows a bitmap of that control instead. Setting HostedControl builds an Image
 * and makes it the Content. Each OnRender fills that empty Image from CreateBitmap, and size
 * changes clear it again through CalculateContentBounds, ContentSize and
 * InvalidateDesignTimeBitmap, so a fresh bitmap is drawn on the next render. The static
 * constructor sends inherited border, color and font property changes to virtual instance hooks.
 * Property-change notification and disposal of the content and hosted control are provided for
 * subclasses.
 */
#region Using Directives
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Graphics;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Controls.Api.Designer;
#endregion // Using Directives

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// Subclasses supply CreateBitmap and override the virtual On...Changed and OnCoerce... hooks
    /// to push property values into the hosted control.
    /// </summary>
    public abstract class ThirdPartyHost<TContent> : RenderableControl, IDisposable, INotifyPropertyChanged
        where TContent : class
    {
        #region Private Data Members
        /// <summary>
        /// Adds this type as an owner of ContentPresenter.ContentProperty, so the Content property
        /// below stores its value under that existing identifier rather than a newly registered
        /// one.
        /// </summary>
        private static readonly DependencyProperty ContentProperty = ContentPresenter.ContentProperty.AddOwner(typeof(ThirdPartyHost<TContent>));

        /// <summary>
        /// Set at the end of Dispose(bool) so that later calls return at once instead of disposing
        /// the content twice.
        /// </summary>
        private bool m_Disposed = false;
        private readonly NotifyPropertyChangedHelper m_PropertyChangedHelper;
        /// <summary>
        /// Last usable size computed by CalculateContentBounds; a change to it clears the cached
        /// design bitmap.
        /// </summary>
        private Size m_ContentSize;
        /// <summary>
        /// Created only in design mode by InitializeDesignTimeContent; a null Source means the
        /// bitmap must be regenerated on the next render.
        /// </summary>
        private Image m_DesignImage;
        #endregion // Private Data Members

        #region Protected Data Members
        /// <summary>
        /// Writing this field directly skips the HostedControl setter, so no design image is built
        /// and OnHostedControlChanged is not called.
        /// </summary>
        protected TContent m_HostedControl;
        #endregion // Protected Data Members

        #region Protected Abstract Methods
        /// <summary>
        /// Called from OnRender only while the design image has no Source; returning null leaves
        /// the image empty, and creation is tried again on the next render.
        /// </summary>
        protected abstract ImageSource CreateBitmap();
        #endregion // Protected Abstract Methods

        #region Construction
        /// <summary>
        /// Each closed generic type runs its own static constructor, so these overrides are
        /// registered once per TContent and apply to that type and its subclasses. FontFamily also
        /// gets ApplicationConstants.DefaultFontFamily as its default.
        /// </summary>
        static ThirdPartyHost()
        {
            BorderBrushProperty.OverrideMetadata(typeof(ThirdPartyHost<TContent>), new FrameworkPropertyMetadata(OnBorderBrushPropertyChanged, CoerceBorderBrushProperty));
            BorderThicknessProperty.OverrideMetadata(typeof(ThirdPartyHost<TContent>), new FrameworkPropertyMetadata(OnBorderThicknessPropertyChanged));
            ForegroundProperty.OverrideMetadata(typeof(ThirdPartyHost<TContent>), new FrameworkPropertyMetadata(OnForegroundPropertyChanged));
            BackgroundProperty.OverrideMetadata(typeof(ThirdPartyHost<TContent>), new FrameworkPropertyMetadata(OnBackgroundPropertyChanged, CoerceBackgroundProperty));
            FontFamilyProperty.OverrideMetadata(typeof(ThirdPartyHost<TContent>), new FrameworkPropertyMetadata(ApplicationConstants.DefaultFontFamily, OnFontFamilyPropertyChanged));
            FontSizeProperty.OverrideMetadata(typeof(ThirdPartyHost<TContent>), new FrameworkPropertyMetadata(OnFontSizePropertyChanged));
            FontWeightProperty.OverrideMetadata(typeof(ThirdPartyHost<TContent>), new FrameworkPropertyMetadata(OnFontWeightPropertyChanged));
            FontStyleProperty.OverrideMetadata(typeof(ThirdPartyHost<TContent>), new FrameworkPropertyMetadata(OnFontStylePropertyChanged));
        }

        /// <summary>
        /// Calling any static member runs this closed type's static constructor if it has not run
        /// yet, which registers the metadata overrides.
        /// </summary>
        protected static void ForceStaticConstructor() { }

        /// <summary>
        /// The helper backs the PropertyChanged event and both notification helpers, so it must
        /// exist before any of them is used.
        /// </summary>
        public ThirdPartyHost()
        {
            m_PropertyChangedHelper = new NotifyPropertyChangedHelper(this);
        }
        #endregion // Construction

        #region Private targetservice
        private Core.Api.ProjectTarget.ITargetService m_TargetService;
        /// <summary>
        /// The service is looked up on first use and cached; if the lookup yields null, the field
        /// stays null and the lookup is repeated on the next access.
        /// </summary>
        protected ITargetService TargetService
        {
            get
            {
                if(m_TargetService == null)
                {
                    m_TargetService = ServiceContainerCF.GetServiceSafe<ITargetService>();
                }
                return m_TargetService;
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Determines if the scale will be shown.
        /// </summary>
        [Browsable(false)]
        public override Visibility ScaleVisible
        {
            get { return (Visibility)GetValue(ScaleVisibleProperty); }
            set { SetValue(ScaleVisibleProperty, value); }
        }

        /// <summary>
        /// Gets/sets the color of the control ScaleColoring[PEEditingVisible]
        /// </summary>
        [DisplayName("")]
        [Browsable(false)]
        public override Brush ScaleColor
        {
            get { return (Brush)base.GetValue(ScaleColorProperty); }
            set { base.SetValue(ScaleColorProperty, value); }
        }

        /// <summary>
        /// Hides the inherited Content; the designer does not serialize it, because at design time
        /// it holds the generated Image.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        /// <summary>
        /// Gets or sets the size of the hosted content.
        /// </summary>
        protected virtual Size ContentSize
        {
            get { return m_ContentSize; }
            set
            {
                // With an equal size, the cached bitmap is kept and no redraw is forced.
                if (m_ContentSize == value)
                {
                    return;
                }

                m_ContentSize = value;

                InvalidateDesignTimeBitmap();
            }
        }

        /// <summary>
        /// Checks if the current target is the PC.
        /// </summary>
        protected bool IsTargetPC
        {
            get
            {
                // Returns false when no target service is available, so the designer bitmap path
                // stays active in that case.
                return TargetService != null && TargetService.CurrentTarget.Id == Core.Api.Platform.TargetPlatform.PC;
            }
        }
        #endregion // Public Properties

        #region Protected Methods
        /// <summary>
        /// Invalidates the designtime or runtime thirdparty control depending on the mode
        /// </summary>
        protected virtual void Invalidate()
        {
            // Returns on the PC target and outside the designer; only non-PC design sessions reset
            // the bitmap.
            if (IsTargetPC || !PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            InvalidateDesignTimeBitmap();
        }
        #endregion // Protected Methods

        #region Private Properties
        private BitmapHelper m_BitmapHelper;
        /// <summary>
        /// Created lazily on first access and then reused for the lifetime of the control.
        /// </summary>
        protected BitmapHelper BitmapHelper
        {
            get
            {
                if(m_BitmapHelper == null)
                {
                    m_BitmapHelper = new BitmapHelper();
                }
                return m_BitmapHelper;
            }
        }
        #endregion // Private Properties

        #region Protected Properties
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected virtual TContent HostedControl
        {
            get { return m_HostedControl; }
            set
            {
                // TContent is constrained to class, so this is a reference comparison; assigning
                // the same instance again does nothing.
                if (m_HostedControl == value)
                {
                    return;
                }

                var tempHostedControl = m_HostedControl;

                // Runs before the field is assigned and replaces Content with a new, empty Image.
                // The bitmap itself is drawn later in OnRender, which by then sees the new hosted
                // control.
                InitializeDesignTimeContent();
                
                m_HostedControl = value;
                         
                // Receives the previous instance, which may be null, so overrides can detach from
                // it.
                OnHostedControlChanged(tempHostedControl, m_HostedControl);
            }
        }
        #endregion // Protected Properties

        #region Event Handlers
        /// <summary>
        /// Called only from the HostedControl setter, after the field already holds the new value.
        /// </summary>
        protected virtual void OnHostedControlChanged(TContent oldHostedControl, TContent hostedControl)
        {
            // Do nothing.
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // Bounds are recomputed before the base handler runs, so a size change resets the
            // bitmap before the next render.
            CalculateContentBounds();
            base.OnRenderSizeChanged(sizeInfo);
        }

        /// <summary>
        /// Calculates the control limits... its taking into account a defined Margin
        /// </summary>
        protected virtual void CalculateContentBounds()
        {
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            if (m_HostedControl == null) 
            {
                return;
            }

            // NaN sides of IndicatorMargin count as 0. For example, Width 200, Height 100 and a
            // margin with Left 10, Right 10, Top NaN and Bottom 5 give a content size of 180 x 95.
            var thickness = IndicatorMargin;
            var left = double.IsNaN(thickness.Left) ? 0 : thickness.Left;
            var right = double.IsNaN(thickness.Right) ? 0 : thickness.Right;
            var top = double.IsNaN(thickness.Top) ? 0 : thickness.Top;
            var bottom = double.IsNaN(thickness.Bottom) ? 0 : thickness.Bottom;

            // Uses the explicit Width and Height. When either is NaN (automatic size), the result
            // is NaN, every comparison below is false, and ContentSize stays unchanged.
            var width = Width - left - right;
            var height = Height - top - bottom;
            // Size's constructor throws on negative values, so a margin larger than the control
            // leaves ContentSize unchanged instead.
            if (width < 0 || height < 0)
            {
                return;
            }

            var size = new Size(width, height);

            if (size.IsEmpty)
            {
                return;
            }

            // A zero width or height is ignored, so the last positive size is kept.
            if (size.Height > 0 && size.Width > 0)
            {
                ContentSize = size;
            }
        }

        /// <summary>
        /// Do not call virtual functions from constructors 
        /// </summary>
        protected virtual void InitializeDesignTimeContent()
        {
            // Outside the designer, Content is left untouched and no Image is created.
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            // Create the image.
            m_DesignImage = new Image();

            // Setup the image.
            m_DesignImage.VerticalAlignment = VerticalAlignment.Top;
            // Top-left alignment with Fill stretching makes the Image occupy exactly the Width and
            // Height copied from the bitmap in OnWebBrowserInDesignMode.
            m_DesignImage.HorizontalAlignment = HorizontalAlignment.Left;
            m_DesignImage.Stretch = Stretch.Fill;

            // Draw the new bitmap.
            InvalidateDesignTimeBitmap();

            // Set the content.
            Content = m_DesignImage;
        }

        /// <summary>
        /// InvalidateVisual schedules OnRender; clearing Source makes that render call CreateBitmap
        /// again. Width and Height stay 0 until the new bitmap arrives.
        /// </summary>
        protected void InvalidateDesignTimeBitmap()
        {
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            // Forcing the OnRender
            InvalidateVisual();

            // If no bitmap has been drawn yet, the forced render is enough.
            if (m_DesignImage == null || m_DesignImage.Source == null)
            {
                return;
            }

            // Resetting the bitmap
            m_DesignImage.Source = null;
            m_DesignImage.Width = 0;
            m_DesignImage.Height = 0;
        }

        /// <summary>
        /// Has no design-mode check of its own; m_DesignImage exists only in design mode, so
        /// elsewhere it returns at the first test. An existing Source is reused, so CreateBitmap
        /// runs only after an invalidation.
        /// </summary>
        private void OnWebBrowserInDesignMode()
        {
            if (m_HostedControl == null || m_DesignImage == null || m_DesignImage.Source != null)
            {
                return;
            }

            var source = CreateBitmap();
            if (source == null)
            {
                return;
            }

            m_DesignImage.Source = source;
            // ImageSource.Width and Height are in device-independent units, so the Image is laid
            // out at the bitmap's logical size.
            m_DesignImage.Width = source.Width;
            m_DesignImage.Height = source.Height;
        }

        /// <summary>
        /// The design bitmap is filled in before the base drawing, so it appears on the same render
        /// pass that found it missing.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            OnWebBrowserInDesignMode();
            base.OnRender(drawingContext);
        }
        #endregion // Event Handlers

        ///// PROPERTIES OVERRIDES
        #region Border property overrides - BorderBrush & BorderThickness
        protected static void OnBorderBrushPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            // The callback is registered through OverrideMetadata for this type, so the sender is
            // this type or a subclass of it.
            var control = (ThirdPartyHost<TContent>)dependencyObject;
            control.OnBorderBrushChanged(dependencyObject, args);
        }

        protected virtual void OnBorderBrushChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            // Do nothing. Child class can override this.
        }

        /// <summary>
        /// Coercion runs on every value evaluation; the virtual hook lets a subclass replace the
        /// brush before it is stored.
        /// </summary>
        static private object CoerceBorderBrushProperty(DependencyObject d, object b)
        {
            var control = (ThirdPartyHost<TContent>)d;
            return control.OnCoerceBorderBrush(d, b);
        }

        /// <summary>
        /// Returns the value unchanged, so coercion has no effect unless a subclass overrides this.
        /// </summary>
        protected virtual object OnCoerceBorderBrush(DependencyObject dependencyObject, object baseValue)
        {
            return baseValue;
        }


        /// <summary>
        /// Same routing pattern as the border brush handler: the static callback casts the sender
        /// and calls the instance hook.
        /// </summary>
        private static void OnBorderThicknessPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var control = (ThirdPartyHost<TContent>)dependencyObject;
            control.OnBorderThicknessChanged(dependencyObject, args);
        }

        protected virtual void OnBorderThicknessChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            // Do nothing. Subclass can override this.
        }
        #endregion // Border property overrides - BorderBrush & BorderThickness

        #region Foreground, Background
        /// <summary>
        /// Change handler for the <see cref="Foreground"/> dependency property
        /// </summary>
        private static void OnForegroundPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var control = (ThirdPartyHost<TContent>)dependencyObject;
            control.OnForegroundChanged(dependencyObject, args);
        }

        /// <summary>
        /// Handler for <see cref="OnForegroundPropertyChanged"/>
        /// </summary>
        protected virtual void OnForegroundChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            // Do nothing. Subclass can override this.
        }

        /// <summary>
        /// Change handler for the <see cref="Background"/> dependency property
        /// </summary>
        private static void OnBackgroundPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var control = (ThirdPartyHost<TContent>)dependencyObject;
            control.OnBackgroundChanged(dependencyObject, args);
        }

        /// <summary>
        /// Handler for <see cref="OnBackgroundPropertyChanged"/>
        /// </summary>
        protected virtual void OnBackgroundChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            // Do nothing. Subclass can override this.
        }

        /// <summary>
        /// CoerceValue method for <see cref="Background"/>. is called when Background property value changes.
        /// </summary>
        static private object CoerceBackgroundProperty(DependencyObject d, object baseValue)
        {
            var control = (ThirdPartyHost<TContent>)d;
            return control.OnCoerceBackground(d, baseValue);
        }

        /// <summary>
        /// Handler for <see cref="OnCoerceBackground"/>
        /// </summary>
        protected virtual object OnCoerceBackground(DependencyObject dependencyObject, object baseValue)
        {
            return baseValue;
        }
        #endregion // Foreground, Background

        ///// PROPERTIES CHANGED HANLDERS 
        #region Font Handlers
        private static void OnFontFamilyPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var control = (ThirdPartyHost<TContent>)dependencyObject;
            control.OnFontFamilyChanged(dependencyObject, args);
        }

        protected virtual void OnFontFamilyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            // Do nothing. Child class can override this.
        }

        private static void OnFontSizePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var control = (ThirdPartyHost<TContent>)dependencyObject;
            control.OnFontSizeChanged(dependencyObject, args);
        }

        protected virtual void OnFontSizeChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            // Do nothing. Child class can override this.
        }

        private static void OnFontWeightPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            // The control itself is passed as the first argument, which is the same object as
            // dependencyObject.
            ThirdPartyHost<TContent> maskedEditBox = (ThirdPartyHost<TContent>)dependencyObject;
            maskedEditBox.OnFontWeightChanged(maskedEditBox, args);
        }

        protected virtual void OnFontWeightChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            // Do nothing. Child class can override this.
        }

        private static void OnFontStylePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var control = (ThirdPartyHost<TContent>)dependencyObject;
            control.OnFontStyleChanged(dependencyObject, args);
        }

        protected virtual void OnFontStyleChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            // Do nothing. Child class can override this.
        }
        #endregion // Font Handlers

        #region Protected INotifyPropertyChanged Helpers

        /// <summary>
        /// Sets the property equal to a value and raises the PropertyChanged event for this property if the new
        /// value is different than the old value.
        /// </summary>
        /// <typeparam name="T">The type of the property.</typeparam>
        /// <param name="propertyExpression">
        /// The expression to get the property information. This should just be the property name in the form: foo => foo.Bar.
        /// </param>
        /// <param name="oldValue">The property field to be set.</param>
        /// <param name="newValue">The new value that is assigned to the property if it's different than the current value.</param>
        protected virtual void SetAndFirePropertyChanged<T>(Expression<Func<T>> propertyExpression, ref T oldValue, T newValue)
        {
            // The helper compares the values, writes the field through the ref argument and raises
            // PropertyChanged only when the value differs.
            m_PropertyChangedHelper.SetAndFirePropertyChanged(propertyExpression, ref oldValue, newValue);
        }

        /// <summary>
        /// Fires the property changed event.  If propertyName is omitted then it is taken from the context in which it was called.
        /// </summary>
        /// <typeparam name="T">The type of the property.</typeparam>
        /// <param name="propertyExpression">
        /// The expression to get the property information. This should just be the property name in the form: foo => foo.Bar.
        /// </param>
        protected virtual void FirePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            // Raises PropertyChanged for the property named in the expression, even when its value
            // has not changed.
            m_PropertyChangedHelper.FirePropertyChanged(propertyExpression);
        }
        #endregion // Protected INotifyPropertyChanged Helpers

        #region InvokePropertyChangedCallback
        /// <summary>
        /// Replays the change callback with the current value as the new value and null as the old
        /// value. For example, passing ForegroundProperty calls OnForegroundChanged with the
        /// current brush, which lets a subclass push values into a newly assigned hosted control.
        /// </summary>
        protected void InvokePropertyChangedCallback(DependencyProperty dependencyProperty)
        {
            // GetMetadata(this) returns the metadata for this object's type, which includes the
            // overrides registered in the static constructor.
            PropertyMetadata metadata = dependencyProperty.GetMetadata(this);
            if (metadata == null || metadata.PropertyChangedCallback == null)
            {
                return;
            }

            object value = GetValue(dependencyProperty);
            metadata.PropertyChangedCallback.Invoke(this, new DependencyPropertyChangedEventArgs(dependencyProperty, null, value));
        }
        #endregion // InvokePropertyChangedCallback

        #region Dispose
        /// <summary>
        /// Standard dispose pattern. In this class it is called only with true, from
        /// IDisposable.Dispose, and no finalizer is declared here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (m_Disposed)
                return;

            if (disposing)
            {
                // Disposes the logical descendants of Content first, then Content itself, then the
                // hosted control.
                UIElementExtensions.DisposeLogicalDescendants(Content as UIElement);
                Content.DisposeDisposable();
                m_HostedControl.DisposeDisposable();
            }

            // Set even when disposing is false, so a later Dispose(true) does not release
            // anything.
            m_Disposed = true;
        }
        #endregion // Dispose


        #region INotifyPropertyChanged Members

        /// <summary>
        /// Explicit implementation, so subscribers must go through an INotifyPropertyChanged
        /// reference; handlers are stored in the helper that raises the events.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { m_PropertyChangedHelper.PropertyChanged += value; }
            remove { m_PropertyChangedHelper.PropertyChanged -= value; }
        }

        #endregion


        #region IDisposable Members
        void IDisposable.Dispose()
        {
            Dispose(true);
            // Prevents a finalizer declared in a subclass from running again after the explicit
            // dispose.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
