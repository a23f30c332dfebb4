/*
 * A WPF text box base that adds a Transparent mode, bevel effect info and an on-screen keyboard.
 * Its static constructor overrides dependency property metadata so that Background and BorderBrush
 * values pass through coercion methods, and a change in Transparent runs ComputeTransparency.
 * ComputeTransparency fades both brushes to opacity 0 or back to 1, saving their bindings before
 * the fade and putting them back afterwards. A shared dontTouch flag lets the transparency code
 * write the brushes, while at other times coercion holds them fixed when Transparent is not
 * Visible. Focus and keys drive editing: gaining focus calls StartEdit, Enter calls EndEdit, and
 * Escape or losing focus calls CancelEdit; the default end and cancel hide the keyboard and make
 * the box non-focusable.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Attributes;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Mappings;
using log4net;
using Peldevio.ApplicationFramework.Common.Bevel;
using Peldevio.ApplicationFramework.Common.Keyboard;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls.Effects;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls
{
    #region MappingInfo

    #region CF properties

    // Partial Font interface
    [MappedCFProperty("FontSize", "FontSizePixels")]
    [MappedCFProperty("FontWeight", "Bold")]
    [MappedCFProperty("FontStyle", "Italic")]
    [MappedCFProperty("TextDecorations", "Underline")]

    // Behavior
    [MappedCFProperty("Visibility", "Visible")]
    [MappedCFProperty("IsEnabled", "Enabled")]
    [MappedCFProperty("IsReadOnly" , "ReadOnly")]

    // Events
    [MappedCFEvent("GotFocus", "GotFocus")]
    [MappedCFEvent("LostFocus", "LostFocus")]
    
    #endregion

    #region Fill & Stroke

    [FillProperty("Background")]
    [StrokeProperty("BorderBrush")]

    #endregion

    #region Effects

    //BevelInfo
    [MappedCFProperty("BevelEffectInfo", "BitmapEffect")]
    [EffectsProperty("BevelEffectInfo")]
    [SupportEffectsProperty(true, true)]
    #endregion

    #endregion
    public class TextBoxBase : System.Windows.Controls.TextBox, IFontInitialInfo
    {
        #region Member Variable

        /// <summary>
        /// Log entries from this class are filed under the AnalogNumericFX logger, not under
        /// TextBoxBase.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(AnalogNumericFX));

        #endregion

        #region public events
        /// <summary>
        /// Raised by HideKeyboard just before the keyboard helper is told to hide; it is not raised
        /// in the designer.
        /// </summary>
        public event System.EventHandler HidingKeyboard;
        #endregion

        #region Constructor - destructor

        /// <summary>
        /// Runs once for the type. Each OverrideMetadata call applies only to TextBoxBase and its
        /// subclasses, so plain TextBox defaults are left untouched.
        /// </summary>
        static TextBoxBase()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextBoxBase), new FrameworkPropertyMetadata(typeof(TextBoxBase)));

            // Background gets a null default, a change callback that forwards to the virtual
            // OnBackgroundChanged, and a coercion callback that forwards to the virtual
            // OnCoerceBackground.
            var defaultMetadata = new FrameworkPropertyMetadata(null, OnBackgroundChanged, OnCoerceBackground);
            // Transparent shares the RenderableControl property but has a Visible default here.
            // Its change callback reruns ComputeTransparency on every change of the effective
            // value.
            TransparentProperty = Controls.RenderableControl.TransparentProperty.AddOwner(typeof(TextBoxBase), new FrameworkPropertyMetadata(Visibility.Visible, FrameworkPropertyMetadataOptions.AffectsRender, OnTransparentPropChanged));

            BackgroundProperty.OverrideMetadata(typeof(TextBoxBase), defaultMetadata);

            // Type-level UndoLimit default of 1. The instance constructor then sets a local value
            // of 0, which wins over this default.
            defaultMetadata = new FrameworkPropertyMetadata(1);
            UndoLimitProperty.OverrideMetadata(typeof(TextBoxBase), defaultMetadata);

            defaultMetadata = new FrameworkPropertyMetadata(Visibility.Visible, FrameworkPropertyMetadataOptions.AffectsRender, OnTransparentPropChanged);
            // Adding an owner lets the BevelVisual property be set on this control under one
            // shared identifier. Its default is null.
            BevelEffectInfoProperty = BevelVisual.BevelEffectInfoProperty.AddOwner(typeof(TextBoxBase), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

            // Keeps the base IsReadOnly default but adds a callback that makes a read-only box
            // non-focusable.
            defaultMetadata = new FrameworkPropertyMetadata(IsReadOnlyProperty.DefaultMetadata.DefaultValue, OnIsReadonlyChanged);
            IsReadOnlyProperty.OverrideMetadata(typeof(TextBoxBase), defaultMetadata);

            // Only a coercion callback is added, so every BorderBrush value passes through
            // OnCoerceBorderBrush.
            defaultMetadata = new FrameworkPropertyMetadata(BorderBrushProperty.DefaultMetadata.DefaultValue, null, OnCoerceBorderBrush);
            BorderBrushProperty.OverrideMetadata(typeof(TextBoxBase), defaultMetadata);
        }
        public TextBoxBase()
        {
            // An UndoLimit of 0 means the text box keeps no undo history.
            UndoLimit = 0;
            // Under the Test target the border gets a fully transparent brush with alpha 0. The
            // border is then invisible but stays a non-null brush.
            if (IsInDesignMode)
                BorderBrush = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));

            // Visible equals the metadata default, so this local value leaves the effective value
            // unchanged and does not fire OnTransparentPropChanged. For the default,
            // ComputeTransparency runs in EndInit instead.
            Transparent = Visibility.Visible;
        }

        /// <summary>
        /// True only when an ITargetService is registered and its current target Id is the Test
        /// platform. This is separate from PeldevioDesignerProperties.IsInDesignMode, which the
        /// keyboard and focus code uses.
        /// </summary>
        private static bool IsInDesignMode
        {
            get
            {
                var targetService = ServiceContainerCF.GetServiceSafe<ITargetService>();
                if (targetService != null &&
                    targetService.CurrentTarget.Id == Core.Api.Platform.TargetPlatform.Test)
                    return true;
                return false;
            }
        }
        #endregion

        #region Properity

        /// <summary>
        /// This and the following new properties hide the TextBox members of the same name so they
        /// can carry their own attributes. Each getter and setter passes straight through to the
        /// base property.
        /// </summary>
        [Bindable(true)]
        [Category("PropertyCategory_Appearance")]
        [Localizability(LocalizationCategory.Font)]
        [DefaultValue(typeof(FontFamily), "Tahoma")]
        public new FontFamily FontFamily
        {
            set { base.FontFamily = value; }
            get { return base.FontFamily; }
        }
        [DefaultValue(1)]
        [DisplayName("Property_UndoLimit")]
        public new int UndoLimit
        {
            get { return base.UndoLimit; }
            set { base.UndoLimit = value; }
        }

        [Bindable(false)]
        [DisplayName("Property_CaretBrush")]
        public new Brush CaretBrush
        {
            get { return base.CaretBrush;}
            set { base.CaretBrush = value; }
        }

        [Bindable(false)]
        [DisplayName("Property_SelectionBrush")]
        public new Brush SelectionBrush
        {
            get { return base.SelectionBrush;}
            set { base.SelectionBrush = value; }
        }

        [Bindable(false)]
        [DisplayName("Property_SelectionOpacity")]
        public new double SelectionOpacity
        { 
            get { return base.SelectionOpacity;}
            set { base.SelectionOpacity = value; }
        }

        [Bindable(false)]
        [DisplayName("Property_IsCaretReadOnlyVisible")]
        public new bool IsReadOnlyCaretVisible
        {
            get { return base.IsReadOnlyCaretVisible;}
            set { base.IsReadOnlyCaretVisible = value; }
        }

        /// <summary>Transparent Mode/ Show Empty Background/ Show Empty Border</summary>
        public static readonly DependencyProperty TransparentProperty;

        /// <summary>
        /// Visible shows the brushes normally and Hidden fades Background and BorderBrush to
        /// opacity 0. Any other value restores opacity 1 but, like Hidden, makes coercion reject
        /// new brush values.
        /// </summary>
        [IsBindable(BindableTargets.Control)]
        [DefaultValue(Visibility.Visible)]
        [DisplayName("Property_Transparent")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.TransparentEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public Visibility Transparent
        {
            get { return (Visibility)GetValue(TransparentProperty); }
            set { SetValue(TransparentProperty, value); }
        }


        // Using a DependencyProperty as the backing store for BevelEffectInfo.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty BevelEffectInfoProperty;


        [IsBindable]
        public BevelEffectInfo BevelEffectInfo
        {
            get { return (BevelEffectInfo)GetValue(BevelEffectInfoProperty); }
            set { SetValue(BevelEffectInfoProperty, value); }
        }

        /// <summary>
        /// Gets or sets showEditDisplay
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShowEditDisplay
        {
            // Copied into the keyboard data each time ShowKeyboard builds it.
            get { return showEditDisplay; }
            set { showEditDisplay = value; }
        }
        bool showEditDisplay = false;

        private static bool IsFrozenOrSealed(Brush brush)
        {
            return brush.IsFrozen || brush.IsSealed;
        }

        /// <summary>
        /// Frozen or sealed brushes cannot be changed, so only those are cloned into a modifiable
        /// copy. Any other brush is returned as the same instance and is changed in place by the
        /// caller.
        /// </summary>
        private static Brush CloneBrush(Brush brush)
        {
            if (!IsFrozenOrSealed(brush))
                return brush;

            return brush.Clone();
        }

        /// <summary>
        /// Gets or sets controls background color of transparent property on undo status
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Brush UndoTransparentBackgroundColor
        {
            // Plain storage with no logic here. It is hidden from the property grid and from
            // designer serialization.
            get { return backgroundBrushUndoTransparent; }
            set { backgroundBrushUndoTransparent = value; }
        }
        Brush backgroundBrushUndoTransparent;
        /// <summary>
        /// Gets or sets controls border color of transparent property on undo status
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Brush UndoTransparentBorderColor
        {
            get { return borderBrushUndoTransparent; }
            set { borderBrushUndoTransparent = value; }
        }
        Brush borderBrushUndoTransparent;

        /// <summary>
        /// Runs on every IsReadOnly change: true makes the box non-focusable and false makes it
        /// focusable again.
        /// </summary>
        private static void OnIsReadonlyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            TextBoxBase thisObject = (TextBoxBase)dependencyObject;
            thisObject.Focusable = thisObject.IsReadOnly ? false : true;
        }

        /// <summary>
        /// Position and size are truncated to whole pixels, so a box at 10.7 with width 80.9 gives
        /// X 10 and width 80. This uses Width and Height, or the actual rendered size when they are unset.
        /// </summary>
        protected System.Drawing.Rectangle ScreenRectangle
        {
            // PointToScreen needs the control to be connected to a presentation source and throws
            // InvalidOperationException otherwise.
            get 
            {
                Point p = this.PointToScreen(new Point(0.0, 0.0));
                // A NaN Width or Height means no explicit size was set, so the rendered size is
                // used instead. The cast to int drops the fraction.
                System.Drawing.Size size = new System.Drawing.Size((int)(double.IsNaN(this.Width) ? this.ActualWidth : this.Width), (int)(double.IsNaN(this.Height) ? this.ActualHeight : this.Height));
                return new System.Drawing.Rectangle((int)p.X, (int)p.Y, size.Width, size.Height);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Chooses the keyboard by display format: Ascii opens the full keyboard, Hex the numeric
        /// hex pad, and every other format the numeric pad. Each starts with the current Text and
        /// the ShowEditDisplay flag. Nothing is shown in the designer or when no keyboard helper is
        /// available.
        /// </summary>
        protected void ShowKeyboard(System.Drawing.Rectangle rectangle, AnalogNumericDisplayFormat displayFormat)
        {
            // In the designer we do not show any keyboard
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            // Any exception raised here is logged with its message only and is not rethrown.
            try
            {
                var keyboard = KeyboardHelperFactory.KeyboardHelper;
                if (keyboard == null)
                    return;

                IKeyboardHelperData keyboardInputStart = new KeyboardHelperData();
                keyboardInputStart.ShowEditDisplay = ShowEditDisplay;
                keyboardInputStart.Text = this.Text;
                // Input is never masked with asterisks by this class.
                keyboardInputStart.ShowAsterix = false;           
                if (displayFormat != AnalogNumericDisplayFormat.Ascii)
                {
                    if (displayFormat == AnalogNumericDisplayFormat.Hex)
                    {
                        // Keypad Numeric Hex
                        keyboard.ShowNumericHexKeyboard(rectangle, keyboardInputStart);
                    }
                    else
                    {
                        // Keypad Numeric
                        keyboard.ShowNumericKeyboard(rectangle, keyboardInputStart);
                    }
                }
                else
                {
                    // Alphanumeric keyboard
                    keyboard.ShowFullKeyboard(rectangle, keyboardInputStart);
                }
            }
            catch (Exception e)
            {
                log.Error(string.Format("KeyboardHelper error on {0}", e.Message));
            }
        }

        protected void HideKeyboard()
        {
            // In the designer we do not show any keyboard
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            // Listeners are notified before the helper hides the keyboard.
            HidingKeyboard.Fire(this, new EventArgs());

            var keyboard = KeyboardHelperFactory.KeyboardHelper;
            if (keyboard != null)
                keyboard.HideKeyboard();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Sets the starting focusability from IsReadOnly, because OnIsReadonlyChanged runs
            // only when the value changes.
            this.Focusable = IsReadOnly ? false : true;
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
         
            // In the designer we have to change over to another Lost Focus behavior
            if (PeldevioDesignerProperties.IsInDesignMode)
                EndEdit();
            else
                CancelEdit();

            // Runs after EndEdit or CancelEdit, so the Focusable = false they set is undone and
            // the box can be focused again, even when IsReadOnly is true.
            this.Focusable = true;
        }

        /// <summary>
        /// Called when got focus. Initializes the edit state of the textbox.
        /// </summary>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            // StartEdit is an empty hook in this class.
            StartEdit();
        }

        protected virtual void StartEdit()
        {
        }

        /// <summary>
        /// The default cancel and end both hide the keyboard and make the box non-focusable.
        /// Subclasses can override either one to add their own handling.
        /// </summary>
        protected virtual void CancelEdit()
        {
            HideKeyboard();
            Focusable = false;
        }

        protected virtual void EndEdit()
        {
            
            HideKeyboard();
            Focusable = false;
        }

        protected virtual void PreserveBackgroundBinding()
        {
            // Captures the binding only if none is held yet. A second Hidden pass therefore keeps
            // the first binding instead of replacing it with the null that GetBinding returns once
            // SetValue has removed the binding.
            if (m_BackgroundBinding == null)
                m_BackgroundBinding = BindingOperations.GetBinding(this, Control.BackgroundProperty);
        }

        protected virtual bool SetBackgroundBinding()
        {
            // Returns true when a stored binding was reapplied and false when nothing was stored.
            // The slot is cleared so that the next Preserve call captures the binding again.
            if (m_BackgroundBinding != null)
            {
                  BindingOperations.SetBinding(this, Control.BackgroundProperty, m_BackgroundBinding);
                  m_BackgroundBinding = null;
                  return true;
            }

            return false;
        }

        protected virtual void PreserveBorderBrushBinding()
        {
            if (m_BorderBrushBinding == null)
                m_BorderBrushBinding = BindingOperations.GetBinding(this, Control.BorderBrushProperty);
        }

        protected virtual void SetBorderBrushBinding()
        {
            if (m_BorderBrushBinding != null)
            {
                BindingOperations.SetBinding(this, Control.BorderBrushProperty, m_BorderBrushBinding);
                m_BorderBrushBinding = null;
            }          
        }

        /// <summary>
        /// Hold the bindings removed while the control is Hidden, because writing a brush with
        /// SetValue replaces a one-way binding on that property.
        /// </summary>
        protected Binding m_BackgroundBinding;
        protected Binding m_BorderBrushBinding;

        /// <summary>
        /// Example: with Transparent set to Hidden and a bound red background at opacity 1, the
        /// binding is saved and the brush is written with opacity 0. Coercion lets it through
        /// because dontTouch is set. Switching back to Visible writes opacity 1 and then reapplies
        /// the saved binding, which supplies its own value.
        /// </summary>
        private void ComputeTransparency()
        {
            // dontTouch makes both coercion methods accept the writes below, even when Transparent
            // is not Visible.
            dontTouch = true;

            if (Transparent == Visibility.Hidden)
            {
                PreserveBackgroundBinding();
                PreserveBorderBrushBinding();
                ChangePropertyEntirely(Control.BackgroundProperty, 0);
                ChangePropertyEntirely(Control.BorderBrushProperty, 0);
            }
            else
            {
                // Opacity is set back to 1 before the bindings are reapplied, so a property with
                // no saved binding still ends up opaque.
                ChangePropertyEntirely(Control.BackgroundProperty, 1);
                ChangePropertyEntirely(Control.BorderBrushProperty, 1);
                SetBackgroundBinding();
                SetBorderBrushBinding();
            }

            dontTouch = false;
        }

        private void ChangePropertyEntirely(DependencyProperty property, double opacity)
        {
            Brush brush = GetValue(property) as Brush;
            // Skips null or non-brush values and brushes already at the target opacity, so
            // repeated calls write nothing.
            if (brush == null) 
                return;
                
            if (brush.Opacity == opacity) 
                return;
                
            brush = CloneBrush(brush);
            brush.Opacity = opacity;
            SetValue(property, brush);
        }
        bool dontTouch = false;

        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            // Only Enter and Escape are acted on. Marking them handled stops them from routing
            // further.
            switch(e.Key)
            {
                case Key.Enter:
                    EndEdit();
                    e.Handled = true;
                    return;

                case Key.Escape:
                    CancelEdit();
                    e.Handled = true;
                    return;
             }
        }

        protected virtual Brush OnCoerceBackground(Brush brush)
        {
            // The proposed brush is accepted while Transparent is Visible or while
            // ComputeTransparency is writing. Otherwise the current Background is returned, which
            // discards the new value.
            if (dontTouch)
              return brush;

            if (Transparent != Visibility.Visible)
                return this.Background;

            return brush;
        }

        protected virtual Brush OnCoerceBorderBrush(Brush brush)
        {
            // Same rule as for Background: outside ComputeTransparency, a non-Visible Transparent
            // keeps the current BorderBrush.
            if (dontTouch)
                return brush;

            if (Transparent != Visibility.Visible)
                return this.BorderBrush;

            return brush;
        }

        protected virtual void OnBackgroundChanged()
        {
        }

        private static object OnCoerceBackground(DependencyObject d, object baseValue)
        {
           // Static coercion callbacks registered in the static constructor. They forward to the
           // overridable instance methods, and a value that is not a brush arrives there as null.
           return ((TextBoxBase)d).OnCoerceBackground(baseValue as Brush);
        }

        private static object OnCoerceBorderBrush(DependencyObject d, object baseValue)
        {
            return ((TextBoxBase)d).OnCoerceBorderBrush(baseValue as Brush);
        }

        private static void OnBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TextBoxBase)d).OnBackgroundChanged();
        }

        private static void OnTransparentPropChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TextBoxBase)d).ComputeTransparency();
        }

        #region Extensions point implementation

        /// <summary>
        /// Backing store for IFontInitialInfo.InitialFontSize; InitialFont uses an auto-property
        /// instead. Both are reachable only through the interface.
        /// </summary>
        private double fontSize;

        /// <summary>
        /// Called to end InitializeComponent() in generated code.
        /// </summary>
        /// <inheritdoc />
        public override void EndInit()
        {
            // Applies transparency once the initial property values are in place. With the default
            // Visible, this raises any Background or BorderBrush with partial opacity, for example
            // 0.5, up to 1.
            ComputeTransparency();

            base.EndInit();
        }

        #region Implementation of IFontInitialInfo

        FontFamily IFontInitialInfo.InitialFont { get; set; }
        double IFontInitialInfo.InitialFontSize { get { return fontSize; } set { fontSize = value; } }

        #endregion

        #endregion
        #endregion
    }
}
