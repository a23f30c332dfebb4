namespace Peldevio.ApplicationFramework.Controls.WindowsControls
{
    using Common.Utilities;
    using Peldevio.ApplicationFramework.Controls.Controls;
    using Peldevio.ApplicationFramework.Controls.Logic;
    using Peldevio.ApplicationFramework.Controls.Script;
    using Core.Api.Platform;
    using Peldevio.ApplicationFramework.Attributes;
    using Core.Controls.Api;
    using Core.Controls.Api.Attributes;
    using Core.Controls.Api.Mappings;
    using Peldevio.ApplicationFramework.Attributes;
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    using System.ComponentModel;
    using Interfaces;

    [MappedCFType(typeof(Peldevio.ApplicationFramework.Controls.Controls.RadioButton))]

    [MappedCFProperty("Visibility", "Visible")]
    [MappedCFProperty("IsEnabled", "Enabled")]
    [MappedCFProperty("IsChecked", "Checked")]
    [MappedCFProperty("Content", "Text")]
    [MappedCFProperty("FontSize", "FontSizePixels")]
    [MappedCFProperty("FontWeight", "Bold")]
    [MappedCFProperty("FontStyle", "Italic")]
    [MappedCFProperty("Foreground", "ForeColor")]
    [MappedCFProperty("Background", "BackColor")]

    [MappedCFEvent("MouseEnter", "MouseEnter", new TargetPlatform[] { TargetPlatform.Windows })]
    [MappedCFEvent("MouseLeave", "MouseLeave", new TargetPlatform[] { TargetPlatform.Windows })]
    [MappedCFEvent("MouseUp", "MouseUp", null)]
    [MappedCFEvent("MouseDown", "MouseDown", null)]
    [MappedCFEvent("Click", "Click", null)]
    [ScriptAdapter(typeof(ToggleButtonAdapter))]

    [HelpID("objects.html#radio-button-object")]
    [ControlMetadata(typeof(RadioButton), DefaultWidth = 150, DefaultHeight = 30, DisplayName = "RadioButtonObject", GroupName = "ObjectsGalleryGroupNameWindowsControls", FontIconUniCodeCharacter = "\uF138", IsKeyPanelType = true)]

    [DefaultProperty("IsChecked")]
    [RibbonDefaultContext("General")]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.AutoSizeTextViewModel, ControlsIde", SortOrder = 1)]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.AutoSizeDependentTextAlignmentViewModel, ControlsIde", SortOrder = 2)]
    public class RadioButton : System.Windows.Controls.RadioButton, ITextItem, ITextAlignmentItem, ILabelItem, IDisposable, IFontInitialInfo
    {
        /// <summary>
        /// Identifies the <see cref="AutoSize" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty AutoSizeProperty;

        /// <summary>
        /// Identifies the <see cref="AutoStretchFont" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty AutoStretchFontProperty;

        /// <summary>
        /// Identifies the <see cref="MultiLine" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty MultiLineProperty;

        /// <summary>
        /// Identifies the <see cref="WordWrap" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty WordWrapProperty;

        /// <summary>
        /// Identifies the <see cref="Text" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty TextProperty;

        // Fields...
        private readonly TextHelper m_TextHelper;
        private TextBlock m_TextBlock;
        private bool m_HeightWidthSyncing;
        private bool m_UnloadCalled;
        private bool m_IsResizing;

        /// <summary>
        /// Initializes the <see cref="RadioButton" /> type.
        /// </summary>
        static RadioButton()
        {
            // Override the Style
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadioButton), new FrameworkPropertyMetadata(typeof(RadioButton)));

            //We need to add this property Metadata and provide a new default value. 
            BorderBrushProperty.OverrideMetadata(typeof(RadioButton), new FrameworkPropertyMetadata(Brushes.Black));

            //The Text property pushes its value on to the Content of the control
            var textMetaData = new FrameworkPropertyMetadata(
                ContentProperty.DefaultMetadata.DefaultValue,
                (FrameworkPropertyMetadataOptions)ResourceLoader.GetInt(34),
                OnTextChanged);

            // Register properties from TextBlock class as we want are going to use them
            TextProperty = System.Windows.Controls.TextBlock.TextProperty.AddOwner(typeof(RadioButton), textMetaData);

            //We need to add these property metadata to CheckBox properties as they are implemented in other classes
            FrameworkPropertyMetadataOptions frameworkPropertyOptions =
                (FrameworkPropertyMetadataOptions)ResourceLoader.GetInt(10);

            // AddOwner shares the property identifier with CheckBox while this metadata gives
            // RadioButton its own default of true and its own callbacks.
            AutoSizeProperty = CheckBox.AutoSizeProperty.AddOwner(typeof(RadioButton), new FrameworkPropertyMetadata(
                true,
                frameworkPropertyOptions,
                new PropertyChangedCallback(OnAutoSizeChanged)));

            // The coerce callback makes AutoSize win over AutoStretchFont.
            AutoStretchFontProperty = CheckBox.AutoStretchFontProperty.AddOwner(typeof(RadioButton), new FrameworkPropertyMetadata(
                default(bool),
                frameworkPropertyOptions,
                OnAutoStretchFontChanged,
                OnAutoStretchCoerceValue));

            MultiLineProperty = CheckBox.MultiLineProperty.AddOwner(typeof(RadioButton), new FrameworkPropertyMetadata(
                default(bool),
                frameworkPropertyOptions,
                OnMultiLineChanged,
                OnMultiLineCoerceValue));

            // WordWrap is coerced against both AutoSize and AutoStretchFont.
            WordWrapProperty = CheckBox.WordWrapProperty.AddOwner(typeof(RadioButton), new FrameworkPropertyMetadata(
                default(bool),
                frameworkPropertyOptions,
                OnWordWrapChanged,
                CoerceWordWrap));

            //Height and Width keep their default value but are coerced while the control is auto sized
            var sizeOptions = (FrameworkPropertyMetadataOptions)ResourceLoader.GetInt(4);

            // Height and Width keep the NaN default; the coerce callback only blocks changes while
            // auto-sized.
            var heightMetaData = new FrameworkPropertyMetadata(
                double.NaN,
                sizeOptions,
                null,
                OnSizeCoerceValue);

            var widthMetaData = new FrameworkPropertyMetadata(
                double.NaN,
                sizeOptions,
                null,
                OnSizeCoerceValue);

            HeightProperty.OverrideMetadata(typeof(RadioButton), heightMetaData);
            WidthProperty.OverrideMetadata(typeof(RadioButton), widthMetaData);

            // Alignment changes are routed to TextHelper so ITextItem.AlignChanged listeners see
            // changes made through TextHorizontalAlignment and TextVerticalAlignment, which wrap
            // these properties.
            VerticalContentAlignmentProperty.OverrideMetadata(
                typeof(RadioButton),
                new FrameworkPropertyMetadata(
                    VerticalContentAlignmentProperty.DefaultMetadata.DefaultValue,
                    new PropertyChangedCallback(OnAlignmentChanged)));
            HorizontalContentAlignmentProperty.OverrideMetadata(
                typeof(RadioButton),
                new FrameworkPropertyMetadata(
                    HorizontalContentAlignmentProperty.DefaultMetadata.DefaultValue,
                    new PropertyChangedCallback(OnAlignmentChanged)));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RadioButton" /> class.
        /// </summary>
        public RadioButton()
        {
            // Create a TextHelper object which will help coordinate sharing of 
            // Text behavior and properties across controls.
            m_TextHelper = new TextHelper(this);
        }

        #region Properties
        #region ITextItem

        // Redeclared only to attach designer attributes; get and set pass straight to the base
        // property.
        [Category("Misc")]
        [DisplayName("Property_TagName")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.DataSourceSelectorEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public bool? IsChecked
        {
            get
            {
                return base.IsChecked;
            }

            set
            {
                base.IsChecked = value;
            }
        }

        /// <summary>
        /// Gets or sets the Text that is displayed.
        /// </summary>
        [Category("PropertyCategory_Text")]
        [DisplayName("Property_Text")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.MultiLineTextEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [Localizable(true)]
        public virtual string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        [Category("PropertyCategory_Text")]
        [DisplayName("Property_TextHorizontalAlignment")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.TextHorizontalAlignmentEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public virtual HorizontalAlignment
            TextHorizontalAlignment
        {
            // Alias of HorizontalContentAlignment, so the same value serves both names.
            get { return HorizontalContentAlignment; }
            set { HorizontalContentAlignment = value; }
        }

        [Category("PropertyCategory_Text")]
        [DisplayName("Property_TextVerticalAlignment")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.TextVerticalAlignmentEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public virtual VerticalAlignment
            TextVerticalAlignment
        {
            get { return VerticalContentAlignment; }
            set { VerticalContentAlignment = value; }
        }

        //Used to determine if the Height and Width should change size based on the text displayed.
        [DisplayName("Property_AutoSize")]
        [Bindable(false)]
        public virtual bool AutoSize
        {
            get { return (bool)GetValue(AutoSizeProperty); }
            set { SetValue(AutoSizeProperty, value); }
        }

        /// <summary>
        /// Gets or Sets the AutoStretchFont which is helpful when the Text is missing and we need the object
        /// to find the best font size so it resembles of almost the size of the whole object,<see cref="ITextItem.AutoStretchFont"/>
        /// </summary>
        [DisplayName("Property_AutoStretchFont")]
        [Category("PropertyCategory_Text")]
        [Bindable(false)]
        public virtual bool AutoStretchFont
        {
            get { return (bool)GetValue(AutoStretchFontProperty); }
            set { SetValue(AutoStretchFontProperty, value); }
        }

        /// <summary>
        /// Gets or Sets the Multiline <see cref="ITextItem.MultiLine" />
        /// </summary>
        /// <value>Returns bool</value>
        [DisplayName("Property_MultiLine")]
        [Bindable(false)]
        public virtual bool MultiLine
        {
            get { return (bool)GetValue(MultiLineProperty); }
            set { SetValue(MultiLineProperty, value); }
        }

        /// <summary>
        /// Gets or Sets the WordWrap <see cref="ITextItem.WordWrap" />
        /// </summary>
        /// <value>Returns bool</value>
        [DisplayName("Property_WordWrap")]
        [Bindable(false)]
        public virtual bool WordWrap
        {
            get { return (bool)GetValue(WordWrapProperty); }
            set { SetValue(WordWrapProperty, value); }
        }
        #endregion

        /// <summary>
        /// Gets or Sets the FontInfo for the current FontFamily.
        /// </summary>
        protected virtual IFontInfo FontInfo
        {
            get
            {
                return m_TextHelper.FontInfo;
            }

            set
            {
                m_TextHelper.FontInfo = value;
            }
        }

        /// <summary>
        /// Gets the resizing state of this element
        /// </summary>
        protected virtual bool IsResizing
        {
            get
            {
                return m_IsResizing;
            }

            set
            {
                m_IsResizing = value;
            }
        }

        private TextBlock InnerTextBlock
        {
            get
            {
                // The lookup repeats on each access while it finds nothing; once found, the
                // TextBlock is cached and never looked up again.
                if (this.m_TextBlock == null)
                {
                    ElementHelper.FindVisual(this, ref this.m_TextBlock);
                }

                return this.m_TextBlock;
            }
        }

        /// <summary>
        /// Gets value indicating whether the parent of this radio button is a control container
        /// </summary>
        private bool IsInControlContainer
        {
            get
            {
                return this.Parent != null && this.Parent is Control;
            }
        }
        #endregion

        #region Event Handlers/Raising

        /// <summary>Invoked when the content of a <see cref="System.Windows.Controls.ContentControl" /> changes.</summary>
        /// <param name="oldContent">The old content of the <see cref="System.Windows.Controls.ContentControl" />.</param>
        /// <param name="newContent">The new content of the <see cref="System.Windows.Controls.ContentControl" />.</param>
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);

            // Content and Text mirror each other. The loop stops because a dependency property
            // does not re-raise a change for an equal value. Non-string content turns Text into
            // null, and if Text held a string before, that change pushes null back into Content.
            Text = Content as string;
        }

        /// <summary>
        /// Invoked just after the parent of this element has been connected to/disconnected from the element tree.
        /// </summary>
        /// <param name="oldParent">A value of type System.Windows.DependencyObject that represents the previous parent of the element.</param>
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);

            // Before IsInitialized and after Dispose no subscription is made, so a parent attached
            // before initialization is not hooked here.
            if (this.m_UnloadCalled || !this.IsInitialized)
            {
                return;
            }

            // The old parent is unhooked so a re-parented control no longer re-lays out when its
            // former parent resizes.
            if (oldParent != null)
            {
                ((FrameworkElement)oldParent).SizeChanged -= this.OnSizeChanged;
            }

            if (this.Parent != null)
            {
                ((FrameworkElement)this.Parent).SizeChanged += this.OnSizeChanged;
            }
        }

        /// <summary>
        /// Invokes this method when radio button size is changed.
        /// Updates the height and width of radio button to match the new sizes.
        /// </summary>
        /// <param name="sizeInfo"></param>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            //Mark as height and width are syncing, so when the actual width and height changes they will be
            // set on the control's height and width which in turn will come back here as a new size but we
            // don't want to process it.
            m_HeightWidthSyncing = true;

            // The flag is set before the base call and cleared in finally because
            // OnSizeCoerceValue rejects Width and Height changes while AutoSize is on. Only with
            // the flag set do the assignments below get through, and clearing it in finally keeps
            // a thrown exception from leaving the control in sync mode.
            try
            {
                base.OnRenderSizeChanged(sizeInfo);

                if (sizeInfo == null)
                {
                    return;
                }

                if (sizeInfo.WidthChanged)
                {
                    // Take over the rendered width when no width is set or when it differs significantly
                    if (this.Width.Equals(double.NaN) || WindowsControlsHelper.IsDifferenceSignificant(AutoSize, ResourceLoader.GetDouble(6), this.Width, sizeInfo.NewSize.Width))
                    {
                        // This goes through OnSizeCoerceValue; it is accepted even under AutoSize
                        // because m_HeightWidthSyncing is set.
                        this.Width = sizeInfo.NewSize.Width;
                    }
                }

                if (sizeInfo.HeightChanged)
                {
                    // Take over the rendered height when no height is set or when it differs significantly
                    if (this.Height.Equals(double.NaN) || WindowsControlsHelper.IsDifferenceSignificant(AutoSize, ResourceLoader.GetDouble(7), this.Height, sizeInfo.NewSize.Height))
                    {
                        this.Height = sizeInfo.NewSize.Height;
                    }
                }
            }
            finally
            {
                // Done syncing height and width so they don't cycle.
                m_HeightWidthSyncing = false;
            }
        }
        #endregion

        #region CallBack
        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var radioButton = (RadioButton)d;

            // Setting Content calls OnContentChanged, which writes the same value back to Text and
            // ends there as no change.
            radioButton.Content = e.NewValue;
        }

        private static void OnAlignmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var radioButton = (RadioButton)d;
            radioButton.m_TextHelper.FireAlignChanged();
        }

        private static void OnAutoSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // If user turns AutoSize to True, automatically turn off WordWrap and AutoStretchFont
            var control = (RadioButton)d;

            // Coercion of WordWrap and AutoStretchFont is not re-run when AutoSize changes, so
            // both are cleared explicitly. Their stored values then stay false after AutoSize is
            // turned off again.
            if ((bool)e.NewValue)
            {
                control.WordWrap = false;
                control.AutoStretchFont = false;
            }
        }

        private static void OnAutoStretchFontChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // If user turns AutoStretchFont to True, automatically turn off WordWrap and MultiLine
            var radioButton = (RadioButton)d;
            // Clearing WordWrap and MultiLine keeps the stretched font computed for a single
            // unwrapped line.
            if ((bool)e.NewValue)
            {
                radioButton.WordWrap = false;
                radioButton.MultiLine = false;
                // Force text to refresh
                radioButton.Text = radioButton.Text;
            }
        }

        /// <summary>
        /// Invoked when the value of the MultiLine property changes
        /// </summary>
        /// <param name="d">Object on which the property has changed</param>
        /// <param name="e">Property Change value</param>
        private static void OnMultiLineChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var radioButton = (RadioButton)d;

            var multiLine = (bool)e.NewValue;

            if (!string.IsNullOrEmpty(radioButton.Text))
            {
                // Null or empty text is skipped; the text is rewritten only when it holds
                // something.
                radioButton.Text = TextBase.RemoveLineBreaks(multiLine, radioButton.Text);
            }

            // Listeners are notified even when the text was empty and left untouched.
            radioButton.m_TextHelper.FireMultiLineChanged();
        }

        private static void OnWordWrapChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var radioButton = (RadioButton)d;

            // If user turns WordWrap to True, automatically turn off AutoSize and AutoStretchFont
            if ((bool)e.NewValue)
            {
                // The stored values of AutoSize and AutoStretchFont are set false so they stay off
                // once WordWrap is on.
                radioButton.AutoSize = false;
                radioButton.AutoStretchFont = false;
            }

            radioButton.m_TextHelper.FireWordWrapChanged();
        }

        /// <summary>
        /// Called when the size of the parent changes; triggers a new layout of this control.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The constraint can depend on the parent's RenderSize, so a parent resize must
            // trigger a new measure.
            this.InvalidateMeasure();
            this.InvalidateArrange();
        }
        #endregion

        #region CoerceCallBack
        private static object OnSizeCoerceValue(DependencyObject dependencyObject, object value)
        {
            var radioButton = (RadioButton)dependencyObject;

            // Sync writes from OnRenderSizeChanged always pass, whatever AutoSize holds.
            if (radioButton.m_HeightWidthSyncing == false)
            {
                if (radioButton.AutoSize && radioButton.IsInitialized)
                {
                    // Returning UnsetValue from a coerce callback rejects the change, so the
                    // previous Width or Height stays. This applies to sets from outside once
                    // AutoSize is on and the control is initialized. Values applied before
                    // IsInitialized, and values written during render-size sync, pass unchanged.
                    return DependencyProperty.UnsetValue;
                }
            }

            return value;
        }

        private static object OnAutoStretchCoerceValue(DependencyObject dependencyObject, object value)
        {
            var radioButton = (RadioButton)dependencyObject;

            // AutoStretchFont is forced off while AutoSize is on. A request made under AutoSize is
            // kept as the stored value but shows as false.
            if (!radioButton.AutoSize)
            {
                return value;
            }
            return false;
        }

        // Defines the WordWrap coercion function
        private static object CoerceWordWrap(DependencyObject dependencyObject, object value)
        {
            var radioButton = (RadioButton)dependencyObject;

            // WordWrap is kept off while AutoSize or AutoStretchFont is on
            if (!radioButton.AutoStretchFont && !radioButton.AutoSize)
            {
                return value;
            }

            return false;
        }

        // Defines the multiline coercion function
        private static object OnMultiLineCoerceValue(DependencyObject dependencyObject, object value)
        {
            var radioButton = (RadioButton)dependencyObject;

            // Only AutoStretchFont suppresses MultiLine; AutoSize has no effect on it.
            if (!radioButton.AutoStretchFont)
            {
                return value;
            }

            return false;
        }
        #endregion

        #region OverridMethods

        protected override Size MeasureOverride(Size constraint)
        {
            var textBlockSize = new Size(0, 0);

            Size constrainSize = this.CalculateConstrainSize(constraint);
            // Padding is recomputed from FontSize on every measure pass, so a Padding set from
            // outside is overwritten.
            this.Padding = CreatePaddingFromFontSize(this.FontSize);

            // Measure the text block
            if (this.InnerTextBlock != null)
            {
                if (this.AutoStretchFont)
                {
                    // Only this local copy is reduced, so the text block margins affect the
                    // font-size calculation and not constrainSize, which was computed above.
                    constraint.Height = constraint.Height - (this.InnerTextBlock.Margin.Top + this.InnerTextBlock.Margin.Bottom);
                    this.FontSize = FontSizeCalculationHelper.CalculateFontSize(this, this.Text, constraint);
                }

                this.InnerTextBlock.Measure(constrainSize);
                textBlockSize = this.InnerTextBlock.DesiredSize;
            }

            if (this.VisualChildrenCount > 0)
            {
                UIElement visualChild = (UIElement)this.GetVisualChild(0);
                if (visualChild != null)
                {
                    visualChild.Measure(constrainSize);
                    // When there is a visual child, its desired size replaces the text block's, so
                    // the template root decides the measured size.
                    textBlockSize = visualChild.DesiredSize;
                }
            }

            // IsResizing keeps the previous DesiredSize, so measuring during a resize does not
            // change the control's size.
            return this.IsResizing ? this.DesiredSize : textBlockSize;
        }

        /// <summary>
        /// When overridden in a derived class, positions child elements and determines a size for a <see cref="T:System.Windows.FrameworkElement" /> derived class.
        /// </summary>
        /// <param name="arrangeBounds">The final area within the parent that this object should use to arrange itself and its children.</param>
        /// <returns>The actual size that is used after the element is arranged in layout.</returns>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            // Arrange text block
            if (this.InnerTextBlock != null)
            {
                // The text block is arranged at the origin at its own desired size, independent of
                // arrangeBounds.
                this.InnerTextBlock.Arrange(new Rect(new Point(0, 0), this.InnerTextBlock.DesiredSize));
            }

            if (this.VisualChildrenCount > 0)
            {
                UIElement visualChild = (UIElement)this.GetVisualChild(0);
                if (visualChild != null)
                {
                    // Under AutoSize the child gets only its desired size and the returned size
                    // ignores any extra space offered by the parent.
                    Size finalSize = this.AutoSize ? visualChild.DesiredSize : arrangeBounds;
                    visualChild.Arrange(new Rect(finalSize));
                    return finalSize;
                }
            }

            return base.ArrangeOverride(arrangeBounds);
        }

        /// <summary>
        /// Release the resources used by this control
        /// </summary>
        protected virtual void Dispose()
        {
            // Unhooking here and setting m_UnloadCalled stops OnVisualParentChanged from
            // re-subscribing after disposal.
            if (this.Parent != null)
            {
                ((FrameworkElement)this.Parent).SizeChanged -= this.OnSizeChanged;
            }

            this.m_UnloadCalled = true;
        }
        #endregion

        /// <summary>
        /// Gets the padding given a font size
        /// </summary>
        /// <param name="fontSize">font size</param>
        /// <returns>padding</returns>
        internal static Thickness CreatePaddingFromFontSize(double fontSize)
        {
            // Horizontal padding is a quarter of the font size on each side, plus one unit at the
            // bottom; FontSize 20 gives (5, 0, 5, 1).
            return new Thickness(fontSize / 4.0, 0, fontSize / 4.0, 1.0);
        }

        /// <summary>
        /// Returns the constrained size of the textblock so that it only measures area other
        /// than padding
        /// </summary>
        /// <param name="control">container control</param>
        /// <param name="originalSize">original size</param>
        /// <returns>constrained top-level control size</returns>
        private Size Measure(Control control, Size originalSize)
        {
            Size constraint = new Size(originalSize.Width, originalSize.Height);
            // This overload only computes a size; it measures nothing. Width 100 with padding 5
            // and 5 gives 90, and padding wider than the size clamps to 0.
            constraint.Width = Math.Max(originalSize.Width - control.Padding.Left - control.Padding.Right, 0.0);
            constraint.Height = Math.Max(originalSize.Height - control.Padding.Top - control.Padding.Bottom, 0.0);
            return constraint;
        }

        /// <summary>
        /// Calculates the constrain size for the textblock. Takes into consideration the
        /// wordwrap and the autosize parameters.
        /// </summary>
        /// <param name="controlWidth">control constrain size</param>
        /// <returns>Textblock constrain size</returns>
        private Size CalculateConstrainSize(Size controlWidth)
        {
            Size constraint;
            // Order sets precedence. A Control parent bounds the text regardless of AutoSize or
            // WordWrap, AutoSize comes next, and WordWrap only applies when neither holds.
            if (this.IsInControlContainer)
            {
                Control parent = (Control)this.Parent;

                // Use the parent's render size without its padding
                constraint = this.Measure(parent, parent.RenderSize);
            }
            else if (this.AutoSize)
            {
                // The same ResourceLoader value is used for both dimensions, so under AutoSize the
                // text is measured against that fixed bound, not against the layout constraint.
                constraint = new Size(ResourceLoader.GetDouble(5), ResourceLoader.GetDouble(5));
            }
            else if (this.WordWrap)
            {
                // Width and Height are NaN when unset; the layout constraint is used in their
                // place.
                constraint = new Size(
                    double.IsNaN(this.Width) ? controlWidth.Width : this.Width,
                    double.IsNaN(this.Height) ? controlWidth.Height : this.Height);
            }
            else
            {
                // While IsResizing, the last measured size is reused so the text does not pull the
                // control back to its content size.
                constraint = this.IsResizing ? this.DesiredSize : controlWidth;
            }

            return constraint;
        }

        /// <summary>
        /// Sets value the Background Property from TextItem Interface
        /// Not supported in other controls.
        /// </summary>
        Brush ITextItem.Background
        {
            set { var dummy = value; }
        }

        /// <summary>
        /// Sets value the Foreground Property from TextItem Interface
        /// Not supported in other controls.
        /// </summary>
        Brush ITextItem.Foreground
        {
            set { var dummy = value; }
        }

        /// <summary>
        /// Gets/Sets Boolean value indicating if the Text is to be multiline or not.
        /// </summary>
        bool ITextItem.MultiLine
        {
            [DebuggerStepThrough]
            get
            {
                return this.MultiLine;
            }

            [DebuggerStepThrough]
            set
            {
                this.MultiLine = value;
            }
        }

        /// <summary>
        /// Gets/Sets String representing the Text of the control.
        /// </summary>
        string ITextItem.Text
        {
            [DebuggerStepThrough]
            get
            {
                return this.Text;
            }

            [DebuggerStepThrough]
            set
            {
                this.Text = value;
            }
        }

        /// <summary>
        /// Gets/Sets Boolean value indicating if the Text can Wrap around other test when
        /// exceeds the height/Width.
        /// </summary>
        bool ITextItem.WordWrap
        {
            [DebuggerStepThrough]
            get
            {
                return this.WordWrap;
            }

            [DebuggerStepThrough]
            set
            {
                this.WordWrap = value;
            }
        }

        /// <summary>
        /// Gets/Sets a Type <see cref="IFontInfo" /> representing the type of font styling used for the text.
        /// </summary>
        IFontInfo ITextItem.FontInfo
        {
            [DebuggerStepThrough]
            get
            {
                return this.FontInfo;
            }

            [DebuggerStepThrough]
            set
            {
                this.FontInfo = value;
            }
        }

        /// <summary>
        /// Event fire when the font of the text is changed.
        /// </summary>
        event EventHandler ITextItem.FontChanged
        {
            add
            {
                // The ITextItem events are stored on m_TextHelper, which raises them through its
                // Fire methods.
                this.m_TextHelper.FontChanged += value;
            }

            remove
            {
                this.m_TextHelper.FontChanged -= value;
            }
        }

        /// <summary>
        /// Event fire when the Alignment of the font is changed.
        /// </summary>
        event EventHandler ITextItem.AlignChanged
        {
            add
            {
                this.m_TextHelper.AlignChanged += value;
            }

            remove
            {
                this.m_TextHelper.AlignChanged -= value;
            }
        }

        /// <summary>
        /// Event fire when the multiline is changed.
        /// </summary>
        event EventHandler ITextItem.MultiLineChanged
        {
            add
            {
                this.m_TextHelper.MultiLineChanged += value;
            }
            remove
            {
                this.m_TextHelper.MultiLineChanged -= value;
            }
        }

        /// <summary>
        /// Event fire when the wordwrap is changed.
        /// </summary>
        event EventHandler ITextItem.WordWrapChanged
        {
            add
            {
                this.m_TextHelper.WordWrapChanged += value;
            }

            remove
            {
                this.m_TextHelper.WordWrapChanged -= value;
            }
        }

        /// <summary>
        /// Event fire when the text changes.
        /// </summary>
        event EventHandler ITextItem.TextChanged
        {
            add
            {
                this.m_TextHelper.TextChanged += value;
            }

            remove
            {
                this.m_TextHelper.TextChanged -= value;
            }
        }

        /// <summary>
        /// Gets/Sets the Text alignment within the control, using the
        /// <see cref="System.Windows.HorizontalAlignment" /> type.
        /// </summary>
        /// <value>An instance of the <see cref="System.Windows.HorizontalAlignment" /> type.</value>
        HorizontalAlignment ITextAlignmentItem.TextHorizontalAlignment
        {
            [DebuggerStepThrough]
            get
            {
                return this.TextHorizontalAlignment;
            }

            [DebuggerStepThrough]
            set
            {
                this.TextHorizontalAlignment = value;
            }
        }

        /// <summary>
        /// Gets/Sets the Text alignment within the control, using the
        /// <see cref="System.Windows.VerticalAlignment" /> type.
        /// </summary>
        /// <value>An instance of the <see cref="System.Windows.VerticalAlignment" /> type.</value>
        VerticalAlignment ITextAlignmentItem.TextVerticalAlignment
        {
            [DebuggerStepThrough]
            get
            {
                return this.TextVerticalAlignment;
            }

            [DebuggerStepThrough]
            set
            {
                this.TextVerticalAlignment = value;
            }
        }

        /// <summary>
        /// Gets/Sets the various Text properties used by label controls.
        /// </summary>
        bool ILabelItem.AutoSize
        {
            get
            {
                return this.AutoSize;
            }

            set
            {
                this.AutoSize = value;
            }
        }

        /// <summary>
        /// Gets/Sets the various Text properties used by label controls.
        /// </summary>
        bool ILabelItem.AutoStretchFont
        {
            get
            {
                return this.AutoStretchFont;
            }

            set
            {
                this.AutoStretchFont = value;
            }
        }

        #region IDisposable interface

        /// <summary>
        /// Releases the resources used by this control.
        /// </summary>
        void IDisposable.Dispose()
        {
            // This forwards to the protected virtual Dispose so derived controls can extend
            // cleanup.
            this.Dispose();
        }

        #endregion

        #region IFontInitialInfo Members

        /// <summary>
        /// Initial font family used by the control.
        /// </summary>
        FontFamily IFontInitialInfo.InitialFont { get; set; }

        /// <summary>
        /// Initial font size used by the control.
        /// </summary>
        double IFontInitialInfo.InitialFontSize { get; set; }

        #endregion
    }
}
