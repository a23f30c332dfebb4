using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Interfaces;

using Core.Api;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Controls.Controls {
	/// <summary>
	/// A button with a text, an image and a feedback symbols, 
	/// which are shown in the button corresponding to the Value property
	/// </summary>
	[ScriptAdapter(typeof(Peldevio.ApplicationFramework.Controls.Script.ButtonCFAdapter))]
    public class Button : TextRenderableControlCF {
		/// <summary>
        /// Normal renderable state global name
        /// </summary>
        public const string NormalState = "Normal";

        /// <summary>
        /// Pressed renderable state global name
        /// </summary>
        public const string PressedState = "Pressed";

        /// <summary>
        /// Disabled renderable state global name
        /// </summary>
        public const string DisabledState = "Disabled";
        
        /// <summary>
        /// Each RGB channel is scaled by this when the pressed background is computed, so 200
        /// becomes 180 (the cast truncates toward zero).
        /// </summary>
        private const double BlendFactor = 0.9;
        private static readonly ThicknessCF DefaultMargin = new ThicknessCF(2.0);
        /// <summary>
        /// This string matches DefaultMargin and is the same text the PeldevioDefaultValue attributes on
        /// TextMargin and ImageMargin use, so changing one means changing the others.
        /// </summary>
        private const string DefaultMarginString = "2;2;2;2";
        /// <summary>
        /// The built-in styles shrink the content rectangle by this many pixels on every side. A
        /// 40x20 button gets a 36x16 content area.
        /// </summary>
        private const int DefaultMargins = 2;
        private bool mouseDown;
        private bool pressed;
        private SymbolCF m_Symbol;
        private const int DefaultWidth = 40;
        private const int DefaultHeight = 20;
        private BrushCF m_Background;
        private OffscreenGraphics offscreenGraphics;
        private string imageHorizontalAlignment;
        private string imageVerticalAlignment;
        private ThicknessCF imageMargin;
        private ThicknessCF textMargin;
        private INativeBitmap renderableNormalState;
        private INativeBitmap renderablePressedState;
        private INativeBitmap renderableDisabledState;
        private BrushCF normalStateBackground;
        private int symbolHeight;
        private int symbolWidth;
        private double value;
        private readonly ILazy<IDrawingServiceCF> drawingServiceLazy;
        private int visualPropertiesHashCode;
        private int textWidth;
        private int textHeight;
        private bool transparent;
        private string m_StyleName;

		/// <summary>
		/// Button ctor.
		/// </summary>
		public Button() : this(ServiceContainerCF.GetServiceLazy<IDrawingServiceCF>())
		{
		}

        /// <summary>
        /// These steps run in order. StyleName has to be set before anything asks
        /// UsesEnterpriseAttributeAppearance, and m_Symbol has to exist before LockAspectRatio or
        /// SymbolName are forwarded to it.
        /// </summary>
        private Button(ILazy<IDrawingServiceCF> drawingServiceLazy) {
            global::Core.Utilities.Assertion.Assert.IsNotNull<ILazy<IDrawingServiceCF>>(drawingServiceLazy, "The value cannot be null");
            this.drawingServiceLazy = drawingServiceLazy;
            m_Symbol = new SymbolCF();
            TextHorizontalAlignment = "Center";
            TextVerticalAlignment = "Center";
            ImageHorizontalAlignment = "Center";
            ImageVerticalAlignment = "Center";
            Foreground = Color.Black;
            Width = DefaultWidth;
            Height = DefaultHeight;
            StyleName = "DefaultCF";
            TextMargin = DefaultMargin;
            ImageMargin = DefaultMargin;
            LockAspectRatio = true;
            SymbolHeight = 0;
            SymbolWidth = 0;
            SymbolName = null;
            renderableNormalState = null;
            renderablePressedState = null;
            renderableDisabledState = null;
            m_StringIntervalsSynchronizer = new IntervalsSynchronizerCF<IInterval<string>>();
            TextIntervalMapper = null;
        }

		/// <summary>
		/// Unique id of so far set of visual properties
		/// </summary>
        public int VisualPropertiesHashCode {
            get {
                return this.visualPropertiesHashCode;
            }
            set {
                this.visualPropertiesHashCode = value;
            }
        }

		/// <summary>
		/// Gets or sets the horizontal alignment of the text relative to its content rectangle.
		/// </summary>
		[PeldevioDefaultValue("Center")]
		public override string TextHorizontalAlignment {
			get {
				return base.TextHorizontalAlignment;
			}
			set {
				base.TextHorizontalAlignment = value;
			}
		}

		/// <summary>
		/// Gets or sets the vertical alignment of the text relative to its content rectangle.
		/// </summary>
		[PeldevioDefaultValue("Center")]
		public override string TextVerticalAlignment {
			get {
				return base.TextVerticalAlignment;
			}
			set {
				base.TextVerticalAlignment = value;
			}
		}

		/// <summary>
		/// Gets or sets the text margin.
		/// </summary>
		[PeldevioDefaultValue(typeof(ThicknessCF), "2;2;2;2")]
		public ThicknessCF TextMargin {
			get {
				return this.textMargin;
			}
			set {
				this.textMargin = value;
			}
		}

		/// <summary>
		/// Gets or sets the width of the text.
		/// </summary>
		public int TextWidth {
			get {
				return this.textWidth;
			}
			set {
				this.textWidth = value;
			}
		}

		/// <summary>
		/// Gets or sets the height of the text.
		/// </summary>
		[PeldevioDefaultValue(0x11)]
		public int TextHeight {
			get {
				return this.textHeight;
			}
			set {
				this.textHeight = value;
			}
		}

		/// <summary>
        /// Gets or sets a value indicating whether resizing of the image is constrained to maintain the aspect ratio of the button image
		/// </summary>
		[PeldevioDefaultValue(true)]
		public bool LockAspectRatio {
			get {
				return m_Symbol.LockAspectRatio;
			}
			set {
				m_Symbol.LockAspectRatio = value;
			}
		}

        /// <summary>
        /// Gets or sets a value indicating whether the button image is stretched to fit in the image rectangle.
        /// </summary>
		[PeldevioDefaultValue(false)]
		public bool ImageStretch {
			get {
				return m_Symbol.Stretch;
			}
			set {
				m_Symbol.Stretch = value;
			}
		}

		/// <summary>
		/// Gets or sets the horizontal alignment of the button image relative to its image content rectangle.
		/// </summary>
		[PeldevioDefaultValue("Center")]
		public string ImageHorizontalAlignment {
			get {
				return this.imageHorizontalAlignment;
			}
			set {
				this.imageHorizontalAlignment = value;
			}
		}

		/// <summary>
		/// Gets or sets the vertical alignment of the button image relative to its image content rectangle.
		/// </summary>
		[PeldevioDefaultValue("Center")]
		public string ImageVerticalAlignment {
			get {
				return this.imageVerticalAlignment;
			}
			set {
				this.imageVerticalAlignment = value;
			}
		}

		/// <summary>
		/// Gets or sets the image margin.
		/// </summary>
		[PeldevioDefaultValue(typeof(ThicknessCF), "2;2;2;2")]
		public ThicknessCF ImageMargin {
			get {
				return this.imageMargin;
			}
			set {
				this.imageMargin = value;
			}
		}

        /// <summary>
        /// Gets or sets a value indicating whether the button is transparent or not.
        /// </summary>
        [PeldevioDefaultValue(false)]
		public bool Transparent {
			get {
				return this.transparent;
			}
			set {
				this.transparent = value;
			}
		}

		/// <summary>
        /// Gets or sets the width of the button image.
		/// </summary>
		[PeldevioDefaultValue(0)]
		public int ImageWidth {
			get {
				return m_Symbol.Width;
			}
			set {
				m_Symbol.Width = value;
			}
		}

		/// <summary>
        /// Gets or sets the height of the button image.
		/// </summary>
		[PeldevioDefaultValue(0)]
		public int ImageHeight {
			get {
				return m_Symbol.Height;
			}
			set {
				m_Symbol.Height = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the symbol to use in the Symbol property.
		/// </summary>
		[PeldevioDefaultValue(null)]
		public string SymbolName {
			get {
				return m_Symbol.SymbolName;
			}
			set {
				m_Symbol.SymbolName = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the image has a transparent color.
		/// </summary>
		[PeldevioDefaultValue(false)]
		public bool SymbolTransparent {
			get {
				return m_Symbol.Transparent;
			}
			set {
				m_Symbol.Transparent = value;
			}
		}

		/// <summary>
		/// Gets or sets the height of the symbol.
		/// </summary>
		[PeldevioDefaultValue(0)]
		public int SymbolHeight {
			get {
				return this.symbolHeight;
			}
			set {
				this.symbolHeight = value;
			}
		}

		/// <summary>
		/// Gets or sets the width of the symbol.
		/// </summary>
		[PeldevioDefaultValue(0)]
		public int SymbolWidth {
			get {
				return this.symbolWidth;
			}
			set {
				this.symbolWidth = value;
			}
		}

		/// <summary>
		/// Gets or sets the Symbolinterval mapper.
		/// </summary>
		public SymbolIntervalMapper SymbolIntervalMapper {
			get {
				return this.m_Symbol.SymbolIntervalMapper; 
			}
			set {
				this.m_Symbol.SymbolIntervalMapper = value;
			}
		}

		/// <summary>
        /// Gets or sets numeric value which is used for indicating 
        /// the symbol and the renderable state (Normal, Pressed, Disabled) of the button.
		/// </summary>
		[PeldevioDefaultValue(0)]
		public double Value {
			get {
				return this.value;
			}
			set {
				// Equal values return early, so no bitmap reload, repaint or change notification
				// happens.
				if (this.value == value) {
					return;
				}
				this.value = value;
				// A styled button picks its pre-rendered bitmaps by Value through the interval
				// index. The cached bitmaps are closed so the next paint loads the ones for the
				// new interval. Built-in styles pass the value to the symbol instead.
				if (UsesEnterpriseAttributeAppearance()) {
					CloseBitmaps();
					Invalidate();
				}
				else {
					this.m_Symbol.Value = value;
				}
				FirePropertyChanged("Value");
			}
		}

		/// <summary>
        /// Gets or sets value of the CF Script Adapter
		/// </summary>
		protected override object OptimizedValue {
			get {
				return Value;
			}
			set {
				Value = Convert.ToDouble(value);
			}
		}

        /// <summary>
        /// Gets or sets the <see cref="TypeConverterCF.TextDisplayType">TextDisplayType</see> that defines the text displayed by the button.
        /// Is NOT used for choosing of the button image nor the renderable state
        /// </summary>
        [PeldevioDefaultValue(0)]
        public double TextValue {
            // This reads and writes m_Value, which is a different field from the one Value uses.
            // Setting it refreshes the text but never changes the symbol or the bitmaps.
            get {
                return m_Value;
            }
            set {
                m_Value = value;
                RefreshText();
            }
        }

        /// <summary>
        /// Gets or sets the button control's background.
        /// </summary>
        public override BrushCF Background {
			get {
				// While the button is pressed, the darkened copy is returned, so painting picks up
				// the pressed shade without any extra checks.
				if (this.pressed) {
					return this.m_Background;
				}
				return base.Background;
			}
			set {
				if (this.pressed) {
					// While pressed, the base background is left alone. The darker copy is rebuilt
					// from the new value, and the base is updated only at the end of the setter. A
					// null value throws here.
					this.m_Background = new BrushCF(value.StartColor, value.EndColor, value.FillDirection);
				}
                else {
                    // The base setter runs first so that m_Background copies what the base
                    // actually stored.
                    base.Background = value;
                    this.m_Background = new BrushCF(this.Background.StartColor, this.Background.EndColor, this.Background.FillDirection);
                }
				// The undarkened value is kept so OnMouseUp can restore it. This runs in both
				// branches, so a value set while pressed still comes back on release.
				this.normalStateBackground = value;
				// m_Background always holds the darkened form of the last value, whether or not
				// the button is pressed.
				this.m_Background.StartColor = CalculateDarkerColor(this.m_Background.StartColor);
				this.m_Background.EndColor = CalculateDarkerColor(this.m_Background.EndColor);
				if (this.pressed) {
					base.Background = this.m_Background;
				}
			}
		}

        private Color CalculateDarkerColor(Color c) {
            // An empty color is kept as it is, so an unset gradient end stays unset and does not
            // turn into black.
            if (c.IsEmpty) { return c; }
            // Alpha is dropped because FromArgb with three arguments yields an opaque color. For
            // example, (100, 50, 0) becomes (90, 45, 0).
            return Color.FromArgb((int)(c.R * BlendFactor), (int)(c.G * BlendFactor), (int)(c.B * BlendFactor));
        }

	    /// <summary>
        /// Draws the control, indicating the states Enabled or not, and Pressed or not.
	    /// </summary>
	    /// <param name="offscreenGraphics">OffscreenGraphics object</param>
	    public override void OnPaint(OffscreenGraphics offscreenGraphics) {
            if (!Visible) { return; }
            // The graphics are kept in a field because Pen3D and Pen3DMask create their pens from
            // it during the same paint.
            this.offscreenGraphics = offscreenGraphics;

            Rectangle contentRectangle = GetContentRectangle(offscreenGraphics);

            // Styled buttons draw a bitmap and then the text. A transparent built-in button draws
            // only the indicator. An opaque built-in button draws the border first, and the fill
            // is then limited to the rectangle left inside that border.
            if (UsesEnterpriseAttributeAppearance()) {
                DrawBackground(offscreenGraphics);
                DrawIndicator(offscreenGraphics, ref contentRectangle);
            }
            else {
                if (Transparent) {
                    DrawIndicator(offscreenGraphics, ref contentRectangle);
                }
                else {
                    DrawBorder(offscreenGraphics, ref contentRectangle);
                    DrawEnterpriseBackgroundBardersDefaultStyle(offscreenGraphics);
                    DrawDefaultBackgroundStyle(offscreenGraphics, contentRectangle);
                    DrawIndicator(offscreenGraphics, ref contentRectangle);
                }
            }
        }

        /// <summary>
        /// Get or sets custom Name of style for button style
        /// </summary>
        [PeldevioDefaultValue("Default")] 
        public string StyleName {
            get {
                return m_StyleName;
            }
            set {
                m_StyleName = value;
            }
        }

        /// <summary>
        /// Returns if such button uses enterprise attributes(Resman) or not.
        /// </summary>
        /// <returns>True if the button does not use a built-in style.</returns>
        private bool UsesEnterpriseAttributeAppearance()
        {
            return IsBuildInButtonStyle() == false;
        }

        /// <summary>
        /// Returns true if StyleName is one of the built-in styles
        /// </summary>
        /// <returns></returns>
        private bool IsBuildInButtonStyle()
        {
            // Only these two exact names count as built-in styles. Any other name, null included,
            // makes the button use pre-rendered bitmaps.
            return StyleName == "DefaultCF" ||
                StyleName == "Default";
        }

        internal INativeBitmap RenderableNormalState {
     		get	{
                // Bitmap is a large resource so it is created only when needed.
     			if (renderableNormalState == null) {
                    // The cached bitmap is reused until it is closed, whether through the setter,
                    // CloseBitmaps or Dispose, so a change of VisualPropertiesHashCode only shows
                    // after that.
                    renderableNormalState = RenderableControlService.GetSymbol(GetRenderableStateName(NormalState));
                }
     			return renderableNormalState; 
     		}
     		set {
				// Dispose actual stored symbol
				if (renderableNormalState != null) {
					// The old bitmap is closed before it is replaced so that the service can
					// release it. Assigning the same instance closes that instance while keeping a
					// reference to it.
					RenderableControlService.CloseSymbol(renderableNormalState);
				}
				this.renderableNormalState = value;
			}
        }

        internal INativeBitmap RenderablePressedState {
			get	{
                // Bitmap is a large resource so it is created only when needed.
				if (renderablePressedState == null)	{
                    renderablePressedState = RenderableControlService.GetSymbol(GetRenderableStateName(PressedState));
				}
				return renderablePressedState; 
			}
			set {
                // Dispose actual stored symbol
                if (renderablePressedState != null) {
					RenderableControlService.CloseSymbol(renderablePressedState);
				}
				this.renderablePressedState = value;
			}
        }

        /// <summary>
        /// Get disabled state bitmap
        /// </summary>
        protected INativeBitmap RenderableBackgroundDisabledState {
			get	{
                // Bitmap is a large resource so it is created only when needed.
				if (renderableDisabledState == null) {
					renderableDisabledState = RenderableControlService.GetSymbol(GetRenderableStateName(DisabledState));
				}
				return renderableDisabledState;
			}
		}

        private bool HasSymbolIntervals {
            get {
                // This throws if SymbolIntervalMapper is null.
                return SymbolIntervalMapper.Intervals.Count > 0;
            }
        }

        private string GetRenderableStateName(string state)
        {
            // The name is built as "<hash>_<state>", for example "123_Pressed".
            var globalName = string.Format("{0}_{1}", VisualPropertiesHashCode, state);

            if (HasSymbolIntervals == false)
            {
                return globalName;
            }

            // The button's own value field is used here, not the TextValue field.
            SymbolInterval currentinterval = SymbolIntervalMapper.GetInterval(value);

            if (currentinterval == null)
            {
                return globalName;
            }

            int index = SymbolIntervalMapper.Intervals.IndexOf(currentinterval);

            if (index < 0)
            {
                return globalName;
            }

            // When Value falls in an interval, that interval's position is appended. For example,
            // "123_Pressed_2" is used for the third interval.
            return string.Format("{0}_{1}", globalName, index);
        }

        private void DrawImageWithTransparencyIfNeeded(OffscreenGraphics g, INativeBitmap bitmap, bool includeTransparency)
        {
            if (includeTransparency)                        
                this.drawingServiceLazy.Value.DrawImageTransparent(g.CurrentGraphics, bitmap, Rectangle, Color.Fuchsia);            
            else                            
                this.drawingServiceLazy.Value.DrawImage(g.CurrentGraphics, bitmap, Rectangle);
        }

        /// <summary>
		/// Draws button's background
		/// </summary>
        /// <param name="g">Offscreen graphics object</param>
        public override void DrawBackground(OffscreenGraphics g) {
            // Built-in styles draw their background in DrawDefaultBackgroundStyle, so this method
            // does nothing for them.
            if (UsesEnterpriseAttributeAppearance() == false)             
            {
                return;
            }

            if (this.pressed)
            {
                // A disabled button that is pressed falls through to the disabled bitmap below.
                // The pressed image is shown only while the button is enabled.
                if (Enabled) { DrawImageWithTransparencyIfNeeded(g, RenderablePressedState, RequiresTransparency); return; }
            }

            if (Enabled) {
                DrawImageWithTransparencyIfNeeded(g, RenderableNormalState, RequiresTransparency);
            }
            else {
                DrawImageWithTransparencyIfNeeded(g, RenderableBackgroundDisabledState, RequiresTransparency);
            }
        }
        
        /// <summary>
		/// Draws button's indicator (i.e. image and text)
		/// </summary>
        /// <param name="offscreenGraphics">OffscreenGraphics object</param>
        /// <param name="contentRectangle">Indicator's content area</param>
        protected void DrawIndicator(OffscreenGraphics offscreenGraphics, ref Rectangle contentRectangle) {
            // The offset is applied before both the symbol and the text are placed, so the whole
            // indicator shifts 1 pixel right and 1 pixel down while pressed.
            OffsetContentRectangleForPressedStateIfNeeded(ref contentRectangle);

            // Styled buttons carry their image inside the pre-rendered bitmap, so only the text is
            // drawn on top.
            if (UsesEnterpriseAttributeAppearance() == false) 
            {
                DrawSymbolIndicator(offscreenGraphics, ref contentRectangle);
            }

            DrawTextIndicator(offscreenGraphics, contentRectangle);
        }

        /// <summary>
        /// Draws button's indicator (i.e. image and text)
        /// </summary>
        /// <param name="offscreenGraphics">OffscreenGraphics object</param>
        protected override void DrawIndicator(OffscreenGraphics offscreenGraphics) {
            Rectangle contentRectangle = GetContentRectangle(offscreenGraphics);
            DrawIndicator(offscreenGraphics, ref contentRectangle);
        }

        /// <summary>
		/// Draws a border around the button
		/// </summary>
        /// <param name="offscreenGraphics">OffscreenGraphics object</param>
        /// <param name="rect">Output. Button's rectangle.</param>
        private void DrawBorder(OffscreenGraphics offscreenGraphics, ref Rectangle rect) {
            //If no border color no need to do anything
			if (BorderColor.IsEmpty) { return; }

            //If no border thickness, then we don't draw a border
			if (BorderThickness == null || BorderThickness.IsEmpty) { return; }

			//Brush to fill the border being drawn.
            Brush brush = offscreenGraphics.CreateSolidBrush(BorderColor);

            // left
            offscreenGraphics.FillRectangle(brush, rect.X, rect.Y, (int)BorderThickness.Left, rect.Height, null);
            // top
            offscreenGraphics.FillRectangle(brush, rect.X, rect.Y, rect.Width, (int)BorderThickness.Top, null);
            // right
            offscreenGraphics.FillRectangle(brush, rect.X + rect.Width - (int)BorderThickness.Right, rect.Y, (int)BorderThickness.Right, rect.Height, null);
            // bottom
            offscreenGraphics.FillRectangle(brush, rect.X, rect.Y + rect.Height - (int)BorderThickness.Bottom, rect.Width, (int)BorderThickness.Bottom, null);
            // The rectangle passed in is shrunk by the border thickness, so the background and
            // indicator stay inside the border. A 2-pixel border on a 36x16 rectangle leaves
            // 32x12.
            rect.X += (int)BorderThickness.Left;
            rect.Y += (int)BorderThickness.Top;
            rect.Width -= (int)BorderThickness.Left + (int)BorderThickness.Right;
            rect.Height -= (int)BorderThickness.Top + (int)BorderThickness.Bottom;
		}

        private void DrawDefaultBackgroundStyle(OffscreenGraphics g, Rectangle rect)
        {
            if (Background == null) { return; }
            // NotUsed means a solid fill with StartColor. Every other direction draws a gradient
            // from StartColor to EndColor.
            if (Background.FillDirection == FillDirection.NotUsed)
            {
                g.FillRectangle(g.CreateSolidBrush(Background.StartColor), rect.Left, rect.Top, rect.Width, rect.Height, null);
                return;
            }
            g.FillRectangle(rect.Left, rect.Top, rect.Width, rect.Height, Background.StartColor, Background.EndColor, Background.FillDirection, null);
        }

        /// <summary>
        /// Two-pixel highlight lines go on the left and top edges and two-pixel shadow lines on the
        /// right and bottom. The pens swap while pressed, so the button looks sunken.
        /// </summary>
        private void DrawEnterpriseBackgroundBardersDefaultStyle(OffscreenGraphics g)  // = 3D button
		{
            Pen pHilight = Pen3D;
			Pen pShadow = Pen3DMask;

			for (int i = 0; i < 2; i++) {
                g.DrawLine(pHilight, Left + i, Top, Left + i, Top + Height - (i + 1));
            }

			for (int i = 0; i < 2; i++) {
                g.DrawLine(pHilight, Left, Top + i, Left + Width - (i + 2), Top + i);
            }

			for (int i = 0; i < 2; i++) {
                g.DrawLine(pShadow, Left + Width - (i + 1), Top + i, Left + Width - (i + 1), Top + Height - (i + 1));
            }

			// The loop starts at 1 so the bottom lines sit just inside Top + Height, matching the
			// right-hand lines that start at Width - 1.
			for (int i = 1; i <= 2; i++) {
                g.DrawLine(pShadow, Left + i, Top + Height - i, Left + Width - 2, Top + Height - i);
            }
		}

        private void OffsetContentRectangleForPressedStateIfNeeded(ref Rectangle contentRectangle)
        {
            if (this.pressed == false)
            {
                return;
            }
            contentRectangle.Offset(1, 1);
        }

        /// <summary>
        /// Compute the proper size of the symbol according its actual bounding box, i.e. apply ImageMargin and check alignments
        /// </summary>
        /// <param name="contentRectangle">actual bounding box</param>
        /// <returns>proper size of the symbol</returns>
        private Rectangle ComputeSymbolSize(Rectangle contentRectangle) {
            Rectangle marginedImageRectangle = ApplyImageMargin(contentRectangle);

            // The symbol is never larger than the area left after margins. A 50-pixel symbol in a
            // 30-pixel area is drawn 30 wide.
            int imageWidth = Math.Min(SymbolWidth, marginedImageRectangle.Width);
            int imageHeight = Math.Min(SymbolHeight, marginedImageRectangle.Height);

            Rectangle symbolRectangle = new Rectangle();

            // assign horizontal position
            if (ImageHorizontalAlignment == "Left")
                symbolRectangle.X = marginedImageRectangle.Left;
            else if (ImageHorizontalAlignment == "Right")
                symbolRectangle.X = marginedImageRectangle.Right - imageWidth;
            else if (SymbolWidth <= marginedImageRectangle.Width)
                symbolRectangle.X = marginedImageRectangle.X + marginedImageRectangle.Width / 2 - imageWidth / 2;
            else
                symbolRectangle.X = marginedImageRectangle.X;

            // assign vertical position
            if (ImageVerticalAlignment == "Top")
                symbolRectangle.Y = marginedImageRectangle.Top;
            else if (ImageVerticalAlignment == "Bottom")
                symbolRectangle.Y = marginedImageRectangle.Bottom - imageHeight;
            else if (SymbolHeight <= marginedImageRectangle.Height)
                symbolRectangle.Y = marginedImageRectangle.Y + marginedImageRectangle.Height / 2 - imageHeight / 2;
            else
                symbolRectangle.Y = marginedImageRectangle.Y;

            symbolRectangle.Width = imageWidth;
            symbolRectangle.Height = imageHeight;
            return symbolRectangle;
        }

        /// <summary>
        /// Apply image margin
        /// </summary>
        /// <param name="contentRectangle">content rectangle to apply the margin on</param>
        /// <returns>new image rectangle</returns>
        private Rectangle ApplyImageMargin(Rectangle contentRectangle) {
            return new Rectangle(
                        contentRectangle.Left + (int)ImageMargin.Left,
                        contentRectangle.Top + (int)ImageMargin.Top,
                        contentRectangle.Width - (int)(ImageMargin.Left + ImageMargin.Right),
                        contentRectangle.Height - (int)(ImageMargin.Top + ImageMargin.Bottom));  
        }

        private void DrawSymbolIndicator(OffscreenGraphics offscreenGraphics, ref Rectangle contentRectangle)
        {
            // With no symbol name and no intervals there is nothing to draw. Because of the
            // short-circuit, a non-empty name means the intervals are never checked.
            if (string.IsNullOrEmpty(this.SymbolName) && !this.HasSymbolIntervals)
            {
                return;
            }

            // apply imagesize and imagemargin
            Rectangle symbolRectangle = ComputeSymbolSize(contentRectangle);
            
            m_Symbol.SetBounds(symbolRectangle);
            m_Symbol.OnPaint(offscreenGraphics);
        }

		/// <summary>
        /// Draw text indicator.
		/// </summary>
        /// <param name="offscreenGraphics">Offscreen graphics</param>
		/// <param name="contentRectangle">Content area</param>
        private void DrawTextIndicator(OffscreenGraphics offscreenGraphics, Rectangle contentRectangle)
        {
            Rectangle textRectangle = contentRectangle;

            // The offset moves the text rectangle's origin. Width and height are then taken from
            // the original content size minus both opposite margins.
            textRectangle.Offset((int)TextMargin.Left, (int)TextMargin.Top);

            textRectangle.Height = contentRectangle.Height - (int)(TextMargin.Top + TextMargin.Bottom);
            textRectangle.Width = contentRectangle.Width - (int)(TextMargin.Left + TextMargin.Right);

            // A disabled button draws its text in DisableColor instead of Foreground.
            if (Enabled) {
                offscreenGraphics.DrawString(
                        CurrentText, 
                        Font, 
                        offscreenGraphics.CreateSolidBrush(Foreground), 
                        textRectangle, 
                        StringFormat, 
                        WordWrap);                
            }
            else {
                offscreenGraphics.DrawString(
                   CurrentText,
                   Font,
                   offscreenGraphics.CreateSolidBrush(DisableColor),
                   textRectangle,
                   StringFormat,
                   WordWrap);
            }


        }


	    /// <summary>
		/// Get the content area.
		/// </summary>
		/// <param name="offscreenGraphics">Offscreen graphics</param>
		/// <returns>The content area</returns>
        protected override Rectangle GetContentRectangle(OffscreenGraphics offscreenGraphics) {
		    int left = Left;
		    int top = Top;
		    int width = Width;
		    int height = Height;

			if (UsesEnterpriseAttributeAppearance() == false) {
				Rectangle rect = new Rectangle(left, top, width, height);
				// Math.Abs makes the constant always shrink the rectangle, even if it is changed
				// to a negative number.
				rect.Inflate(-Math.Abs(DefaultMargins), -Math.Abs(DefaultMargins));
				return rect;
			}
			else {
                // Styled bitmaps are drawn over the whole control, so no margin is applied.
                Rectangle rect = new Rectangle(left, top, width, height);
                return rect;
            }
		}

        private Pen Pen3D {
            get {
                // The highlight pen is light when released and dark when pressed. Pen3DMask is the
                // inverse, which flips the 3D edges.
                if (this.pressed == false)
                {
                    return offscreenGraphics.CreateColorPen(SystemColors.ControlLightLight, 1f);
                }
                return offscreenGraphics.CreateColorPen(SystemColors.ControlDark, 1f);
            }
        }
        private Pen Pen3DMask {
            get {
                if (this.pressed)
                {
                    return offscreenGraphics.CreateColorPen(SystemColors.ControlLightLight, 1f);
                }
                return offscreenGraphics.CreateColorPen(SystemColors.ControlDark, 1f);
            }
        }

        /// <summary>
        /// Dispose all graphic components
        /// </summary>
        /// <param name="disposing">True, if this object should be disposed</param>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                // Dispose symbol
                IDisposable symbol = m_Symbol;
                if (symbol != null) {
                    symbol.Dispose();
                }
                // m_Symbol is set to null after disposal, so any property that forwards to it
                // throws from then on.
                m_Symbol = null;                

				CloseBitmaps();
            }
            base.Dispose(disposing);
        }
		
		private void CloseBitmaps() {
            // Dispose stored bitmaps
			if (renderableNormalState != null) {
				RenderableControlService.CloseSymbol(renderableNormalState);
			} 

			if (renderablePressedState != null)	{
				RenderableControlService.CloseSymbol(renderablePressedState);
			}

			if (renderableDisabledState != null) {
				RenderableControlService.CloseSymbol(renderableDisabledState);
			}
			// Set reference to null	
			renderableNormalState = null;
			renderablePressedState = null;
			renderableDisabledState = null;
		}

        #region Winforms handle methods
        /// <summary>
        /// Handles MouseDown event
        /// </summary>
        /// <param name="e">Event arguments</param>
        public override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
             
            // Disabled buttons ignore presses, but the base handler still runs first.
            if (Enabled == false) { return; }

            // A repeated down without an up in between is ignored, so the pressed state is not set
            // twice.
            if (mouseDown) { return; }
            
            mouseDown = true;
            pressed = true;

            ((Control) OwnerForm).Invalidate(Rectangle);
        }

        /// <summary>
        /// Handles MouseUp event
        /// </summary>
        /// <param name="e">Event arguments</param>
        public override void OnMouseUp(MouseEventArgs e) {
            base.OnMouseUp(e);
            
            if (Enabled == false) { return; }

            if (!mouseDown) { return; }

            if (pressed)
            {
                pressed = false;
                // Restoring the saved undarkened background happens after pressed is cleared, so
                // the Background setter takes the non-pressed branch and writes the base.
                Background = normalStateBackground;
            }
            mouseDown = false;

            ((Control)OwnerForm).Invalidate(Rectangle);
        }

        /// <summary>
        /// Handles MouseEnter event
        /// </summary>
        /// <param name="e">Event arguments</param>
        public override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            if (Enabled == false) { return; }
            // The pressed state comes back only when the pointer returns while the button is still
            // held. OnMouseLeave clears it without ending the hold, so releasing the pointer
            // outside the button leaves it unpressed.
            if (!mouseDown || pressed) { return; }

            pressed = true;

            ((Control)OwnerForm).Invalidate(Rectangle);

        }

        /// <summary>
        /// Handles MouseLeave event
        /// </summary>
        /// <param name="e">Event arguments</param>
        public override void OnMouseLeave(MouseEventArgs e) {
            base.OnMouseLeave(e);

            if (Enabled == false) { return; }
            // Only an active hold that is currently pressed is affected. The hold stays open until
            // OnMouseUp arrives.
            if (!mouseDown || !pressed) { return; }

            pressed = false;

            ((Control)OwnerForm).Invalidate(Rectangle);
        }

        #endregion

        /// <summary>
        /// Button can be selected if it is maneuverable
        /// </summary>
        protected override bool KeyPanelIsSelectable { 
            get { return Maneuverable; }
        }

        /// <summary>
        /// Get of Selected boolen vlaue from IKeyPanelControl
        /// </summary>
        protected override bool KeyPanelIsSelected {
            get { return KeyPanelInEditMode; }
        }        

        #region Init
        /// <summary>
        /// End of initialization - set data dependent properties
        /// </summary>
        protected override void EndInit() {
            // The symbol gets the owner form before base initialization finishes.
            m_Symbol.OwnerForm = OwnerForm;
            base.EndInit();
        }
        #endregion

        /// <summary>
        /// The name of a button's renderable state image when no symbol interval applies, as
        /// GetRenderableStateName builds it: hash, underscore, state, for example "123_Pressed".
        /// </summary>
        public static string GetDefaultSymbolName(int visualPropertiesHashCode, string state) {
            return string.Format("{0}_{1}", visualPropertiesHashCode, state);
        }
    }
}
