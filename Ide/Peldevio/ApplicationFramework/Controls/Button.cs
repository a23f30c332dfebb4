/*
 * Implements a WPF push button for an HMI screen designer that combines a caption, chosen through
 * value-to-text intervals, with a picture symbol, chosen through value-to-symbol intervals. The
 * static constructor registers the dependency properties and their change callbacks. Those
 * callbacks pass text, font, alignment and wrapping changes to a TextHelper, whose events the
 * ITextItem members expose. When the template is applied, the button finds the Symbol and
 * TextBlock inside PART_ContentPresenter, and most symbol members forward to that Symbol, doing
 * nothing or returning null or 0 until it is found. For image export, StateNames lists normal,
 * disabled and pressed states per symbol index, and Render parses one such name, puts the button
 * into that state, waits on the dispatcher, captures a bitmap and then restores the button.
 */
namespace Peldevio.ApplicationFramework.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;

    using Peldevio.ApplicationFramework.Attributes;
    using Core.Component.Api.ComponentModel;
    using Core.Controls.Api;
    using Core.Controls.Api.Attributes;
    using Core.Controls.Api.Configuration;
    using Core.Controls.Api.Mappings;
    using Peldevio.ApplicationFramework.Attributes;
    using Core.Controls.Api.Variations;

    using Peldevio.ApplicationFramework.Attributes;
    using Peldevio.ApplicationFramework.Common.Data;
    using Peldevio.ApplicationFramework.Common.Dynamics;
    using Peldevio.ApplicationFramework.Common.Graphics.Controls;
    using Peldevio.ApplicationFramework.Common.MultiLanguage;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;

    using Logic;
    using Symbol;

    // Button that carries its own text and picture properties in addition to the inherited
    // content. The attributes connect it to ribbon panels, property pages, a designer helper, a
    // script adapter and the listed event and property name mappings. Many of them name types by
    // string, so those types are resolved at run time and renaming one is not caught by the
    // compiler.
    [NonRenderableTemplatePart("m_Text")]
    [FillProperty("Background")]
    [StrokeProperty("BorderBrush")]
    [RibbonDefaultContext("General")]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.Button.ButtonPictureViewModel, ControlsIde", SortOrder = 1)]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.Button.ButtonPictureAlignmentViewModel, ControlsIde", SortOrder = 2)]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.StyleViewModel, ControlsIde", SortOrder = 3)]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.Button.ButtonTextViewModel, ControlsIde", SortOrder = 4)]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.TextAlignmentViewModel, ControlsIde", SortOrder = 5)]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.VisibilityViewModel, ControlsIde", SortOrder = 6)]
    [PropertyPage("Peldevio.ApplicationFramework.Controls.RibbonContent.PropertyPages.ButtonTextPropertyPage, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "ButtonTextPropertyPageTitle")]
    [PropertyPage("Peldevio.ApplicationFramework.Controls.RibbonContent.PropertyPages.ButtonImagePropertyPage, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "ButtonImagePropertyPageTitle", ShowApplyButton = true)]
    [PeldevioCategoryOrder("PropertyCategory_Text", 0)]
    [PeldevioCategoryOrder("PropertyCategory_Picture", 1)]
    [MappedCFEvent("MouseEnter", "MouseEnter")]
    [MappedCFEvent("MouseLeave", "MouseLeave")]
    [MappedCFEvent("PreviewMouseUp", "MouseUp")]
    [MappedCFEvent("PreviewMouseDown", "MouseDown")]
    [MappedCFEvent("Click", "Click")]
    [MappedCFProperty("FontSize", "FontSizePixels")]
    [MappedCFProperty("FontWeight", "Bold")]
    [MappedCFProperty("FontStyle", "Italic")]
    [MappedCFProperty("Visibility", "Visible")]
    [MappedCFProperty("IsEnabled", "Enabled")]
    [MappedCFType(typeof(Controls.Button))]
    [ScriptAdapter(typeof(Peldevio.ApplicationFramework.Controls.Script.ButtonAdapter))]
    [ControlsDesignerHelper("Peldevio.ApplicationFramework.Controls.Designer.ButtonDesigner, ControlsIde")]
    [HelpID("objects.html#button-object")]
    [HotSpot(AdornerTypeString = "Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners.ButtonHotSpotAdorner, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
    [ControlMetadata(typeof(Button), DisplayName = "ButtonObject", FontIconUniCodeCharacter = "\U000F07BD", GroupName = "ObjectsGalleryGroupNameHmiControls", DefaultWidth = 100, DefaultHeight = 30, Priority = 11, IsKeyPanelType = true)]
    [TemplatePart(Name = "PART_ContentPresenter", Type = typeof(ContentPresenter))]
    [DefaultProperty("Value")]
    [SymbolPickerState(IsSupportingComponentLibrary = true, IsSupportingBrowseFile = true, IsSupportingClearSymbol = true, IsSupportingProjectPictures = true)]
    [SupportsSaveVariation(supportsSaveVariation: true)]
    public partial class Button : System.Windows.Controls.Button, ITextItem, ITextAlignmentItem, IMultiSymbolButton, IMultiSymbol, ISymbol, INotifyPropertyChanged, IRenderableState, IRenderable, ISupportStringIntervals, ISubItems, ISubItemsBase, IParentContainer, IDisplayName, ISupportsTransparency, IFontInitialInfo
    {
        /// <summary>
        /// Runs once, before the first Button is created or any static member is used. It registers
        /// every Button-specific dependency property and the TextValueChanged routed event; the
        /// instance constructor and the property wrappers rely on these identifiers already being
        /// assigned.
        /// </summary>
        static Button()
        {
            // Points the default style key at Button itself, so the theme style keyed by this type
            // is used instead of the base System.Windows.Controls.Button style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Button), new FrameworkPropertyMetadata(typeof(Button)));

            // Default picture width and height. Text and image margins both default to a twentieth
            // of it, so a new button has a 50 by 50 picture area and a uniform 2.5 pixel margin.
            const double defaultImageDimension = 50.0;
            FrameworkPropertyMetadata frameworkPropertyMetadata;

            // Text properties.
            TextProperty =
                DependencyProperty.Register(
                    "Text",
                    typeof(string),
                    typeof(Button),
                    new FrameworkPropertyMetadata(
                        default(string), 
                        FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender,
                        OnTextChanged));

            // The callback rewrites Text before it notifies the helper. The metadata also
            // invalidates measure, arrange and render because switching lines on or off can change
            // the caption's size.
            MultiLineProperty =
                DependencyProperty.Register(
                    "MultiLine",
                    typeof(bool),
                    typeof(Button),
                    new FrameworkPropertyMetadata(
                        false,
                        FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender,
                        OnMultiLineChanged));

            // WordWrap has no layout flags of its own; its callback only raises the helper's
            // WordWrapChanged event.
            WordWrapProperty =
                 DependencyProperty.Register(
                     "WordWrap",
                     typeof(bool),
                     typeof(Button),
                     new FrameworkPropertyMetadata(
                         false,
                         OnWordWrapChanged));

            // Takes over the Inline text decorations property and attaches OnFontChanged, so
            // decoration changes are reported like font changes. The constructor gives each button
            // its own empty collection instead of the shared metadata default instance.
            TextDecorationsProperty =
                Inline.TextDecorationsProperty.AddOwner(
                    typeof(Button),
                    new FrameworkPropertyMetadata(
                        new TextDecorationCollection(),
                        FrameworkPropertyMetadataOptions.AffectsRender,
                        OnFontChanged));

            // These five properties keep their framework defaults but gain OnFontChanged, so a
            // change to foreground, family, size, weight or style raises the text helper's
            // FontChanged event.
            ForegroundProperty.OverrideMetadata(typeof(Button), new FrameworkPropertyMetadata(ForegroundProperty.DefaultMetadata.DefaultValue, OnFontChanged));
            FontFamilyProperty.OverrideMetadata(typeof(Button), new FrameworkPropertyMetadata(FontFamilyProperty.DefaultMetadata.DefaultValue, OnFontChanged));
            FontSizeProperty.OverrideMetadata(typeof(Button), new FrameworkPropertyMetadata(FontSizeProperty.DefaultMetadata.DefaultValue, OnFontChanged));
            FontWeightProperty.OverrideMetadata(typeof(Button), new FrameworkPropertyMetadata(FontWeightProperty.DefaultMetadata.DefaultValue, OnFontChanged));
            FontStyleProperty.OverrideMetadata(typeof(Button), new FrameworkPropertyMetadata(FontStyleProperty.DefaultMetadata.DefaultValue, OnFontChanged));

            // Text align properties.
            TextHorizontalAlignmentProperty =
                DependencyProperty.Register(
                    "TextHorizontalAlignment",
                    typeof(HorizontalAlignment),
                    typeof(Button),
                    new FrameworkPropertyMetadata(
                        HorizontalAlignment.Center,
                        OnAlignPropertyChanged));

            // Both text alignment properties use OnAlignPropertyChanged, which only raises the
            // helper's AlignChanged event; both default to centred text.
            TextVerticalAlignmentProperty =
                DependencyProperty.Register(
                    "TextVerticalAlignment",
                    typeof(VerticalAlignment),
                    typeof(Button),
                    new FrameworkPropertyMetadata(
                        VerticalAlignment.Center,
                        OnAlignPropertyChanged));

            // Affects arrange and render but has no change callback, so unlike the alignments it
            // raises no text-helper event.
            TextMarginProperty =
                DependencyProperty.Register(
                    "TextMargin",
                    typeof(Thickness),
                    typeof(Button),
                    new FrameworkPropertyMetadata(
                        new Thickness(defaultImageDimension / 20),
                        FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

            // Border's CornerRadius property added to Button with a zero default. Its local value
            // is cleared whenever ButtonAppearance is coerced; see CoerceButtonAppearanceProperty.
            CornerRadiusProperty = Border.CornerRadiusProperty.AddOwner(
                typeof(Button),
                frameworkPropertyMetadata = new FrameworkPropertyMetadata(
                    new CornerRadius(0, 0, 0, 0)));

            // Shares RenderableControl's Transparent property identifier. On Button it is a
            // Visibility that defaults to Visible and only invalidates render.
            TransparentProperty = Peldevio.ApplicationFramework.Controls.Controls.RenderableControl.TransparentProperty.AddOwner(
                 typeof(Button),
                 frameworkPropertyMetadata = new FrameworkPropertyMetadata(
                    Visibility.Visible,
                    FrameworkPropertyMetadataOptions.AffectsRender));

            // Content alignment is forced to Stretch. The coerce callbacks ignore the requested
            // value, so setting HorizontalContentAlignment or VerticalContentAlignment has no
            // effect and the presenter always fills the button. The text and image alignment
            // properties place the content inside it.
            HorizontalContentAlignmentProperty.OverrideMetadata(typeof(Button), new FrameworkPropertyMetadata(HorizontalAlignment.Stretch, null, CoerceHorizontalAlignment));
            VerticalContentAlignmentProperty.OverrideMetadata(typeof(Button), new FrameworkPropertyMetadata(VerticalAlignment.Stretch, null, CoerceVerticalAlignment));
            // Every button starts with a one-pixel black border unless a style or local value
            // overrides it.
            BorderThicknessProperty.OverrideMetadata(typeof(Button), new FrameworkPropertyMetadata(new Thickness(1, 1, 1, 1)));
            BorderBrushProperty.OverrideMetadata(typeof(Button), new FrameworkPropertyMetadata(Brushes.Black));

            // Symbol properties.
            ImageHorizontalAlignmentProperty =
                DependencyProperty.Register(
                    "ImageHorizontalAlignment",
                    typeof(HorizontalAlignment),
                    typeof(Button),
                    new FrameworkPropertyMetadata(
                        HorizontalAlignment.Center,
                        FrameworkPropertyMetadataOptions.AffectsRender));

            // These picture properties register no change callbacks. Changing them only marks
            // arrange or render as invalid and raises no event.
            ImageVerticalAlignmentProperty =
                DependencyProperty.Register(
                    "ImageVerticalAlignment",
                    typeof(VerticalAlignment),
                    typeof(Button),
                    new FrameworkPropertyMetadata(
                        VerticalAlignment.Center,
                        FrameworkPropertyMetadataOptions.AffectsRender));

            ImageMarginProperty =
                DependencyProperty.Register(
                    "ImageMargin",
                    typeof(Thickness),
                    typeof(Button),
                    new FrameworkPropertyMetadata(
                        new Thickness(defaultImageDimension / 20),
                        FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

            // No validate or coerce callback is given, so any double, including negative values or
            // NaN, is stored as set.
            ImageWidthProperty =
                DependencyProperty.Register(
                    "ImageWidth",
                    typeof(double),
                    typeof(Button),
                    new FrameworkPropertyMetadata(
                        defaultImageDimension,
                        FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

            ImageHeightProperty =
                DependencyProperty.Register(
                    "ImageHeight",
                    typeof(double),
                    typeof(Button),
                    new FrameworkPropertyMetadata(
                        defaultImageDimension, 
                        FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

            ImageStretchProperty =
                DependencyProperty.Register(
                    "ImageStretch",
                    typeof(bool),
                    typeof(Button),
                    new FrameworkPropertyMetadata(
                        false,
                        FrameworkPropertyMetadataOptions.AffectsRender));

            // Defaults to true and has no layout flags or callback; IMultiSymbol.LockAspectRatio
            // reads and writes it.
            LockAspectRatioProperty =
                DependencyProperty.Register(
                    "LockAspectRatio",
                    typeof(bool),
                    typeof(Button),
                    new FrameworkPropertyMetadata(
                        true));

            // Dynamics properties.
            ValueProperty = Peldevio.ApplicationFramework.Controls.Controls.Meter.ValueProperty.AddOwner(typeof(Button));

            // Typed as object but defaults to a boxed integer 0, so code that reads it must not
            // assume a string. No change callback is registered for it.
            TextValueProperty =
                DependencyProperty.Register(
                    "TextValue",
                    typeof(object),
                    typeof(Button),
                    new FrameworkPropertyMetadata(
                        0));
                    
            // Assigning a mapper runs OnTextIntervalMapperPropertyChanged, which moves the
            // IntervalsChanged subscription from the old mapper to the new one and hands the new
            // interval list to the synchronizer.
            TextIntervalMapperProperty =
                DependencyProperty.Register(
                    "TextIntervalMapper",
                    typeof(StringIntervalMapper),
                    typeof(Button),
                    new FrameworkPropertyMetadata(
                        null, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender, OnTextIntervalMapperPropertyChanged));

            // The metadata default is null; the constructor replaces it with an empty list for
            // each instance. Each assignment of a new list reaches the synchronizer through
            // OnTextsPropertyChanged, but editing the existing list does not run that callback.
            TextsProperty =
                DependencyProperty.Register(
                    "Texts",
                    typeof(BindingList<string>),
                    typeof(Button),
                    new FrameworkPropertyMetadata(
                        null, OnTextsPropertyChanged));

            // The coerce callback runs on every set or coercion and, as a side effect, clears any
            // local CornerRadius. Picking an appearance therefore drops a custom corner radius
            // back to the style or default value.
            ButtonAppearanceProperty =
                DependencyProperty.Register(
                    "ButtonAppearance",
                    typeof(ButtonAppearanceStyleOptions),
                    typeof(Button),
                    new FrameworkPropertyMetadata(
                        ButtonAppearanceStyleOptions.Default,
                        FrameworkPropertyMetadataOptions.AffectsRender,
                        null,
                        CoerceButtonAppearanceProperty));

            // Picture properties.
            MultiPictureProperty =
                DependencyProperty.Register(
                    "MultiPicture",
                    typeof(bool),
                    typeof(Button),
                    new FrameworkPropertyMetadata(
                        false));

            // Matches an optional one or two underscores, then one of the three state file names,
            // then an optional underscore and symbol index (as StateNameFormat appends it), then an
            // optional dot. The pattern is not anchored, so Match finds the first occurrence
            // anywhere in the path. The three names are inserted unescaped and are read as regex
            // syntax.
            SymbolFileRegex = new Regex(
                string.Format(@"_?_?({0}|{1}|{2})(?:_(?<{3}>\d+))?\.?",
                    NormalImageFile,
                    PressedImageFile,
                    DisabledImageFile,
                    SymbolIndexGroupName),
                RegexOptions.Compiled);

            // Bubbling routed event that carries the old and new values as objects.
            // FireTextValueChanged raises it on this button, and ancestors can handle it as it
            // bubbles.
            TextValueChangedEvent = EventManager.RegisterRoutedEvent(
                "TextValueChanged",
                RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<object>), 
                typeof(Button));
        }

        /// <summary>
        /// Order matters here. textHelper must exist before TextDecorations is assigned, because
        /// that assignment runs OnFontChanged. Texts is assigned before TextIntervalMapper, so the
        /// synchronizer receives the text list before the interval list. propertyChangedHelper is
        /// created after these assignments, and none of their callbacks use it.
        /// </summary>
        public Button()
        {
            // Attached once per instance to swallow Tab and Enter; see OnPreviewKeyDown.
            PreviewKeyDown += OnPreviewKeyDown;

            textHelper = new TextHelper(this);
            // Each button starts with its own empty symbol mapper. SymbolIntervals,
            // HasMultiSymbolItem, StateNames and the hash code all read its Intervals directly.
            symbolImageIntervalMapper = new SymbolIntervalMapper();

            // These set the button's own placement inside its parent, not the content alignment,
            // which is coerced to Stretch.
            HorizontalAlignment = HorizontalAlignment.Center;
            VerticalAlignment = VerticalAlignment.Center;
            TextDecorations = new System.Windows.TextDecorationCollection();

            Texts = new BindingList<string>();

            // Assigning runs OnTextIntervalMapperPropertyChanged, which subscribes to the mapper's
            // IntervalsChanged and makes this button its Owner.
            TextIntervalMapper = new StringIntervalMapper(this);

            propertyChangedHelper = new NotifyPropertyChangedHelper(this);

            // Applies the default button style by name through the helper that the ControlHelper
            // property creates on first use.
            ControlHelper.SetStyle(this, StyleHelper.DefaultButtonStyleName);
        }

        public static readonly DependencyProperty ImageHorizontalAlignmentProperty;
        public static readonly DependencyProperty ImageVerticalAlignmentProperty;
        public static readonly DependencyProperty ImageMarginProperty;
        public static readonly DependencyProperty ImageWidthProperty;
        public static readonly DependencyProperty ImageHeightProperty;
        public static readonly DependencyProperty ImageStretchProperty;
        public static readonly DependencyProperty TextProperty;
        public static readonly DependencyProperty MultiLineProperty;
        public static readonly DependencyProperty WordWrapProperty;
        public static readonly DependencyProperty TextDecorationsProperty;
        public static readonly DependencyProperty LockAspectRatioProperty;
        public static readonly DependencyProperty TextHorizontalAlignmentProperty;
        public static readonly DependencyProperty TextVerticalAlignmentProperty;
        public static readonly DependencyProperty TextMarginProperty;
        public static readonly DependencyProperty CornerRadiusProperty;
        public static readonly DependencyProperty TransparentProperty;
        public static readonly DependencyProperty ButtonAppearanceProperty;
        public static readonly DependencyProperty ValueProperty;
        public static readonly DependencyProperty TextValueProperty;
        public static readonly DependencyProperty TextIntervalMapperProperty;
        public static readonly DependencyProperty TextsProperty;
        public static readonly DependencyProperty PictureTransparentProperty;
        public static readonly DependencyProperty MultiPictureProperty;

        public static readonly RoutedEvent TextValueChangedEvent;

        /// <summary>
        /// Compiled regex shared by all buttons and built in the static constructor;
        /// GetSymbolInformations is the member that matches with it.
        /// </summary>
        private static readonly Regex SymbolFileRegex;

        private readonly TextHelper textHelper;
        private readonly NotifyPropertyChangedHelper propertyChangedHelper;
        private bool symbolTransparent;
        /// <summary>
        /// The Symbol found in the template by OnApplyTemplate. The IMultiSymbol and ISymbol
        /// forwarding members return early while it is null.
        /// </summary>
        private Symbol.Symbol internalSymbol;
        /// <summary>
        /// The TextBlock found in the template. TextWidth and TextHeight report 0, and the interval
        /// refresh is skipped, while it is null.
        /// </summary>
        private TextBlock m_TextBlock;
        private RenderableControlHelper renderableControlHelper;

        /// <summary>
        /// Created on first access. The Texts and TextIntervalMapper callbacks both write into this
        /// one instance, one setting its Texts and the other its Intervals, so it holds the current
        /// text list and the current interval list together.
        /// </summary>
        private IntervalsSynchronizer<StringInterval> IntervalsSynchronizer
        {
            get { return intervalsSynchronizer ?? (intervalsSynchronizer = new IntervalsSynchronizer<StringInterval>()); }
        }
        private IntervalsSynchronizer<StringInterval> intervalsSynchronizer;

        /// <summary>
        /// Lazily creates the single RenderableControlHelper, which the constructor uses to set the
        /// style and Render uses to capture bitmaps.
        /// </summary>
        private RenderableControlHelper ControlHelper
        {
            get
            {
                if (renderableControlHelper == null)
                {
                    renderableControlHelper = new RenderableControlHelper();
                }

                return renderableControlHelper;
            }
        }

        /// <summary>
        /// Group names for the DependentPropertyGroup attributes. Text, TextIntervalMapper, Texts
        /// and TextValue form one group; Value, SymbolName, SymbolIntervalMapper and MultiPicture
        /// form the other.
        /// </summary>
        private const string TextIntervalsGroup = "TextIntervalsGroup";
        private const string SymbolIntervalsGroup = "SymbolIntervalsGroup";

        #region Button Appearance

        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_ButtonAppearance")]
        [PeldevioPropertyOrder(30)]
        public ButtonAppearanceStyleOptions ButtonAppearance
        {
            get { return (ButtonAppearanceStyleOptions)GetValue(ButtonAppearanceProperty); }
            set { SetValue(ButtonAppearanceProperty, value); }
        }


        [Browsable(false)]
        public bool StyleSupportAppearance
        {
            get
            {
                // The conditional operator binds more loosely than ||. The result is false when
                // the style is the default button style or its name equals the HMI default style
                // name, and true for any other style. string.Compare here is case-sensitive and
                // culture-aware.
                return IsDefaultButtonStyle || string.Compare(StyleName, StringConstants.DefaultStyleNameOfHmiControl) == 0 ? false : true;
            }
        }
        #endregion

        /// <summary>
        /// apply the ControlTemplate
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Template parts are looked up each time a template is applied. If
            // PART_ContentPresenter is missing, internalSymbol and m_TextBlock keep whatever they
            // held before.
            var contentPresenter = GetTemplateChild("PART_ContentPresenter") as ContentPresenter;
            if (contentPresenter != null)
            {
                #region symbol : for loading part
                // Makes the presenter build its own content now, so the Symbol and TextBlock
                // already exist in the visual tree when FindVisual searches it.
                contentPresenter.ApplyTemplate();

                // The field is passed by ref so the helper can fill it with the Symbol it finds
                // below the presenter.
                ElementHelper.FindVisual(contentPresenter, ref internalSymbol);

                if (internalSymbol != null)
                {
                    // Shows the first symbol item and resets the image size as soon as the symbol
                    // is available.
                    SetCurrentSymbolItem(0);

                    INotifyPropertyChanged notifyingSymbol = internalSymbol;
                    if (notifyingSymbol != null)
                    {
                        // Passes the symbol's property notifications to this button's own
                        // PropertyChanged listeners through OnPropertyChanged.
                        notifyingSymbol.PropertyChanged += OnPropertyChanged;
                    }
                }
                #endregion

                #region text : find the text block of the template
                ElementHelper.FindVisual(contentPresenter, ref m_TextBlock);
                #endregion
            }

            // Removes the keyboard focus rectangle that WPF would otherwise draw around the
            // focused button.
            FocusVisualStyle = null;

            base.OnApplyTemplate();
        }

        /// <summary>
        /// when end initializing, update or set some properties
        /// </summary>
        public override void EndInit()
        {
            // Reapplies the current Text as the mapper's default once initialization ends. This
            // covers the case where TextIntervalMapper was assigned after Text during loading,
            // when OnTextChanged had written the text into the earlier mapper.
            OnDefaultValueChanged(Text);

            base.EndInit();
        }

        /// <summary>
        /// event handler when size changing
        /// </summary>
        /// <param name="sizeInfo">SizeChangedInfo</param>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // 設定當控制項大小改變時 symbol 會跟著大小變動
            internalSymbol.ResetInternalImageSize();

            // The symbol's internal image size is reset before the base class handles the new
            // size, and UpdateSize runs after it, so the symbol is sized against the new render
            // size.
            base.OnRenderSizeChanged(sizeInfo);
            internalSymbol.UpdateSize();
        }
   

        /// <summary>
        /// user can change style through this property
        /// </summary>
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_StyleName")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.StyleNameEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string StyleName
        {
            // Reads the name of the style currently applied. The property is hidden from designer
            // serialization, so the style is not persisted through it.
            get { return StyleHelper.GetCurrentButtonStyle(this); }
            set
            {
                // Resolves the resource name for the requested style name, loads that style from
                // the resources and applies it to this button.
                var styleResourceName = StyleHelper.GetStyleResourceName(value);

                var style = StyleHelper.LoadStyleFromResource(this, styleResourceName);
                StyleHelper.SetStyleOnElement(this, style);
            }
        }

        [Browsable(false)]
        public virtual string[] StyleNames
        {
            get { return GetStyleNamesOfLibrary(); }
        }

        private string[] GetStyleNamesOfLibrary()
        {
            // Lists the style names found in the resources for this control's type and drops the
            // entry named Generic.
            return StyleHelper.GetStylesFromResource(this.GetType(), true).Where(m => m != "Generic").ToArray();
        }

        #region Alignment

        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_CornerRadius")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        #endregion

        #region Symbol properties

        /// <summary>Gets or sets a value indicating whether the image is to be stretched to fill.</summary>
        [Category("PropertyCategory_Picture")]
        [DisplayName("Property_PictureStretch")]
        [PeldevioPropertyOrder(67)]
        [IsBindable]
        public bool ImageStretch
        {
            get { return (bool)GetValue(ImageStretchProperty); }
            set { SetValue(ImageStretchProperty, value); }
        }

        [Category("PropertyCategory_Picture")]
        [DisplayName("Property_PictureHorizontalAlignment")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.PictureHorizontalAlignmentEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PeldevioPropertyOrder(65)]
        public HorizontalAlignment ImageHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(ImageHorizontalAlignmentProperty); }
            set { SetValue(ImageHorizontalAlignmentProperty, value); }
        }

        [Category("PropertyCategory_Picture")]
        [DisplayName("Property_PictureVerticalAlignment")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.PictureVerticalAlignmentEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PeldevioPropertyOrder(66)]
        public VerticalAlignment ImageVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(ImageVerticalAlignmentProperty); }
            set { SetValue(ImageVerticalAlignmentProperty, value); }
        }

        [Category("PropertyCategory_Picture")]
        [DisplayName("Property_PictureWidth")]
        [PeldevioPropertyOrder(61)]
        [IsBindable]
        public double ImageWidth
        {
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        [Category("PropertyCategory_Picture")]
        [DisplayName("Property_PictureHeight")]
        [PeldevioPropertyOrder(62)]
        [IsBindable]
        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        [Category("PropertyCategory_Picture")]
        [PeldevioPropertyOrder(63)]
        [DisplayName("Property_PictureMargin")]
        public Thickness ImageMargin
        {
            get { return (Thickness)GetValue(ImageMarginProperty); }
            set { SetValue(ImageMarginProperty, value); }
        }

        #endregion

        #region Text properties

        [Category("PropertyCategory_Text")]
        [DisplayName("Property_Text")]
        [PeldevioPropertyOrder(49)]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.MultiLineTextTextsEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [Localizable(true)]
        [DependentPropertyGroup(GroupName = TextIntervalsGroup)]
        public string Text
        {
            // Each change runs OnTextChanged, which raises TextChanged on the helper and copies
            // the new text into TextIntervalMapper.DefaultValue.
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        [Category("PropertyCategory_Text")]
        [DisplayName("Property_MultiLine")]
        [PeldevioPropertyOrder(56)]
        [Bindable(false)]
        public bool MultiLine
        {
            get { return (bool)GetValue(MultiLineProperty); }
            set { SetValue(MultiLineProperty, value); }
        }

        [Category("PropertyCategory_Text")]
        [DisplayName("Property_WordWrap")]
        [PeldevioPropertyOrder(55)]
        [Bindable(false)]
        public bool WordWrap
        {
            get { return (bool)GetValue(WordWrapProperty); }
            set { SetValue(WordWrapProperty, value); }
        }

        #endregion

        #region Font (Shared)

        [DisplayName("Property_FontInfo")]
        protected virtual IFontInfo FontInfo
        {
            // Font settings are held by the text helper, not by dependency properties of this
            // class. ITextItem.FontInfo goes through this virtual property, so an override affects
            // both paths.
            get { return textHelper.FontInfo; }
            set { textHelper.FontInfo = value; }
        }

        [MappedCFProperty("Underline")]
        public TextDecorationCollection TextDecorations
        {
            get { return (TextDecorationCollection)GetValue(TextDecorationsProperty); }
            set { SetValue(TextDecorationsProperty, value); }
        }

        #endregion

        #region Picture (Shared)
        [Category("PropertyCategory_Picture")]
        [DisplayName("Property_LockAspectRatio")]
        [PeldevioPropertyOrder(68)]
        [IsBindable]
        public bool LockAspectRatio
        {
            get { return (bool)GetValue(LockAspectRatioProperty); }
            set { SetValue(LockAspectRatioProperty, value); }
        }
        #endregion

        #region Text Alignment (Shared)

        [Category("PropertyCategory_Text")]
        [DisplayName("Property_TextHorizontalAlignment")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.TextHorizontalAlignmentEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PeldevioPropertyOrder(58)]
        public HorizontalAlignment TextHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(TextHorizontalAlignmentProperty); }
            set { SetValue(TextHorizontalAlignmentProperty, value); }
        }

        [Category("PropertyCategory_Text")]
        [DisplayName("Property_TextVerticalAlignment")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.TextVerticalAlignmentEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PeldevioPropertyOrder(59)]
        public VerticalAlignment TextVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(TextVerticalAlignmentProperty); }
            set { SetValue(TextVerticalAlignmentProperty, value); }
        }

        [Category("PropertyCategory_Text")]
        [DisplayName("Property_TextMargin")]
        [PeldevioPropertyOrder(57)]
        public Thickness TextMargin
        {
            get { return (Thickness)GetValue(TextMarginProperty); }
            set { SetValue(TextMarginProperty, value); }
        }

        #endregion

        #region Dynamics properties

        /// <summary>
        /// define the intervals of string to deal with the value defined by user.
        /// </summary>
        [ComplexDefaultValue]
        [DependentPropertyGroup(GroupName = TextIntervalsGroup)]
        public StringIntervalMapper TextIntervalMapper
        {
            get { return (StringIntervalMapper)GetValue(TextIntervalMapperProperty); }
            set { SetValue(TextIntervalMapperProperty, value); }
        }

        /// <summary>
        /// These two flags are plain fields with no change notification. Their starting values,
        /// false and true, match their DefaultValue attributes, so designers treat untouched values
        /// as defaults.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public virtual bool RequiresTransparency
        {
            get { return this.requiresTransparency; }
            set { this.requiresTransparency = value; }
        }
        private bool requiresTransparency;

        [Browsable(false)]
        [DefaultValue(true)]
        public virtual bool ForceTransparency
        {
            get { return forceTransparency; }
            set { forceTransparency = value; }
        }
        private bool forceTransparency = true;

        /// <summary>
        /// Follows the designer ShouldSerialize convention: the mapper is persisted only when it
        /// exists and has at least one interval.
        /// </summary>
        public bool ShouldSerializeTextIntervalMapper()
        {
            return TextIntervalMapper != null &&
                TextIntervalMapper.Intervals != null &&
                TextIntervalMapper.Intervals.Count > 0;
        }

        /// <summary>
        /// Replaces the mapper with a new one owned by this button only when there is nothing to
        /// serialize, that is, a null mapper or one without intervals. A mapper that has intervals
        /// is left as it is.
        /// </summary>
        public void ResetTextIntervalMapper()
        {
            if (!ShouldSerializeTextIntervalMapper())
            {
                TextIntervalMapper = new StringIntervalMapper(this);
            }
        }

        [Localizable(true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [BindingIsNotDynamics]
        [MultiTextProperty("TextIntervalMapper")]
        [DependentPropertyGroup(GroupName = TextIntervalsGroup, SortOrder = 1)]
        public BindingList<string> Texts
        {
            // Hidden from the property grid and from standard designer serialization. Assigning a
            // new list hands it to the intervals synchronizer.
            get { return (BindingList<string>)GetValue(TextsProperty); }
            set { SetValue(TextsProperty, value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected virtual IList TextIntervals
        {
            // Returns null rather than an empty list when there is no mapper, and
            // ISupportStringIntervals.Intervals passes that null on.
            get { return TextIntervalMapper != null ? TextIntervalMapper.Intervals : null; }
        }

        /// <summary>
        /// Builds routed arguments from the old and new values and raises TextValueChangedEvent on
        /// this button, from where it bubbles. Derived classes can override this to change what is
        /// raised.
        /// </summary>
        protected virtual void FireTextValueChanged(object oldValue, object newValue)
        {
            var eventargs = new RoutedPropertyChangedEventArgs<object>(oldValue, newValue);
            eventargs.RoutedEvent = TextValueChangedEvent;
            this.RaiseEvent(eventargs);
        }

        [MappedCFEvent("TextValueChanged")]
        private event RoutedPropertyChangedEventHandler<object> TextValueChanged
        {
            // Handlers are stored as routed-event handlers, so they also run when the event
            // bubbles up to this button from a child element.
            add { AddHandler(TextValueChangedEvent, value); }
            remove { RemoveHandler(TextValueChangedEvent, value); }
        }

        /// <summary>
        /// user can share dynamics through this property
        /// </summary>
        [DisplayName("Property_TagName")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.DataSourceSelectorEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [DependentPropertyGroup(GroupName = SymbolIntervalsGroup)]
        public object Value
        {
            // Reuses Meter's Value dependency property identifier; Button registers no callback of
            // its own for it.
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        [Browsable(false)]
        [BindingIsNotDynamics]
        [DependentPropertyGroup(GroupName = TextIntervalsGroup)]
        public object TextValue
        {
            get { return GetValue(TextValueProperty); }
            set { SetValue(TextValueProperty, value); }
        }

        [Category("PropertyCategory_Picture")]
        [DisplayName("Property_PictureName")]
        [DefaultValue(null)]
        [PeldevioPropertyOrder(60)]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.ButtonSymbolsEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [DependentPropertyGroup(GroupName = SymbolIntervalsGroup)]
        public virtual string SymbolName
        {
            get { return symbolName; }
            set
            {
                // Returns early when the helper reports no change, so OnSymbolChanged resets the
                // symbol's image size only on a real change, after the notification has been
                // raised.
                if (!propertyChangedHelper.SetAndFirePropertyChanged(() => SymbolName, ref symbolName, value)) return;
                OnSymbolChanged();
            }
        }
        private string symbolName;

        [Browsable(false)]
        [DefaultValue("")]
        [DependentPropertyGroup(GroupName = SymbolIntervalsGroup)]
        public SymbolIntervalMapper SymbolIntervalMapper
        {
            get { return symbolImageIntervalMapper; }
            set
            {
                // Raises PropertyChanged through the helper; the template symbol is not updated
                // here. Null must not be assigned, because SymbolIntervals and the members built
                // on it read the mapper's Intervals directly.
                propertyChangedHelper.SetAndFirePropertyChanged(() => SymbolIntervalMapper, ref symbolImageIntervalMapper, value);
            }
        }
        private SymbolIntervalMapper symbolImageIntervalMapper;

        [Browsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public virtual IBindingList SymbolIntervals
        {
            get { return SymbolIntervalMapper.Intervals; }
        }

        [Browsable(false)]
        public double SymbolHeight
        {
            // Returns 0 before the template supplies a symbol. If the symbol has no height yet,
            // UpdateLayout forces a synchronous layout pass first so the value can be read right
            // after creation; if the height is still 0 after that pass, 0 is returned.
            get
            {
                if (this.internalSymbol == null)
                {
                    return 0;
                }
                    
                if (this.internalSymbol.ActualHeight == 0)
                {
                    this.internalSymbol.UpdateLayout();
                }
                return this.internalSymbol.ActualHeight;
            }
        }

        [Browsable(false)]
        public double SymbolWidth
        {
            // Same approach as SymbolHeight, using ActualWidth.
            get
            {
                if (this.internalSymbol == null)
                {
                    return 0;
                }
                if (this.internalSymbol.ActualWidth == 0)
                {
                    this.internalSymbol.UpdateLayout();
                }
                return this.internalSymbol.ActualWidth;
            }
        }
        #endregion

        [Category("PropertyCategory_Picture")]
        [DisplayName("Property_PictureTransparent")]
        [PeldevioPropertyOrder(64)]
        public bool SymbolTransparent
        {
            get
            {
                return this.symbolTransparent;
            }
            set
            {
                // Kept in a plain field, not a dependency property, so it cannot be the target of
                // a binding or style setter. PropertyChanged fires only when the value actually
                // changes.
                if (this.symbolTransparent == value) return;

                this.symbolTransparent = value;
                propertyChangedHelper.FirePropertyChanged(() => SymbolTransparent);
            }
        }

        [Browsable(false)]
        [TypeConverter(typeof(SizeConverter))]
        [DefaultValue(typeof(Size), "NaN,NaN")]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public Size ImageSize
        {
            // Auto-property without notification; the DefaultValue attribute only tells designers
            // and serializers which value counts as the default.
            get; set;
        }

        [Browsable(false)]
        public double TextWidth
        {
            get
            {
                // Reports the laid-out width of the template TextBlock: 0 until the template
                // supplies one or before it has been laid out.
                if (m_TextBlock == null) return 0;
                return m_TextBlock.ActualWidth;
            }
        }

        [Browsable(false)]
        public double TextHeight
        {
            get
            {
                if (m_TextBlock == null) return 0;
                return m_TextBlock.ActualHeight;
            }
        }

        private static void OnMultiLineChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            Button button = (Button)sender;
            bool multiLine = (bool)e.NewValue;
            // Text is rewritten from TextBase.RemoveLineBreaks using the new flag. If that gives a
            // different string, OnTextChanged runs before MultiLineChanged is raised, so listeners
            // to the latter already see the adjusted text.
            button.Text = Peldevio.ApplicationFramework.Controls.Controls.TextBase.RemoveLineBreaks(multiLine, button.Text);
            button.textHelper.FireMultiLineChanged();
        }

        private static void OnWordWrapChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((Button)sender).textHelper.FireWordWrapChanged();
        }

        private static void OnFontChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((Button)sender).textHelper.FireFontChanged();
        }

        private static void OnTextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var button = (Button)sender;
            // Raises TextChanged first and then writes the new text into the mapper's
            // DefaultValue; a null text is passed through as null.
            button.textHelper.FireTextChanged();
            button.OnDefaultValueChanged((string)e.NewValue);
        }

        private static void OnTextIntervalMapperPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            Button button = (Button)sender;

            // Unsubscribing keeps a replaced mapper from refreshing this button later. The as
            // casts skip a null value on either side.
            var oldMapper = e.OldValue as StringIntervalMapper;
            if (oldMapper != null)
            {
                oldMapper.IntervalsChanged -= button.OnTextIntervalMapperIntervalsChanged;
            }

            var newMapper = e.NewValue as StringIntervalMapper;
            if (newMapper != null)
            {
                newMapper.IntervalsChanged += button.OnTextIntervalMapperIntervalsChanged;
            }

            // Reads the mapper back through the property, which now returns the new value, gives
            // its interval list to the synchronizer and then makes this button its owner.
            button.IntervalsSynchronizer.Intervals = button.TextIntervalMapper.Intervals;

            button.TextIntervalMapper.Owner = button;
        }

        private static void OnTextsPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            Button button = (Button)sender;
            // Only a newly assigned list reaches the synchronizer; changes made inside the list do
            // not call this.
            button.IntervalsSynchronizer.Texts = button.Texts;
        }

        private void OnTextIntervalMapperIntervalsChanged(object sender, EventArgs e)
        {
            // Does nothing before the template's TextBlock is found, or when its Text is not set
            // through a MultiBinding. Otherwise UpdateTarget re-evaluates the MultiBinding, so the
            // caption follows interval edits that change no bound source value themselves.
            if (m_TextBlock != null)
            {
                // update the UI directly
                var bindingExpr = BindingOperations.GetMultiBindingExpression(this.m_TextBlock, TextBlock.TextProperty);
                if (bindingExpr != null)
                {
                    bindingExpr.UpdateTarget();
                }
            }
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // prevent tab & enter key down into Button TextBlock.
            if (e.Key == Key.Tab || e.Key == Key.Enter)
            {
                // Marking the event handled during tunnelling keeps elements further along the
                // route that ignore handled events from processing these keys.
                e.Handled = true;
            }
        }

        private void OnDefaultValueChanged(string newValue)
        {
            // Called from OnTextChanged and EndInit. With no mapper the text is not recorded
            // anywhere else; a mapper assigned later receives it only at EndInit or on the next
            // Text change.
            if (TextIntervalMapper == null)
            {
                return;
            }

            TextIntervalMapper.DefaultValue = newValue;
        }

        /// <summary>
        /// Both coerce callbacks ignore baseValue, so every requested value, whether local or from
        /// a style, becomes Stretch.
        /// </summary>
        private static object CoerceHorizontalAlignment(DependencyObject d, object baseValue)
        {
            return HorizontalAlignment.Stretch;
        }

        private static object CoerceVerticalAlignment(DependencyObject d, object baseValue)
        {
            return VerticalAlignment.Stretch;
        }

        private static object CoerceButtonAppearanceProperty(DependencyObject d, object baseValue)
        {
            // Clearing a value inside a coerce callback is a side effect: it also happens when
            // CoerceValue is called for ButtonAppearance, not only when a new appearance is set.
            // The requested appearance itself is returned unchanged.
            d.ClearValue(CornerRadiusProperty);

            return baseValue;
        }

        private static void OnAlignPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            Button button = (Button)sender;
            button.textHelper.FireAlignChanged();
        }

        #region ISymbol, IRenderable members

        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_Transparent")]
        [DefaultValue(Visibility.Visible)]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.TransparentEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public Visibility Transparent
        {
            get { return (Visibility)GetValue(TransparentProperty); }

            set { SetValue(TransparentProperty, value); }
        }

        [Category("PropertyCategory_Picture")]
        [DisplayName("Property_MultiPicture")]
        [PeldevioPropertyOrder(59)]
        [Bindable(false)]
        [DefaultValue(false)]
        [DependentPropertyGroup(GroupName = SymbolIntervalsGroup)]
        public bool MultiPicture
        {
            get { return (bool)GetValue(MultiPictureProperty); }
            set { SetValue(MultiPictureProperty, value); }
        }

        [Browsable(false)]
        public virtual int VisualPropertiesHashCode
        {
            // Recomputed from scratch by GetHashCodeOfCurrentProperty on every read; nothing is
            // cached.
            get { return GetHashCodeOfCurrentProperty(); }
        }

        #endregion

        #region private methods

        private bool IsDefaultButtonStyle
        {
            // Evaluated from StyleName on every use. Render and StateNames return early when it is
            // true, so the default button style has no renderable states.
            get { return StyleHelper.IsDefaultButtonStyle(StyleName); }
        }

        // Check there is any symbol in item source.
        private bool HasMultiSymbolItem
        {
            get
            {
                // True as soon as the symbol mapper holds at least one interval, whatever the
                // value of MultiPicture.
                return SymbolIntervals.Count > 0;
            }
        }

        /// <summary>
        /// Wait for the dispatcher to render the all visuals.
        /// </summary>
        public void WaitForRenderComplete()
        {
            // The empty delegate is queued at Render priority, so the call returns only after the
            // dispatcher has processed work queued at that priority or higher, such as pending
            // layout and binding updates.
            Dispatcher.Invoke(DispatcherPriority.Render, NullDelegate);
        }

        /// <summary>
        /// Called before each capture in Render so the bitmap reflects the state just set. A loaded
        /// button only needs the dispatcher flushed. Otherwise the button is detached from a Panel
        /// or ItemsControl parent, because an element can have only one logical parent. It is then
        /// hosted in a temporary Border while the dispatcher is flushed, and finally detached and
        /// re-added.
        /// </summary>
        private void WaitForRenderTemplate()
        {
            // A loaded button only needs to wait for rendering.
            if (IsLoaded)
            {
                WaitForRenderComplete();
                return;
            }

            // If button's parent is a Panel then remove it from the visual tree and
            // re-add it so that the button will be force loaded (gets y control template).
            Panel parentPanel = this.Parent as Panel;
            if (parentPanel != null)
            {
                parentPanel.Children.Remove(this);
            }

            // If button's parent is a ItemsControl then remove it from the visual tree and re-add it.
            ItemsControl parentITControl = this.Parent as ItemsControl;
            if (parentITControl != null)
            {
                parentITControl.Items.Remove(this);
            }

            // Re-flow by adding button to a temporary panel to the visual tree.
            var tempPanel = new Border();
            // Setting Border.Child makes the Border the button's logical parent; a parent that is
            // neither a Panel nor an ItemsControl is not detached above.
            tempPanel.Child = this;
            WaitForRenderComplete();
            tempPanel.Child = null;   // un-hook button from temp visual tree.

            // Re-add this Button as a child to its parent.
            if (parentPanel != null)
            {
                // Add appends, so a button that was not last in Children comes back at the end.
                // Its index changes, and with equal ZIndex so does its drawing order among
                // siblings.
                parentPanel.Children.Add(this);
            }

            if (parentITControl != null)
            {
                // Items.Add likewise appends the button to the end of the item list.
                parentITControl.Items.Add(this);
            }

            // A second flush after re-adding lets the original parent lay the button out again
            // before Render captures it.
            WaitForRenderComplete();
        }

        /// <summary>
        /// Empty delegate queued by WaitForRenderComplete; only its place in the dispatcher queue
        /// matters.
        /// </summary>
        private static readonly System.Action NullDelegate = () => { };

        /// <summary>
        /// Produces the bitmap for one state name as listed by StateNames, and returns null for the
        /// default button style. The name is parsed into a state and a symbol index. When symbol
        /// intervals exist, an index selects that symbol and a missing index hides the symbol; both
        /// changes are undone after the capture.
        /// </summary>
        protected virtual BitmapSource Render(string filePath)
        {
            if (this.IsDefaultButtonStyle) return null;

            BitmapSource bitmapSource = null;

            string fileType;
            int symbolIndex;

            GetSymbolInformations(filePath, out fileType, out symbolIndex);

            // Saved so the visibility can be restored after a capture that hid the symbol.
            Visibility symbolVisibility = internalSymbol.Visibility;

            if (HasMultiSymbolItem)
            {
                // Example: a name whose index part is 2 selects symbol item 2, while a name with
                // no index leaves index at -1 and hides the symbol, so the plain button state is
                // captured.
                if (symbolIndex >= 0)
                {
                    SetCurrentSymbolItem(symbolIndex);
                }
                else
                {
                    internalSymbol.Visibility = Visibility.Hidden;
                }
            }

            // A type other than the pressed and disabled names, including the empty type returned
            // when no state name is found, falls to the default branch and renders the button as
            // it currently is.
            switch (fileType)
            {
                case PressedImageFile:
                    // IsPressed has a protected setter inherited from ButtonBase. Setting it lets
                    // pressed-state triggers in the style apply for the capture, and it is cleared
                    // right after.
                    IsPressed = true;
                    WaitForRenderTemplate();
                    bitmapSource = ControlHelper.Render(this);
                    IsPressed = false;

                    break;
                case DisabledImageFile:
                    // To create a disabled BitmapImage, we have to:
                    //  - save the original IsEnabled and Binding
                    //  - set IsEnabled to false so the style will be rendered as disabled
                    //  - render ourselves to a BitmapImage
                    //  - restore binding and IsEnabled

                    var savedBinding = this.GetBindingExpression(IsEnabledProperty);
                    var savedIsEnabled = IsEnabled;

                    IsEnabled = false;

                    try
                    {
                        WaitForRenderTemplate();
                        bitmapSource = ControlHelper.Render(this);
                    }
                    finally
                    {
                        // Restore stuff even if we got any exception.

                        this.IsEnabled = savedIsEnabled;

                        if (savedBinding != null)
                        {
                            // ParentBinding is the original Binding definition, so a new
                            // expression is created from it. Setting it after IsEnabled lets the
                            // bound value take over again.
                            this.SetBinding(IsEnabledProperty, savedBinding.ParentBinding);
                        }
                    }

                    break;
                default:
                    WaitForRenderTemplate();
                    bitmapSource = ControlHelper.Render(this);

                    break;
            }

            // Selects item 0 again and restores the saved visibility. Both happen only when
            // intervals exist, which matches the changes made before the capture.
            if (HasMultiSymbolItem)
            {
                SetCurrentSymbolItem(0);
                internalSymbol.Visibility = symbolVisibility;
            }

            // Flushes once more so the restored state is rendered before the caller continues.
            WaitForRenderComplete();
            
            return bitmapSource;
        }

        /// <summary>
        /// Parses the input symbol file string to get its logical type (normal, pressed or disabled)
        /// and symbol index.
        /// </summary>
        /// <param name="filePath">The input symbol file string</param>
        /// <param name="type">Will contain the symbol type: normal, pressed or disabled.</param>
        /// <param name="index">Will contain the symbol index, or -1 if using the default symbol.</param>
        private void GetSymbolInformations(string filePath, out string type, out int index)
        {
            type = string.Empty;
            index = -1;

            // Examples of strings to match:
            //    invert_22_45_normal.png
            //    deny.png
            //    green.jpg
            var match = SymbolFileRegex.Match(filePath);
            // Group 1 is the alternation of state names. .NET numbers unnamed groups before named
            // ones, so the named index group never takes number 1.
            var fileTypeGroup = match.Groups[1];

            if (fileTypeGroup.Success)
            {
                type = fileTypeGroup.Value;
            }

            var indexGroup = match.Groups[SymbolIndexGroupName];

            if (indexGroup.Success)
            {
                // The index group matches only digits, so Parse cannot fail on format, but a digit
                // run too large for int throws OverflowException.
                index = int.Parse(indexGroup.Value);
            }
        }

        /// <summary>
        /// For a style other than the default, lists the three plain state names and then, for each
        /// symbol interval, the three names formatted with StateNameFormat and that interval's
        /// index. Example: with two intervals the list has 3 + 2 × 3 = 9 entries, with normal,
        /// disabled and pressed for index 0 and then for index 1.
        /// </summary>
        protected virtual IList<string> StateNames
        {
            get
            {
                string format;
                int index;

                List<string> list = new List<string>();

                if (this.IsDefaultButtonStyle)
                {
                    // The default button style gets an empty list, matching Render, which returns
                    // null for it.
                    return list;
                }

                list.Add(normal);
                list.Add(disabled);
                list.Add(pressed);

                format = StateNameFormat;
                index = 0;

                // Add the state strings of every symbol index.
                while(index < this.SymbolIntervals.Count)
                {
                    list.Add(string.Format(format, normal, index));
                    list.Add(string.Format(format, disabled, index));
                    list.Add(string.Format(format, pressed, index));

                    index++;
                }

                return list;
            }
        }

        /// <summary>
        /// Passes the selection to the template symbol and then resets its image size. It does
        /// nothing before the template has been applied, and the value is passed on unchecked.
        /// </summary>
        protected virtual void SetCurrentSymbolItem(int value)
        {
            IMultiSymbol multiSymbol = this.internalSymbol;
            if (multiSymbol == null) return;

            multiSymbol.SetCurrentSymbolItem(value);
            this.OnSymbolChanged();
        }

        private void OnSymbolChanged()
        {
            if (this.internalSymbol == null) return;
            this.internalSymbol.ResetInternalImageSize();
        }

        #endregion

        #region IRenderble

        /// <summary>
        /// 依照屬性算出一組HashCode做為估計是否有所改變，用來判斷是否需要重新產出DOM。
        /// </summary>
        /// <returns>用來估計是否需要重建圖型檔的HashCode</returns>
        private int GetHashCodeOfCurrentProperty()
        {
            // Builds one string from the invariant-culture text of the style, size, appearance,
            // corner radius, brushes with gradient stops, border, transparency, picture layout,
            // enabled state and symbol names, then hashes it. Text, font and foreground are not
            // included, so changing only those leaves the result the same.
            StringBuilder sb = new StringBuilder(200);
            if (this.StyleName != null)
                sb.Append(this.StyleName.ToString(CultureInfo.InvariantCulture));

            // Width and Height are the set values, not ActualWidth or ActualHeight, so an
            // auto-sized button contributes NaN for both whatever its laid-out size.
            sb.Append(this.Width.ToString(CultureInfo.InvariantCulture));
            sb.Append(this.Height.ToString(CultureInfo.InvariantCulture));
            sb.Append(this.ButtonAppearance);
            sb.Append(this.CornerRadius);

            if (this.Background != null)
            {
                sb.Append(this.Background.ToString(CultureInfo.InvariantCulture));
                // For a gradient brush, ToString gives only its type name, so the stops of linear
                // and radial gradient brushes are appended one by one.
                var linearGradientBrush = this.Background as LinearGradientBrush;
                if (linearGradientBrush != null)
                {
                    if (linearGradientBrush.GradientStops != null)
                        linearGradientBrush.GradientStops.ToList().ForEach(
                            s => sb.Append(s.ToString(CultureInfo.InvariantCulture)));
                }
                else
                {
                    var radialGradientBrush = this.Background as RadialGradientBrush;
                    if (radialGradientBrush != null)
                    {
                        if (radialGradientBrush.GradientStops != null)
                            radialGradientBrush.GradientStops.ToList().ForEach(
                                s => sb.Append(s.ToString(CultureInfo.InvariantCulture)));
                    }
                }
            }

            if (this.BorderBrush != null)
                sb.Append(this.BorderBrush.ToString(CultureInfo.InvariantCulture));

            sb.Append(this.BorderThickness);
            sb.Append(this.Transparent);
            sb.Append(this.ImageHeight.ToString(CultureInfo.InvariantCulture));
            sb.Append(this.ImageWidth.ToString(CultureInfo.InvariantCulture));
            sb.Append(this.ImageMargin);
            sb.Append(this.ImageHorizontalAlignment);
            sb.Append(this.ImageVerticalAlignment);
            sb.Append(this.ImageStretch.ToString(CultureInfo.InvariantCulture));
            sb.Append(this.SymbolTransparent.ToString(CultureInfo.InvariantCulture));
            sb.Append(this.IsEnabled.ToString(CultureInfo.InvariantCulture));
            if (!string.IsNullOrEmpty(this.SymbolName))
                sb.Append(this.SymbolName);
            // Each entry is cast to SymbolInterval, and the symbol name of its Value is appended,
            // so changing any interval's symbol changes the result.
            foreach (SymbolInterval item in this.SymbolIntervals)
            {
                sb.Append(item.Value.SymbolName);
            }

            return HashCodeHelper.GetHashCode(sb.ToString());
        }

        #endregion

        #region ITextItem members

        /// <summary>
        /// The ITextItem members forward to the public properties, so the dependency property
        /// callbacks still run when the text is changed through the interface.
        /// </summary>
        string ITextItem.Text
        {
            [DebuggerStepThrough]
            get { return this.Text; }
            [DebuggerStepThrough]
            set { this.Text = value; }
        }

        bool ITextItem.MultiLine
        {
            [DebuggerStepThrough]
            get { return this.MultiLine; }
            [DebuggerStepThrough]
            set { this.MultiLine = value; }
        }

        bool ITextItem.WordWrap
        {
            [DebuggerStepThrough]
            get { return this.WordWrap; }
            [DebuggerStepThrough]
            set { this.WordWrap = value; }
        }

        IFontInfo ITextItem.FontInfo
        {
            [DebuggerStepThrough]
            get { return this.FontInfo; }
            [DebuggerStepThrough]
            set { this.FontInfo = value; }
        }

        /// <summary>
        /// Background and Foreground can only be set through ITextItem. They set the inherited
        /// control properties, and a Foreground change runs OnFontChanged.
        /// </summary>
        Brush ITextItem.Background
        {
            [DebuggerStepThrough]
            set { this.Background = value; }
        }

        Brush ITextItem.Foreground
        {
            [DebuggerStepThrough]
            set { this.Foreground = value; }
        }

        /// <summary>
        /// Interface subscriptions are kept on the text helper, whose events the property callbacks
        /// of this class raise.
        /// </summary>
        event EventHandler ITextItem.FontChanged
        {
            add { textHelper.FontChanged += value; }
            remove { textHelper.FontChanged -= value; }
        }

        event EventHandler ITextItem.AlignChanged
        {
            add { textHelper.AlignChanged += value; }
            remove { textHelper.AlignChanged -= value; }
        }

        event EventHandler ITextItem.MultiLineChanged
        {
            add { textHelper.MultiLineChanged += value; }
            remove { textHelper.MultiLineChanged -= value; }
        }

        event EventHandler ITextItem.WordWrapChanged
        {
            add { textHelper.WordWrapChanged += value; }
            remove { textHelper.WordWrapChanged -= value; }
        }

        event EventHandler ITextItem.TextChanged
        {
            add { textHelper.TextChanged += value; }
            remove { textHelper.TextChanged -= value; }
        }

        #endregion

        #region ITextAlignmentItem members

        HorizontalAlignment ITextAlignmentItem.TextHorizontalAlignment
        {
            [DebuggerStepThrough]
            get { return this.TextHorizontalAlignment; }
            [DebuggerStepThrough]
            set { this.TextHorizontalAlignment = value; }
        }

        VerticalAlignment ITextAlignmentItem.TextVerticalAlignment
        {
            [DebuggerStepThrough]
            get { return this.TextVerticalAlignment; }
            [DebuggerStepThrough]
            set { this.TextVerticalAlignment = value; }
        }

        #endregion

        #region IRenderableState

        /// <summary>
        /// The state-based call is the path here that yields a bitmap; IRenderable.Render below
        /// returns null.
        /// </summary>
        BitmapSource IRenderableState.Render(string state)
        {
            return this.Render(state);
        }

        IList<string> IRenderableState.StateNames
        {
            get { return this.StateNames; }
        }

        /// <summary>
        /// Plain capture without a state is not provided; IRenderableState.Render with a state name
        /// produces the bitmap.
        /// </summary>
        BitmapSource IRenderable.Render()
        {
            return null;
        }

        #endregion

        #region IMultiSymbolButton members

        double IMultiSymbolButton.ImageWidth
        {
            [DebuggerStepThrough]
            get { return this.ImageWidth; }
            [DebuggerStepThrough]
            set { this.ImageWidth = value; }
        }

        double IMultiSymbolButton.ImageHeight
        {
            [DebuggerStepThrough]
            get { return this.ImageHeight; }
            [DebuggerStepThrough]
            set { this.ImageHeight = value; }
        }

        Thickness IMultiSymbolButton.ImageMargin
        {
            [DebuggerStepThrough]
            get { return this.ImageMargin; }
            [DebuggerStepThrough]
            set { this.ImageMargin = value; }
        }

        #endregion

        #region IMultiSymbol members

        bool IMultiSymbol.LockAspectRatio
        {
            [DebuggerStepThrough]
            get { return this.LockAspectRatio; }
            [DebuggerStepThrough]
            set { this.LockAspectRatio = value; }
        }

        /// <summary>
        /// Always false; assigned values are discarded.
        /// </summary>
        bool IMultiSymbol.AutoSize
        {
            [DebuggerStepThrough]
            get { return false; }
            [DebuggerStepThrough]
            set { }
        }

        IBindingList IMultiSymbol.SymbolIntervals
        {
            [DebuggerStepThrough]
            get { return this.SymbolIntervals; }
        }

        /// <summary>
        /// The symbol editing members forward to the template symbol and return null or do nothing
        /// before OnApplyTemplate has found it.
        /// </summary>
        [DebuggerStepThrough]
        IMultiSymbolItem IMultiSymbol.AddSymbol(string item)
        {
            IMultiSymbol multiSymbol = internalSymbol;
            if (multiSymbol == null)
            {
                return null;
            }
            return multiSymbol.AddSymbol(item);
        }

        [DebuggerStepThrough]
        void IMultiSymbol.AddSymbol(IInterval<IMultiSymbolItem> item)
        {
            IMultiSymbol multiSymbol = internalSymbol;
            if (multiSymbol == null)
            {
                return;
            }
            multiSymbol.AddSymbol(item);
        }

        [DebuggerStepThrough]
        void IMultiSymbol.RemoveSymbol(int index)
        {
            IMultiSymbol multiSymbol = internalSymbol;
            if (multiSymbol == null)
            {
                return;
            }
            multiSymbol.RemoveSymbol(index);
        }

        void IMultiSymbol.SetSymbolIntervals(IBindingList items)
        {
            IMultiSymbol multiSymbol = internalSymbol;
            if (multiSymbol == null)
            {
                return;
            }
            // After the symbol intervals are replaced, the first item is selected, which also
            // resets the image size.
            multiSymbol.SetSymbolIntervals(items);
            this.SetCurrentSymbolItem(0);
        }

        void IMultiSymbol.SetCurrentSymbolItem(int value)
        {
            this.SetCurrentSymbolItem(value);
        }

        #endregion

        #region ISymbol members

        bool ISymbol.Stretch
        {
            [DebuggerStepThrough]
            get { return this.ImageStretch; }
            [DebuggerStepThrough]
            set { this.ImageStretch = value; }
        }

        string ISymbol.SymbolName
        {
            [DebuggerStepThrough]
            get { return this.SymbolName; }
            [DebuggerStepThrough]
            set { this.SymbolName = value; }
        }

        bool ISymbol.Transparent
        {
            [DebuggerStepThrough]
            get { return this.SymbolTransparent; }
            [DebuggerStepThrough]
            set { this.SymbolTransparent = value; }
        }

        /// <summary>
        /// Sizes are always read from the laid-out symbol; the setters discard the value.
        /// </summary>
        double ISymbol.SymbolWidth
        {
            [DebuggerStepThrough]
            get { return this.SymbolWidth; }
            [DebuggerStepThrough]
            set { }
        }

        double ISymbol.SymbolHeight
        {
            [DebuggerStepThrough]
            get { return this.SymbolHeight; }
            [DebuggerStepThrough]
            set { }
        }

        [DebuggerStepThrough]
        void ISymbol.ResetSize()
        {
            ISymbol symbol = internalSymbol;
            if (symbol == null)
            {
                return;
            }
            symbol.ResetSize();
        }

        [DebuggerStepThrough]
        void ISymbol.Refresh()
        {
            ISymbol symbol = internalSymbol;
            if (symbol == null)
            {
                return;
            }
            symbol.Refresh();
        }

        #endregion

        #region INotifyPropertyChanged members

        /// <summary>
        /// Listeners attach to the helper, which also receives the symbol's notifications passed on
        /// by OnPropertyChanged.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            [DebuggerStepThrough]
            add { this.propertyChangedHelper.PropertyChanged += value; }
            [DebuggerStepThrough]
            remove { this.propertyChangedHelper.PropertyChanged -= value; }
        }

        #endregion

        #region ISupportStringIntervals

        IList ISupportStringIntervals.Intervals
        {
            get { return this.TextIntervals; }
        }

        #endregion

        #region ISubItems members

        object IParentContainer.Parent
        {
            get { return null; }
        }

        string IDisplayName.DisplayName
        {
            get { return Name; }
        }

        /// <summary>
        /// Returns the text intervals, or, when there is no mapper, a new empty ArrayList on each
        /// call.
        /// </summary>
        ICollection ISubItemsBase.Items
        {
            get
            {
                if (this.TextIntervalMapper != null)
                {
                    return this.TextIntervalMapper.Intervals;
                }
                else
                {
                    return new ArrayList();
                }
            }
        }

        #endregion

        #region IFontInitialInfo members

        /// <summary>
        /// Storage for IFontInitialInfo; the values start as null and 0 until they are set through
        /// the interface.
        /// </summary>
        private FontFamily initialFont;
        private double initialFontSize;

        FontFamily IFontInitialInfo.InitialFont
        {
            get { return initialFont; }
            set { initialFont = value; }
        }

        double IFontInitialInfo.InitialFontSize
        {
            get { return initialFontSize; }
            set { initialFontSize = value; }
        }

        #endregion

        /// <summary>
        /// Passes the symbol's PropertyChanged on to this button's listeners, handing the symbol's
        /// sender and arguments to the helper.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.propertyChangedHelper.FirePropertyChanged(sender, e);
        }
    }
}
