namespace Peldevio.ApplicationFramework.Controls
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using Stopwatch = System.Diagnostics.Stopwatch;
    using System.Diagnostics.Contracts;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using log4net;
    using Peldevio.ApplicationFramework.Common.MultiLanguage;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Controls.Logic;
    using Peldevio.ApplicationFramework.Controls.Controls;
    using Peldevio.ApplicationFramework.Controls.Script;
    using Peldevio.ApplicationFramework.Interfaces;
    using Core.Api.DataSource;
    using Core.Api.Platform;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Peldevio.ApplicationFramework.Attributes;
    using Core.Component.Api.ComponentModel;
    using Core.Controls.Api;
    using Core.Controls.Api.Attributes;
    using Core.Controls.Api.Designer;
    using Core.Controls.Api.Mappings;
    using Peldevio.ApplicationFramework.Attributes;
    using Peldevio.ApplicationFramework.Resources.Texts;

    /// <summary>
    /// Provides a numeric input field based on <see cref="TextBoxBase"/> that displays and edits an analog value.
    /// Includes some extra properties.
    /// </summary>
    [ControlMetadata(typeof(AnalogNumericFX), DefaultWidth = 100, DefaultHeight = 30, DisplayName = "AnalogNumericObject", GroupName = "ObjectsGalleryGroupNameHmiControls", Priority = 10, IsKeyPanelType = true, FontIconUniCodeCharacter = "\ue749")]
    [HelpID("objects.html#analog-numeric-object")]
    [MappedCFType(typeof(AnalogNumeric))]
    [MappedCFEvent("MouseEnter", "MouseEnter")]
    [MappedCFEvent("MouseLeave", "MouseLeave")]
    [MappedCFEvent("PreviewMouseUp", "MouseUp")]
    [MappedCFEvent("PreviewMouseDown", "MouseDown")]
    [MappedCFProperty("Padding", "Padding")]
    [ScriptAdapter(typeof(AnalogNumericAdapter))]
    [RibbonDefaultContext("General")]
    [DefaultProperty("Value")]

    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.AnalogNumeric.ValidationViewModel, ControlsIde", SortOrder = 6)]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.TextAlignmentViewModel, ControlsIde", SortOrder = 5)]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.AnalogNumeric.FormatViewModel, ControlsIde", SortOrder = 4)]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.DataSourceSelectorSecurityViewModel, ControlsIde", SortOrder = 3)]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.AnalogNumeric.PrefixSuffixViewModel, ControlsIde", SortOrder = 2)]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.AnalogNumeric.DisplayFormatViewModel, ControlsIde", SortOrder = 1)]
    public class AnalogNumericFX : TextBoxBase, IAlphaNumericGUI, ITextAlignmentItem, IFireEvents
    {
        #region Private Fields

        private static readonly ILog Log = LogManager.GetLogger(typeof(AnalogNumericFX));

        private AlphaNumericLogic alphaNumericLogic;

        /// <summary>
        /// The binder factory is resolved lazily on first use, from DataItemProxy or
        /// GetTypeofValueSource.
        /// </summary>
        private readonly ILazy<IPropertyBinderFactory> propertyBinderFactory = ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>();
        #endregion

        #region Private Fields

        /// <summary>
        /// Dependency Property for the "Value".
        /// </summary>
        public static readonly DependencyProperty ValueProperty;

        /// <summary>
        /// Identifies the <see cref="ValueChanged"/> routed event.
        /// </summary>
        public static readonly RoutedEvent ValueChangedEvent;

        /// <summary>
        /// Identifies the <see cref="InputValueChanged"/> routed event.
        /// </summary>
        public static readonly RoutedEvent InputValueChangedEvent;

        /// <summary>
        /// Dependency property for the <see cref="ValueOutOfRangeHigh"/> property.
        /// </summary>
        public static readonly DependencyProperty ValueOutOfRangeHighProperty;

        /// <summary>
        /// Dependency property for the <see cref="ValueOutOfRangeLow"/> property.
        /// </summary>
        public static readonly DependencyProperty ValueOutOfRangeLowProperty;

        /// <summary>
        /// Dependency property for the <see cref="WarningColorHigh"/> property.
        /// </summary>
        public static readonly DependencyProperty WarningColorHighProperty;

        /// <summary>
        /// Dependency property for the <see cref="WarningColorLow"/> property.
        /// </summary>
        public static readonly DependencyProperty WarningColorLowProperty;

        /// <summary>
        /// Dependency property for the <see cref="AutoStretchFont"/> property.
        /// </summary>
        public static readonly DependencyProperty AutoStretchFontProperty;

        /// <summary>
        /// Dependency property for the <see cref="Prefix"/> property.
        /// </summary>
        public static readonly DependencyProperty PrefixProperty;

        /// <summary>
        /// Dependency property for the <see cref="Suffix"/> property.
        /// </summary>
        public static readonly DependencyProperty SuffixProperty;

        /// <summary>
        /// Dependency property for the <see cref="MaxValue"/> property.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty;

        /// <summary>
        /// Dependency property for the <see cref="MinValue"/> property.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty;

        /// <summary>
        /// Dependency property for the <see cref="NumberOfDecimals"/> property.
        /// </summary>
        public static readonly DependencyProperty NumberOfDecimalsProperty;

        /// <summary>
        /// Dependency property for the <see cref="LimitNumberOfCharacters"/> property.
        /// </summary>
        public static readonly DependencyProperty LimitNumberOfCharactersProperty;

        /// <summary>
        /// Dependency property for the <see cref="DisplayFormat"/> property.
        /// </summary>
        public static readonly DependencyProperty DisplayFormatProperty;

        /// <summary>
        /// Dependency property for the <see cref="MaxNumberOfCharacters"/> property.
        /// </summary>
        public static readonly DependencyProperty MaxNumberOfCharactersProperty;

        /// <summary>
        /// Dependency property for the <see cref="BraroTixParameterNumber"/> property.
        /// </summary>
        public static readonly DependencyProperty BraroTixParameterNumberProperty;

        /// <summary>
        /// Dependency property for the <see cref="BraroTixParameterDescription"/> property.
        /// </summary>
        public static readonly DependencyProperty BraroTixParameterDescriptionProperty;

        /// <summary>
        /// Dependency property for the <see cref="BraroTixUnitOfMeasure"/> property.
        /// </summary>
        public static readonly DependencyProperty BraroTixUnitOfMeasureProperty;

        private bool isFocused;

        private Brush defaultBackground;

        /// <summary>
        /// If set, the font size has already been automatically recalculated.
        /// Used to prevent updating the font size multiple times when size changed events are fired.
        /// </summary>
        private bool fontSizeRecalculation;

        private IDataItemProxy m_DataItem;

        /// <summary>
        /// Backing field for the <see cref="FireEvents"/> property.
        /// </summary>
        private bool m_FireEvents;

        /// <summary>Backing field for the property <see cref="RequireEnterToEndEdit"/></summary>
        private bool requireEnterToEndEdit;

        private static readonly Stopwatch BugfixStopWatch = new Stopwatch();

        /// <summary>Backing field for the property <see cref="InputFormat"/></summary>
        private InputFormatType inputFormat;

        /// <summary>Backing field for the property <see cref="KeepFocusOnFailedValidation"/></summary>
        private bool keepFocusOnFailedValidation;

        /// <summary>Backing field for the property <see cref="SuppressRestartingEditOnValidationError"/></summary>
        private bool suppressRestartingEditOnValidationError;

        /// <summary>
        /// Caches the type of the value source.
        /// </summary>
        private Type valueSourceType;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// Gets or sets a value that indicates whether events are fired.
        /// </summary>
        /// <value>If true, buttons related events are fired.</value>
        protected virtual bool FireEvents
        {
            // When this is false, CoerceValue freezes Value at its current content.
            get { return this.m_FireEvents; }
            set { this.m_FireEvents = value; }
        }

        /// <summary>
        /// Gets a reference to the Analog Numeric logic.
        /// Lazy initializing.
        /// </summary>
        protected AlphaNumericLogic AlphaNumericLogic
        {
            get
            {
                if (this.alphaNumericLogic == null)
                {
                    // The logic is created on first access, which may come from a dependency
                    // property callback or, in design mode, from the constructor. Its events are
                    // subscribed only once, here.
                    this.alphaNumericLogic = new AlphaNumericLogic(this);
                    this.alphaNumericLogic.ValueChanged += this.LogicOnValueChanged;
                    this.alphaNumericLogic.InputValueChanged += this.LogicOnInputValueChanged;
                }

                return this.alphaNumericLogic;
            }
        }

        /// <summary>
        /// Gets the MessageBoxService used to show error messages.
        /// </summary>
        private static IMessageBoxServiceCF MessageBoxService
        {
            get
            {
                return ServiceContainerCF.GetServiceSafe<IMessageBoxServiceCF>();
            }
        }

        /// <summary>
        /// Gets or sets the horizontal alignment of the TextBox.
        /// </summary>
        /// <value>The horizontal alignment.</value>
        [Category("PropertyCategory_Text")]
        [DisplayName("Property_TextHorizontalAlignment")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.TextHorizontalAlignmentEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual HorizontalAlignment TextHorizontalAlignment
        {
            get
            {
                return this.HorizontalContentAlignment;
            }

            set
            {
                this.HorizontalContentAlignment = value;
            }
        }

        /// <summary>
        /// Gets or sets the vertical alignment of the TextBox.
        /// </summary>
        /// <value>The vertical alignment.</value>
        [Category("PropertyCategory_Text")]
        [DisplayName("Property_TextVerticalAlignment")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.TextVerticalAlignmentEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual VerticalAlignment TextVerticalAlignment
        {
            get
            {
                return this.VerticalContentAlignment;
            }

            set
            {
                this.VerticalContentAlignment = value;
            }
        }

        /// <summary>
        /// Gets or sets a flag that indicates whether the font size is automatically recalculated depending on the dimensions of the element.
        /// </summary>
        [DisplayName("Property_AutoStretchFont")]
        [Bindable(false)]
        public virtual bool AutoStretchFont
        {
            get
            {
                return (bool)this.GetValue(AutoStretchFontProperty);
            }

            set
            {
                this.SetValue(AutoStretchFontProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the data source name.
        /// </summary>
        /// <value>Usually contains the name of the tag.</value>
        [DisplayName("Property_TagName")]
        public object Value
        {
            get
            {
                return this.GetValue(ValueProperty);
            }

            set
            {
                this.SetValue(ValueProperty, value);
            }
        }

        /// <summary>
        /// Gets the stopwatch used to measure the duration of text updates.
        /// </summary>
        private static Stopwatch ElapsedTimer
        {
            get { return BugfixStopWatch; }
        }

        /// <summary>
        /// Gets or sets the text associated with this control.
        /// </summary>
        /// <value></value>
        /// <returns>The text associated with this control.</returns>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new string Text
        {
            get { return base.Text; }
            set
            {
                // At runtime, a slow text update triggers a memory intensive update of the main screen.
                if (!PeldevioDesignerProperties.IsInDesignMode)
                {
                    // The stopwatch is static and shared by all instances. It is reset before each
                    // assignment, so each reading covers only this one.
                    ElapsedTimer.Reset();
                    ElapsedTimer.Start();
                    base.Text = value;
                    ElapsedTimer.Stop();

                    // Assignments that finish within 120 ms return here. Only slower ones trigger
                    // the main screen's memory intensive update.
                    if (ElapsedTimer.ElapsedMilliseconds <= 120)
                    {
                        return;
                    }

                    // The main screen may be null, and then a slow update triggers nothing.
                    if (PeldevioApplication.MainScreen != null)
                    {
                        PeldevioApplication.MainScreen.MemoryIntensiveUpdate();
                    }
                }
                else
                {
                    base.Text = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a flag that specifies if the <see cref="IAlphaNumericGUI.Text"/> will be updated immediately when
        /// a change occur in the GUI or first after hitting the enter key on the physical keyboard.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public bool RequireEnterToEndEdit
        {
            get { return this.requireEnterToEndEdit; }
            set { this.requireEnterToEndEdit = value; }
        }

        /// <summary>
        /// Gets or sets the format in which the numeric values should be sent through the input task.
        /// </summary>
        [DefaultValue(InputFormatType.None)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public InputFormatType InputFormat
        {
            get { return this.inputFormat; }
            set { this.inputFormat = value; }
        }

        /// <summary>
        /// Gets or sets a value that specifies if the focus shall be kept, when post validation (<see cref="IAlphaNumericLogic.ValidateValue"/>) fails. Normally, the
        /// focus is kept, when input validation (<see cref="IAlphaNumericLogic.EventCharacterAllowed"/>) fails, because otherwise the input cannot be corrected.
        /// However, once the full input string is validated, this could fail e.g. because the numbers range is exceeded.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(false)]
        public bool KeepFocusOnFailedValidation
        {
            get { return this.keepFocusOnFailedValidation; }
            set { this.keepFocusOnFailedValidation = value; }
        }

        /// <summary>
        /// Gets or sets the background color of the objekt if the current value if above the maximum value.
        /// </summary>
        [DisplayName("Property_WarningColorHigh")]
        [DefaultValue(typeof(SolidColorBrush), "#FFFF0000")]
        [Bindable(false)]
        public Brush WarningColorHigh
        {
            get
            {
                return (Brush)this.GetValue(WarningColorHighProperty);
            }

            set
            {
                this.SetValue(WarningColorHighProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the background color of the objekt if the current value if below the minimum value.
        /// </summary>
        [DisplayName("Property_WarningColorLow")]
        [DefaultValue(typeof(SolidColorBrush), "#FF0000FF")]
        [Bindable(false)]
        public Brush WarningColorLow
        {
            get
            {
                return (Brush)this.GetValue(WarningColorLowProperty);
            }

            set
            {
                this.SetValue(WarningColorLowProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a boolean value that specifies if the current value of the object is out of range (higher maximum value).
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ValueOutOfRangeHigh
        {
            get
            {
                return (bool)this.GetValue(ValueOutOfRangeHighProperty);
            }

            set
            {
                this.SetValue(ValueOutOfRangeHighProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a boolean value that specifies if the current value of the object is out of range (lower minimum value).
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ValueOutOfRangeLow
        {
            get
            {
                return (bool)this.GetValue(ValueOutOfRangeLowProperty);
            }

            set
            {
                this.SetValue(ValueOutOfRangeLowProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the display format for this object. Can be signed/unsigned or hex decimal.
        /// </summary>
        [DisplayName("Property_DisplayFormat")]
        [DefaultValue(AnalogNumericDisplayFormat.Decimal)]
        public AnalogNumericDisplayFormat DisplayFormat
        {
            // This property and the numeric and format properties below it read and write the
            // logic only. Their CLR setters do not update the matching dependency properties,
            // while values set through a dependency property reach the logic through its change
            // callback.
            get { return this.AlphaNumericLogic.DisplayFormat; }
            set { this.AlphaNumericLogic.DisplayFormat = value; }
        }

        /// <summary>
        /// Gets or sets the number of decimals when displaying the value..
        /// </summary>
        [DisplayName("Property_NumberOfDecimals")]
        [DefaultValue(1)]
        public int NumberOfDecimals
        {
            get { return this.AlphaNumericLogic.NumberOfDecimals; }
            set { this.AlphaNumericLogic.NumberOfDecimals = value; }
        }

        /// <summary>
        /// Gets or sets the max number of characters of the displayed value.
        /// When <see cref="LimitNumberOfCharacters"/> is true the value will be shortened if neccessary.
        /// </summary>
        [DisplayName("Property_NumberOfCharacters")]
        [DefaultValue(10)]
        public int MaxNumberOfCharacters
        {
            get { return this.AlphaNumericLogic.MaxNumberOfCharacters; }
            set { this.AlphaNumericLogic.MaxNumberOfCharacters = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to limit the number of characters to the <see cref="MaxNumberOfCharacters"/> property.
        /// </summary>
        [DisplayName("Property_LimitNumberOfCharacters")]
        [DefaultValue(false)]
        public bool LimitNumberOfCharacters
        {
            get { return this.AlphaNumericLogic.LimitNumberOfCharacters; }
            set { this.AlphaNumericLogic.LimitNumberOfCharacters = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to fill the displayed value with zeros.
        /// </summary>
        [DisplayName("Property_ZeroFill")]
        [DefaultValue(false)]
        public bool ZeroFill
        {
            get { return this.AlphaNumericLogic.ZeroFill; }
            set { this.AlphaNumericLogic.ZeroFill = value; }
        }

        /// <summary>
        /// Gets or sets the minimum AnalogNumeric value.
        /// </summary>
        [DisplayName("Property_MinValue")]
        [DefaultValue(typeof(double), "0")]
        public double MinValue
        {
            get
            {
                return (double)this.GetValue(MinValueProperty);
            }

            set
            {
                this.SetValue(MinValueProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the maximum AnalogNumeric value.
        /// </summary>
        [DisplayName("Property_MaxValue")]
        [DefaultValue(typeof(double), "0")]
        public double MaxValue
        {
            get
            {
                return (double)this.GetValue(MaxValueProperty);
            }

            set
            {
                this.SetValue(MaxValueProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the value displayed input should be validated while
        /// Editing (<see cref="IAlphaNumericLogic.EventCharacterAllowed"/>).
        /// </summary>
        [DisplayName("Property_ValidateValueOnInput")]
        [DefaultValue(false)]
        public bool ValidateValueOnInput
        {
            get
            {
                return this.AlphaNumericLogic.ValidateValueOnInput;
            }

            set
            {
                this.AlphaNumericLogic.ValidateValueOnInput = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the value displayed input should be validated
        /// (<see cref="IAlphaNumericLogic.ValidateValue"/>).
        /// </summary>
        [DisplayName("Property_ValidateValueOnDisplay")]
        [DefaultValue(false)]
        public bool ValidateValueOnDisplay
        {
            get
            {
                return this.AlphaNumericLogic.ValidateValueOnDisplay;
            }

            set
            {
                this.AlphaNumericLogic.ValidateValueOnDisplay = value;
            }
        }

        /// <summary>
        /// Gets or sets the Prefix to use in Display.
        /// </summary>
        [DefaultValue("")]
        [Localizable(true)]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.MultiLineTextEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public string Prefix
        {
            get
            {
                return (string)this.GetValue(PrefixProperty);
            }

            set
            {
                this.SetValue(PrefixProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Suffix to use in Display.
        /// </summary>
        [DefaultValue("")]
        [Localizable(true)]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.MultiLineTextEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public string Suffix
        {
            get
            {
                return (string)this.GetValue(SuffixProperty);
            }

            set
            {
                this.SetValue(SuffixProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="T:System.Windows.VerticalAlignment"/> performing vertical alignment of the content inside a <see cref="T:System.Windows.Controls.Control"/>.
        /// </summary>
        [Bindable(true)]
        [Category("Layout")]
        [DefaultValue(VerticalAlignment.Center)]
        public new VerticalAlignment VerticalContentAlignment
        {
            get
            {
                return base.VerticalContentAlignment;
            }

            set
            {
                base.VerticalContentAlignment = value;
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="T:System.Windows.HorizontalAlignment"/> performing horizontal alignment of the content inside a <see cref="T:System.Windows.Controls.Control"/>.
        /// </summary>
        [Category("Layout")]
        [Bindable(true)]
        [DefaultValue(HorizontalAlignment.Center)]
        public new HorizontalAlignment HorizontalContentAlignment
        {
            get
            {
                return base.HorizontalContentAlignment;
            }

            set
            {
                base.HorizontalContentAlignment = value;
            }
        }

        /// <summary>
        /// Gets or sets a value representing the parameter number.
        /// </summary>
        [Browsable(false)]
        [PeldevioBrowsable(false)]
        [DefaultValue(null)]
        public string BraroTixParameterNumber
        {
            get
            {
                return (string)this.GetValue(BraroTixParameterNumberProperty);
            }

            set
            {
                this.SetValue(BraroTixParameterNumberProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value representing the parameter description.
        /// </summary>
        [Browsable(false)]
        [PeldevioBrowsable(false)]
        [DefaultValue(null)]
        public object BraroTixParameterDescription
        {
            get
            {
                return this.GetValue(BraroTixParameterDescriptionProperty);
            }

            set
            {
                this.SetValue(BraroTixParameterDescriptionProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value representing the unit of measure.
        /// </summary>
        [Browsable(false)]
        [PeldevioBrowsable(false)]
        [DefaultValue(null)]
        public object BraroTixUnitOfMeasure
        {
            get
            {
                return this.GetValue(BraroTixUnitOfMeasureProperty);
            }

            set
            {
                this.SetValue(BraroTixUnitOfMeasureProperty, value);
            }
        }

        [Browsable(false)]
        [PeldevioBrowsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DefaultValue(false)]
        public bool SuppressRestartingEditOnValidationError
        {
            get { return this.suppressRestartingEditOnValidationError; }
            set { this.suppressRestartingEditOnValidationError = value; }
        }

        #endregion // Properties

        #region Constructor
        static AnalogNumericFX()
        {
            // set the default background instead of setting it in the style
            // the page style is mapped to the control by default, when the mapping is recreated
            // the default style would overwrite the user defined style
            BorderBrushProperty.OverrideMetadata(typeof(AnalogNumericFX), new FrameworkPropertyMetadata(Brushes.Black));

            // Font sizes are coerced by CoerceFontSize, which enforces the auto stretched size.
            FontSizeProperty.OverrideMetadata(typeof(AnalogNumericFX), new FrameworkPropertyMetadata(null, CoerceFontSize));

            // Changing Height recalculates the font when AutoStretchFont is on. Width is not
            // hooked, so a width change alone does not resize the font.
            HeightProperty.OverrideMetadata(typeof(AnalogNumericFX), new FrameworkPropertyMetadata(AutoStretchFontPropertyChanged));

            BorderThicknessProperty.OverrideMetadata(typeof(AnalogNumericFX), new FrameworkPropertyMetadata(new Thickness(1, 1, 1, 1)));

            HorizontalContentAlignmentProperty.OverrideMetadata(
                typeof(AnalogNumericFX),
                new FrameworkPropertyMetadata(HorizontalAlignment.Center, FrameworkPropertyMetadataOptions.None));

            VerticalContentAlignmentProperty.OverrideMetadata(
                typeof(AnalogNumericFX),
                new FrameworkPropertyMetadata(VerticalAlignment.Center, FrameworkPropertyMetadataOptions.None));

            // AutoStretchFont defaults to true, so new instances size their font from their height
            // unless this is turned off.
            AutoStretchFontProperty = DependencyProperty.Register(
                "AutoStretchFont",
                typeof(bool),
                typeof(AnalogNumericFX),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender, AutoStretchFontPropertyChanged));

            // Prefix and Suffix inherit down the element tree and bind two-way by default. Either
            // change rebuilds the displayed text from the value.
            PrefixProperty = DependencyProperty.Register(
                "Prefix",
                typeof(string),
                typeof(AnalogNumericFX),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.Inherits, OnPrefixChanged) { BindsTwoWayByDefault = true });

            SuffixProperty = DependencyProperty.Register(
                "Suffix",
                typeof(string),
                typeof(AnalogNumericFX),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.Inherits, OnSuffixChanged) { BindsTwoWayByDefault = true });

            MaxValueProperty = DependencyProperty.Register(
                "MaxValue",
                typeof(double),
                typeof(AnalogNumericFX),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure, OnMaxValueChanged));

            // MinValue shares the MaxValue callback. A change to either limit reruns the logic's
            // display range check.
            MinValueProperty = DependencyProperty.Register(
                "MinValue",
                typeof(double),
                typeof(AnalogNumericFX),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure, OnMaxValueChanged));

            NumberOfDecimalsProperty = DependencyProperty.Register(
                "NumberOfDecimals",
                typeof(int),
                typeof(AnalogNumericFX),
                new FrameworkPropertyMetadata(1, OnNumberOfDecimalsChanged));

            LimitNumberOfCharactersProperty = DependencyProperty.Register(
                "LimitNumberOfCharacters",
                typeof(bool),
                typeof(AnalogNumericFX),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure, OnLimitNumberOfCharactersChanged));

            DisplayFormatProperty = DependencyProperty.Register(
                "DisplayFormat",
                typeof(AnalogNumericDisplayFormat),
                typeof(AnalogNumericFX),
                new FrameworkPropertyMetadata(AnalogNumericDisplayFormat.Decimal, FrameworkPropertyMetadataOptions.AffectsMeasure, OnDisplayFormatChanged));

            MaxNumberOfCharactersProperty = DependencyProperty.Register(
                "MaxNumberOfCharacters",
                typeof(int),
                typeof(AnalogNumericFX),
                new FrameworkPropertyMetadata(10, FrameworkPropertyMetadataOptions.AffectsMeasure, OnMaxNumberOfCharactersChanged));

            // Value is shared with the Meter ValueProperty but gets its own metadata here. It
            // binds two-way by default, goes through CoerceValue, and forwards changes to the
            // logic.
            ValueProperty = Controls.Meter.ValueProperty.AddOwner(typeof(AnalogNumericFX), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

            ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(AnalogNumericFX));

            InputValueChangedEvent = EventManager.RegisterRoutedEvent("InputValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(AnalogNumericFX));

            ValueOutOfRangeHighProperty = DependencyProperty.Register(
                "ValueOutOfRangeHigh",
                typeof(bool),
                typeof(AnalogNumericFX),
                new FrameworkPropertyMetadata(
                    false,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    OnValueOutOfRangePropertyChanged,
                    CoerceValueOutOfRangeHigh));

            ValueOutOfRangeLowProperty = DependencyProperty.Register(
                "ValueOutOfRangeLow",
                typeof(bool),
                typeof(AnalogNumericFX),
                new FrameworkPropertyMetadata(
                    false,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    OnValueOutOfRangePropertyChanged,
                    CoerceValueOutOfRangeLow));

            WarningColorHighProperty = DependencyProperty.Register(
                "WarningColorHigh",
                typeof(Brush),
                typeof(AnalogNumericFX),
                new FrameworkPropertyMetadata(
                    Brushes.Red,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    OnValueOutOfRangePropertyChanged));

            WarningColorLowProperty = DependencyProperty.Register(
                "WarningColorLow",
                typeof(Brush),
                typeof(AnalogNumericFX),
                new FrameworkPropertyMetadata(
                    Brushes.Blue,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    OnValueOutOfRangePropertyChanged));

            // These three properties have no metadata or callbacks. They only store values, with a
            // default of null.
            BraroTixParameterNumberProperty = DependencyProperty.Register("BraroTixParameterNumber", typeof(string), typeof(AnalogNumericFX));
            BraroTixParameterDescriptionProperty = DependencyProperty.Register("BraroTixParameterDescription", typeof(object), typeof(AnalogNumericFX));
            BraroTixUnitOfMeasureProperty = DependencyProperty.Register("BraroTixUnitOfMeasure", typeof(object), typeof(AnalogNumericFX));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalogNumericFX"/> class.
        /// </summary>
        public AnalogNumericFX()
        {
            // FireEvents defaults to false in its backing field. It must be set before any Value
            // is written, otherwise CoerceValue would discard the write.
            this.FireEvents = true;

            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                this.Text = this.AlphaNumericLogic.Text;
            }

            // Textbase specific member variables and methods.
            this.HorizontalContentAlignment = HorizontalAlignment.Center;
            this.VerticalContentAlignment = VerticalAlignment.Center;
        }
        #endregion // Constructor

        #region overriden callbacks for dependency properties
        private static object CoerceFontSize(DependencyObject d, object value)
        {
            var control = (AnalogNumericFX)d;
            // Before initialization every font size is accepted, so values from XAML and styles
            // are kept. EndInit then recalculates the size once if AutoStretchFont is on.
            if (!control.IsInitialized)
            {
                return value;
            }

            if (control.AutoStretchFont && !control.fontSizeRecalculation)
            {
                // While AutoStretchFont is on, returning UnsetValue rejects the new font size, so
                // a style, binding or local assignment cannot override the stretched size. Only
                // the assignment inside RecalculateFontSizeFromObjectDimensions, made while
                // fontSizeRecalculation is true, gets through.
                return DependencyProperty.UnsetValue;
            }

            return value;
        }

        private static object CoerceValueOutOfRangeHigh(DependencyObject d, object value)
        {
            // In design mode both out-of-range flags are always false, so the designer never shows
            // the warning colours.
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return false;
            }

            return value;
        }

        private static object CoerceValueOutOfRangeLow(DependencyObject d, object value)
        {
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return false;
            }

            return value;
        }

        /// <summary>
        /// Keeps the current value while events are not fired.
        /// </summary>
        /// <param name="d">The source of the dependency property.</param>
        /// <param name="value">The value to coerce.</param>
        private static object CoerceValue(DependencyObject d, object value)
        {
            var control = d as AnalogNumericFX;
            // While FireEvents is false, every new value is coerced back to the current Value.
            // Writes and binding updates are then ignored, and OnValueChanged is not called.
            if (!control.FireEvents)
            {
                return control.Value;
            }

            // In design mode every incoming value is replaced by a fixed string. That string, not
            // the bound data, reaches the logic through OnValueChanged.
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return "";
            }

            return value;
        }

        /// <summary>
        /// The OnPrefixChanged Callback.
        /// </summary>
        /// <param name="source">The source of the dependency property.</param>
        /// <param name="e">The event args of the dependency property change.</param>
        private static void OnPrefixChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // Set the Prefix of the underlying logic.
            ((AnalogNumericFX)source).AlphaNumericLogic.SetTextFromValue();
        }

        /// <summary>
        /// The OnSuffixChanged Callback.
        /// </summary>
        /// <param name="source">The source of the dependency property.</param>
        /// <param name="e">The event args of the dependency property change.</param>
        private static void OnSuffixChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // Set the Suffix of the underlying logic.
            ((AnalogNumericFX)source).AlphaNumericLogic.SetTextFromValue();
        }

        /// <summary>
        /// The OnMaxValueChanged Callback.
        /// </summary>
        /// <param name="source">The source of the dependency property.</param>
        /// <param name="e">The event args of the dependency property change.</param>
        private static void OnMaxValueChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // Set the MaxValue of the underlying logic.
            ((AnalogNumericFX)source).AlphaNumericLogic.CheckValueOnDisplayOutOfRangeChanged();
        }

        /// <summary>
        /// The OnLimitNumberOfCharactersChanged Callback.
        /// </summary>
        /// <param name="source">The source of the dependency property.</param>
        /// <param name="e">The event args of the dependency property change.</param>
        private static void OnLimitNumberOfCharactersChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // Set the LimitNumberOfCharacters of the underlying logic.
            ((AnalogNumericFX)source).LimitNumberOfCharacters = (bool)e.NewValue;
        }

        /// <summary>
        /// The OnDisplayFormatChanged Callback.
        /// </summary>
        /// <param name="source">The source of the dependency property.</param>
        /// <param name="e">The event args of the dependency property change.</param>
        private static void OnDisplayFormatChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // Set the DisplayFormat of the underlying logic.
            ((AnalogNumericFX)source).DisplayFormat = (AnalogNumericDisplayFormat)e.NewValue;
        }

        /// <summary>
        /// The OnNumberOfDecimalsChanged.
        /// </summary>
        /// <param name="source">The source of the dependency property.</param>
        /// <param name="e">The event args of the dependency property change.</param>
        private static void OnNumberOfDecimalsChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // Set the NumberOfDecimals of the underlying logic.
            ((AnalogNumericFX)source).NumberOfDecimals = (int)e.NewValue;
        }

        /// <summary>
        /// The OnMaxNumberOfDecimalsChanged Callback.
        /// </summary>
        /// <param name="source">The source of the dependency property.</param>
        /// <param name="e">The event args of the dependency property change.</param>
        private static void OnMaxNumberOfCharactersChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // Set the MaxNumberOfCharacters of the underlying logic.
            ((AnalogNumericFX)source).MaxNumberOfCharacters = (int)e.NewValue;
        }

        /// <summary>
        /// When the control size changes the font size is recalculated automatically.
        /// </summary>
        /// <param name="dependencyObject">Source of the property.</param>
        /// <param name="eventArgs">Event args.</param>
        private static void AutoStretchFontPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            var control = dependencyObject as AnalogNumericFX;
            // This callback is also registered for Height, so it runs on every height change, but
            // it does nothing while AutoStretchFont is off.
            if (!control.AutoStretchFont)
            {
                return;
            }

            control.RecalculateFontSizeFromObjectDimensions();
        }

        /// <summary>
        /// The OnValueChanged.
        /// </summary>
        /// <param name="source">The source of the dependency property.</param>
        /// <param name="e">The event args of the dependency property change.</param>
        private static void OnValueChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // Set the Value of the underlying logic.
            ((AnalogNumericFX)source).AlphaNumericLogic.Value = e.NewValue;
        }

        /// <summary>
        /// The OnValueOutOfRangePropertyChanged.
        /// </summary>
        /// <param name="source">The source of the dependency property.</param>
        /// <param name="e">The event args of the dependency property change.</param>
        private static void OnValueOutOfRangePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // Set the ValueOutOfRangeProperty of the underlying logic.
            ((AnalogNumericFX)source).SetBackground();
        }

        /// <summary>
        ///  Gets the data item proxy associated with the value.
        /// </summary>
        private IDataItemProxy DataItemProxy
        {
            get
            {
                // The proxy is cached only after it has been found. While the binder is not an
                // IPropertyBinderWpf, null is returned and the lookup is repeated on the next
                // access.
                if (this.m_DataItem == null)
                {
                    var propertyBinder = this.propertyBinderFactory.Value.GetPropertyBinder(this) as IPropertyBinderWpf;
                    if (propertyBinder == null)
                    {
                        return null;
                    }

                    this.m_DataItem = propertyBinder.GetDataItemProxy(this, ValueProperty);
                }

                return this.m_DataItem;
            }
        }
        #endregion // overriden callbacks for dependency properties

        #region TextBox Variables and Methods

        #region Protected
        /// <summary>
        /// Raises the <see cref="E:System.Windows.UIElement.PreviewTextInput"/> event.
        /// </summary>
        /// <param name="e">It is passed to handlers.</param>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // Marking the event handled stops the TextBox from inserting the character. The base
            // handler still runs in either case.
            if (!this.AlphaNumericLogic.IsCharacterAllowed())
            {
                e.Handled = true;
            }

            base.OnPreviewTextInput(e);
        }

        /// <summary>
        /// Stores the initial background and applies the out of range colors.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // The background must be stored before SetBackground runs. SetBackground may replace
            // it with a warning colour, and the stored brush is what gets restored later.
            this.defaultBackground = this.Background;
            this.SetBackground();
        }

        /// <summary>
        /// Invoked when an unhandled PreviewGotKeyboardFocus attached event reaches an element in its route that is derived from this class.
        /// Implement this method to add class handling for this event.
        /// </summary>
        /// <param name="e">The AttachedEventArgs that contains the event data.</param>
        protected override void OnPreviewGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnPreviewGotKeyboardFocus(e);

            this.isFocused = true;
        }

        /// <summary>
        /// Invoked when an unhandled PreviewMouseUp routed event reaches an element in its route that is derived from this class.
        /// Implement this method to add class handling for this event.
        /// </summary>
        /// <param name="e">The MouseButtonEventArgs that contains the event data.</param>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);

            // isFocused is set when keyboard focus arrives and cleared on the first mouse-up. Only
            // the click that brought focus selects the whole text, and later clicks place the
            // caret normally.
            if (this.isFocused)
            {
                this.SelectAll();
                this.isFocused = false;
            }
        }

        /// <summary>
        /// Invoked when an unhandled MouseDown attached event occurs while the mouse is over this element.
        /// Implement this method to add class handling for this event.
        /// </summary>
        /// <param name="e">The MouseButtonEventArgs that contains the event data.</param>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            // Read-only controls never start an edit or open the keyboard on mouse-down.
            if (!this.IsReadOnly)
            {
                this.StartEdit();
            }
        }

        /// <summary>
        /// Invoked when the PreviewKeyDown attached event reaches an element in its route that is derived from this class.
        /// Implement this method to add class handling for this event.
        /// </summary>
        /// <param name="e">The KeyEventArgs that contains the event data.</param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            // Handling Enter key here is necessary because the Enter key event is not routed to OnKeyDown()
            // but is routed to this method only.

            if (e.Key == Key.Enter)
            {
                // HandleKeyInput skips events that are already handled. An Enter that the logic
                // accepts here is therefore not processed a second time if it also reaches
                // OnKeyDown.
                this.HandleKeyInput(e);
            }
        }

        /// <summary>
        /// Invoked when an unhandled KeyDown attached event is raised on this element.
        /// </summary>
        /// <param name="e">The KeyEventArgs that contains the event data.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            this.HandleKeyInput(e);
        }

        /// <summary>
        /// Raises the <see cref="TextChanged">TextChanged</see> event.
        /// </summary>
        /// <param name="e">The <see cref="TextChangedEventArgs">TextChangedEventArgs</see> instance containing the event data.</param>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);

            // Every text change and selection change is pushed to the keyboard helper, so the
            // on-screen keyboard sees the same text and selection as the control.
            this.ClearOsKeyboardText();
        }

        /// <summary>
        /// Raises the <see cref="SelectionChanged">SelectionChanged</see> event.
        /// </summary>
        /// <param name="e">The <see cref="RoutedEventArgs">RoutedEventArgs</see> instance containing the event data.</param>
        protected override void OnSelectionChanged(RoutedEventArgs e)
        {
            base.OnSelectionChanged(e);

            this.ClearOsKeyboardText();
        }

        /// <summary>
        /// Raises the <see cref="ValueChanged"/> event.
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        protected virtual void FireValueChanged(object oldValue, object newValue)
        {
            var newEventArgs = new RoutedPropertyChangedEventArgs<object>(oldValue, newValue);
            newEventArgs.RoutedEvent = ValueChangedEvent;
            this.RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Raises the <see cref="InputValueChanged"/> event.
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        protected virtual void FireInputValueChanged(object oldValue, object newValue)
        {
            var newEventArgs = new RoutedPropertyChangedEventArgs<object>(oldValue, newValue);
            newEventArgs.RoutedEvent = InputValueChangedEvent;
            this.RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// The handler called when the <see cref="InputValueChanged"/> event happens in the Analog Numeric Logic.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="valueChangedEventArgs">Event arguments of the event.</param>
        private void LogicOnInputValueChanged(object sender, ValueChangedEventArgs valueChangedEventArgs)
        {
            // The logic event carries only the new value, so the routed event always reports null
            // as the old value.
            this.FireInputValueChanged(null, valueChangedEventArgs.Value);
        }

        /// <summary>
        /// The handler called when the <see cref="ValueChanged"/> event happens in the Analog Numeric Logic.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="valueChangedEventArgs">Event arguments of the event.</param>
        private void LogicOnValueChanged(object sender, ValueChangedEventArgs valueChangedEventArgs)
        {
            // As with the input event, the routed event always reports null as the old value.
            this.FireValueChanged(null, valueChangedEventArgs.Value);
        }

        /// <summary>
        /// Occurs when the input value of the object has changed.
        /// </summary>
        [MappedCFEvent("InputValueChanged")]
        public event RoutedPropertyChangedEventHandler<object> InputValueChanged
        {
            add { this.AddHandler(InputValueChangedEvent, value); }
            remove { this.RemoveHandler(InputValueChangedEvent, value); }
        }

        /// <summary>
        /// Occurs when the value of the object has changed.
        /// </summary>
        [MappedCFEvent("ValueChanged")]
        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { this.AddHandler(ValueChangedEvent, value); }
            remove { this.RemoveHandler(ValueChangedEvent, value); }
        }

        #endregion

        #region BackgroundColor

        protected override void OnBackgroundChanged()
        {
            // The default is captured only while no limit is exceeded. Otherwise a warning colour
            // would become the brush restored once the value is back in range.
            if (!this.ValueOutOfRangeHigh && !this.ValueOutOfRangeLow)
            {
                this.defaultBackground = this.Background;
            }

            base.OnBackgroundChanged();
        }

        /// <summary>
        /// While a limit is exceeded, any brush assigned to Background is remembered as the default
        /// and replaced by the warning colour. The warning colour therefore stays visible until
        /// SetBackground restores the default.
        /// </summary>
        protected override Brush OnCoerceBackground(Brush brush)
        {
            if (!this.IsInitialized)
            {
                return brush;
            }

            // When both flags are set, no warning colour is forced here. SetBackground checks the
            // high flag first and assigns WarningColorHigh in that case, and the assignment passes
            // through unchanged.
            if (this.ValueOutOfRangeLow && this.ValueOutOfRangeHigh)
            {
                return base.OnCoerceBackground(brush);
            }

            if (this.ValueOutOfRangeHigh)
            {
                // A brush equal to the warning colour passes through unchanged. This stops
                // SetBackground's own assignment of the warning colour from overwriting
                // defaultBackground with that warning colour.
                if (brush != this.WarningColorHigh)
                {
                    this.defaultBackground = brush;
                    return this.WarningColorHigh;
                }
            }
            else if (this.ValueOutOfRangeLow && brush != this.WarningColorLow)
            {
                this.defaultBackground = brush;
                return this.WarningColorLow;
            }

            return base.OnCoerceBackground(brush);
        }

        #endregion

        #endregion // Textbox Variables and Methods

        #region Public Methods

        /// <summary>
        /// Starts editing the value and shows the keyboard.
        /// </summary>
        public void Edit()
        {
            // Unlike the StartEdit override, this has no Editing guard. A call during an edit
            // starts the logic edit again and reshows the keyboard.
            base.StartEdit();

            this.AlphaNumericLogic.StartEdit();
            this.ShowKeyboard(this.ScreenRectangle, this.DisplayFormat);
        }

        protected override void StartEdit()
        {
            base.StartEdit();

            // This guard stops a second mouse-down during an edit from restarting the logic edit
            // and opening the keyboard again.
            if (this.AlphaNumericLogic.Editing)
            {
                return;
            }

            this.AlphaNumericLogic.StartEdit();
            this.ShowKeyboard(this.ScreenRectangle, this.DisplayFormat);
        }

        protected override void EndEdit()
        {
            // The keyboard is hidden before the logic validates, so a restarted edit shows it
            // again through StartEdit.
            this.HideKeyboard();

            // A failed EndEdit in the logic normally restarts editing and reshows the keyboard,
            // and the early return leaves Focusable unchanged. With
            // SuppressRestartingEditOnValidationError set, a failure ends the edit like a success
            // does.
            if (!this.AlphaNumericLogic.EndEdit())
            {
                if (!this.SuppressRestartingEditOnValidationError)
                {
                    this.StartEdit();
                    return;
                }
            }

            // This is reached after a successful end, or after a failure when restarting is
            // suppressed.
            this.Focusable = false;
        }

        public override void EndInit()
        {
            base.EndInit();

            // This is the first point where the stretched size is applied, because
            // RecalculateFontSizeFromObjectDimensions returns early before initialization.
            if (this.AutoStretchFont)
            {
                this.RecalculateFontSizeFromObjectDimensions();
            }
        }

        protected override void CancelEdit()
        {
            base.CancelEdit();

            this.AlphaNumericLogic.CancelEdit();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Sets <see cref="Control.Background"/> of the object according to
        /// <see cref="ValueOutOfRangeHigh"/> and <see cref="ValueOutOfRangeLow"/>.
        /// </summary>
        private void SetBackground()
        {
            // Before initialization defaultBackground has not been captured yet. OnInitialized
            // calls this method again once it has.
            if (!this.IsInitialized)
            {
                return;
            }

            // Show the warning color of the exceeded limit. If no limit is exceeded,
            // restore the background binding or the default background.
            this.PreserveBackgroundBinding();

            // The high limit is checked first, so WarningColorHigh wins when both flags are set.
            if (this.ValueOutOfRangeHigh)
            {
                this.Background = this.WarningColorHigh;
            }
            else if (this.ValueOutOfRangeLow)
            {
                this.Background = this.WarningColorLow;
            }
            else
            {
                // The stored default is used only when SetBackgroundBinding reports false. A
                // restored background binding takes precedence over the brush captured earlier.
                if (!this.SetBackgroundBinding())
                {
                    this.Background = this.defaultBackground;
                }
            }
        }

        /// <summary>
        /// Gets the given size reduced by the border thickness.
        /// </summary>
        private Size GetRectSize(Size rect)
        {
            // An empty or NaN size yields Size.Empty, which callers treat as "nothing to measure".
            if (rect.IsEmpty || double.IsNaN(rect.Width) || double.IsNaN(rect.Height))
            {
                return Size.Empty;
            }

            // The border is subtracted from each side, and a negative result is clamped to 0. For
            // example, 100 x 30 with a border of 1 on every side gives 98 x 28.
            double width = rect.Width - this.BorderThickness.Left - this.BorderThickness.Right;
            if (width < 0)
            {
                width = 0;
            }

            double height = rect.Height - this.BorderThickness.Top - this.BorderThickness.Bottom;
            if (height < 0)
            {
                height = 0;
            }

            return new Size(width, height);
        }

        /// <summary>
        /// Sets the value only if the control is initialized.
        /// </summary>
        private void SetValueOnDataItemLinked(object arg)
        {
            // Values reported by the logic before initialization are dropped. After
            // initialization, writing Value runs CoerceValue and OnValueChanged, which hands the
            // value back to AlphaNumericLogic.Value.
            if (this.IsInitialized)
            {
                this.Value = arg;
            }
        }

        /// <summary>
        /// Shows the message if <see cref="MessageBoxService"/> is set (C# Scripts), else
        /// falls back to using the MessageBox directly (VBScript).
        /// </summary>
        /// <param name="arg">The message.</param>
        private void ShowErrorMessage(string arg)
        {
            // A registered message box service takes precedence. The plain WPF MessageBox is used
            // only when the service cannot be obtained.
            if (MessageBoxService != null)
            {
                MessageBoxService.Show(arg, TextsCF.Error.GetTranslation(), true, true, null);
            }
            else
            {
                MessageBox.Show(arg);
            }
        }

        private void MoveFocus()
        {
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        /// <summary>
        /// Recalculates the font size of the title based on the dimensions of the object 
        /// </summary>
        private void RecalculateFontSizeFromObjectDimensions()
        {
            if (!this.IsInitialized)
            {
                return;
            }

            // Width and Height are NaN when they are not set explicitly. GetRectSize then returns
            // Size.Empty and the font size is left unchanged.
            var size = this.GetRectSize(new Size(this.Width, this.Height));
            if (size == Size.Empty)
            {
                return;
            }

            // The font is sized so that digits, separators, the minus sign and the hash character
            // fit the inner height.
            var newFontSize = FontSizeCalculationHelper.CalculateFontSize(this, "0123456789.,-#", size.Height);

            // This flag is what lets CoerceFontSize accept the computed size. It must be set
            // before the FontSize assignment and only around it.
            this.fontSizeRecalculation = true;

            // The flag is cleared in finally. If it stayed true after a failed assignment,
            // CoerceFontSize would let later outside font sizes override the stretched size.
            try
            {
                this.FontSize = newFontSize;
            }
            finally
            {
                this.fontSizeRecalculation = false;
            }
        }

        /// <summary>
        /// Gets the type of the value source.
        /// </summary>
        private Type GetTypeofValueSource()
        {
            var binding = BindingOperations.GetBinding(this, ValueProperty);

            if (binding == null)
            {
                // Without a binding on Value, the declared type of ValueProperty is returned and
                // nothing is cached.
                return ValueProperty.PropertyType;
            }

            // Once found, the source type is cached for the life of the control at runtime. In
            // design mode it is looked up again on every call. If the binder returns no type, the
            // declared property type is used.
            if (this.valueSourceType == null || PeldevioDesignerProperties.IsInDesignMode)
            {
                var propertyBinder = this.propertyBinderFactory.Value.GetPropertyBinder(this);
                this.valueSourceType = propertyBinder.GetDataSourceType(this, ValueProperty.Name) ?? ValueProperty.PropertyType;
            }

            return this.valueSourceType;
        }

        /// <summary>
        /// Calls the SetEditText on the IKeyboardHelper if it exists.
        /// </summary>
        private void ClearOsKeyboardText()
        {
            var helper = KeyboardHelperFactory.KeyboardHelper;

            if (helper == null)
            {
                return;
            }

            // The third argument is the opposite end of the selection from the caret. For example,
            // caret 2 with selection start 2 and length 3 gives 5, and caret 5 with selection
            // start 2 and length 3 gives 2.
            helper.SetEditText(
                this.Text,
                this.CaretIndex,
                (this.CaretIndex == this.SelectionStart) ? (this.CaretIndex + this.SelectionLength) : (this.CaretIndex - this.SelectionLength));
        }

        /// <summary>
        /// Passes an unhandled key to the logic.
        /// </summary>
        /// <param name="e">The KeyEventArgs that contains the event data.</param>
        private void HandleKeyInput(KeyEventArgs e)
        {
            if (!e.Handled)
            {
                // The logic takes Win32 virtual key codes, not WPF Key values.
                int virtualKey = KeyInterop.VirtualKeyFromKey(e.Key);
                e.Handled = this.AlphaNumericLogic.KeyHandled(virtualKey);
            }
        }
        #endregion

        #region IAlphaNumericGUI Implementation
        /// <summary>
        /// The interface members below forward to the control's own members, so the logic sees the
        /// same coercion and callbacks as any other caller.
        /// </summary>
        void IAlphaNumericGUI.Focus()
        {
            this.Focus();
        }

        void IAlphaNumericGUI.SelectAll()
        {
            this.SelectAll();
        }

        void IAlphaNumericGUI.MoveFocus()
        {
            this.MoveFocus();
        }

        bool IAlphaNumericGUI.IsFocused()
        {
            return this.IsFocused;
        }

        /// <summary>
        /// Gets or sets the displayed text.
        /// Internal getter and setter. The Text property is public but has the browsable and editor browsable attribute set to not
        /// shown in the IDE.
        /// </summary>
        string IAlphaNumericGUI.Text
        {
            get { return this.Text; }
            set { this.Text = value; }
        }

        string IAlphaNumericGUI.SelectedText
        {
            get { return this.SelectedText; }
        }

        /// <summary>
        /// Setting a flag through the interface goes through the out-of-range coercion, and the
        /// flag's change callback then updates the background through SetBackground.
        /// </summary>
        bool IAlphaNumericGUI.ValueOutOfRangeHigh
        {
            get
            {
                return this.ValueOutOfRangeHigh;
            }

            set
            {
                this.ValueOutOfRangeHigh = value;
            }
        }

        bool IAlphaNumericGUI.ValueOutOfRangeLow
        {
            get
            {
                return this.ValueOutOfRangeLow;
            }

            set
            {
                this.ValueOutOfRangeLow = value;
            }
        }

        AnalogNumericDisplayFormat IAlphaNumericGUI.DisplayFormat
        {
            get
            {
                return this.DisplayFormat;
            }

            set
            {
                this.DisplayFormat = value;
            }
        }

        int IAlphaNumericGUI.NumberOfDecimals
        {
            get
            {
                return this.NumberOfDecimals;
            }

            set
            {
                this.NumberOfDecimals = value;
            }
        }

        int IAlphaNumericGUI.MaxNumberOfCharacters
        {
            get { return this.MaxNumberOfCharacters; } set { this.MaxNumberOfCharacters = value; }
        }

        bool IAlphaNumericGUI.LimitNumberOfCharacters
        {
            get { return this.LimitNumberOfCharacters; } set { this.LimitNumberOfCharacters = value; }
        }

        bool IAlphaNumericGUI.ZeroFill
        {
            get { return this.ZeroFill; } set { this.ZeroFill = value; }
        }

        double IAlphaNumericGUI.MinValue
        {
            get
            {
                return this.MinValue;
            }

            set
            {
                this.MinValue = value;
            }
        }

        double IAlphaNumericGUI.MaxValue
        {
            get { return this.MaxValue; }

            set { this.MaxValue = value; }
        }

        bool IAlphaNumericGUI.ValidateValueOnInput
        {
            get
            {
                return this.ValidateValueOnInput;
            }

            set
            {
                this.ValidateValueOnInput = value;
            }
        }

        bool IAlphaNumericGUI.ValidateValueOnDisplay
        {
            get
            {
                return this.ValidateValueOnDisplay;
            }

            set
            {
                this.ValidateValueOnDisplay = value;
            }
        }

        string IAlphaNumericGUI.Prefix
        {
            get { return this.Prefix; } set { this.Prefix = value; }
        }

        string IAlphaNumericGUI.Suffix
        {
            get { return this.Suffix; } set { this.Suffix = value; }
        }

        /// <summary>
        /// The logic reports a new value here, and it is written back to Value only after
        /// initialization.
        /// </summary>
        void IAlphaNumericGUI.FireOnValueChange(object value)
        {
            this.SetValueOnDataItemLinked(value);
        }

        void IAlphaNumericGUI.ShowError(string value)
        {
            this.ShowErrorMessage(value);
        }

        IDataItemProxy IAlphaNumericGUI.DataItem
        {
            get { return this.DataItemProxy; }
        }

        Type IAlphaNumericGUI.GetTypeOfValueSource()
        {
            return this.GetTypeofValueSource();
        }

        HorizontalAlignment ITextAlignmentItem.TextHorizontalAlignment
        {
            get
            {
                return this.TextHorizontalAlignment;
            }

            set
            {
                this.TextHorizontalAlignment = value;
            }
        }

        VerticalAlignment ITextAlignmentItem.TextVerticalAlignment
        {
            get
            {
                return this.TextVerticalAlignment;
            }

            set
            {
                this.TextVerticalAlignment = value;
            }
        }

        bool IFireEvents.FireEvents
        {
            get
            {
                return this.FireEvents;
            }

            set
            {
                this.FireEvents = value;
            }
        }
        #endregion // IAlphaNumericGUI Implementation

        /// <summary>
        /// The template name the older designer gives a numeric field drawn in its view designer; no code shows its value.
        /// </summary>
        public const string VIEW_DESIGNER_TEMPLATE_TAG = "VIEW_DESIGNER_TEMPLATE_TAG";
    }
}
