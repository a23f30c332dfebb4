/*
 * Draws a dialog frame for its owner form and cuts the form's window to the frame's shape. A frame
 * image from embedded resources is nine-slice scaled to the control size. Pixels matching its
 * top-left colour become transparent when painted and also fall outside the window region. Region
 * updates are lazy: UpdateSize and OnOwnerFormChanged set a flag, and ApplyRegion, called from
 * OnPaintBackground, rebuilds and applies the region once and then clears the flag. When the owner
 * form reports a round title background, a title label and a close button are added once to the
 * form's drawing primitives, and the button closes the form.
 */
namespace Peldevio.ApplicationFramework.Controls.DialogBorder
{
    using Peldevio.ApplicationFramework.Common.Graphics;
    using Peldevio.ApplicationFramework.Common.Graphics.Logic;
    using Peldevio.ApplicationFramework.Controls.Controls;
    using Peldevio.ApplicationFramework.Controls.Symbol;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;

    public class DialogBorderControl : BaseObject
    {
        public const int ClipMargin = 1;

        /// <summary>
        /// Also used as the close button's text height.
        /// </summary>
        public const int TitleMargin = 12;

        /// <summary>
        /// Matches the 15-pixel nine-slice margin in UpdateRegion, which writes the literal value
        /// instead of this constant.
        /// </summary>
        private const int DefaultMargin = 15;

        private const int DefaultIconSize = 0x10;

        private const string DefaultFontFamily = "Tahoma";

        private const bool DefaultItalic = false;

        private const bool DefaultBold = true;

        private const bool DefaultUnderline = false;

        private const int DefaultFontSize = 6;

        private static readonly Color DefaultTitleForeground = Color.White;

        private static readonly Color DefaultTitleGradientColor1 = Color.Black;

        private static readonly Color DefaultTitleGradientColor2 = Color.Gray;

        private const FillDirection DefaultTitleGrientDirection = FillDirection.RightToLeft;

        private Label titleLabel;

        private Button closeButton;

        private Bitmap borderBitmap;

        /// <summary>
        /// Set when the window region is stale; ApplyRegion does nothing while it is false and
        /// clears it after applying.
        /// </summary>
        private bool needsRegion;

        /// <summary>
        /// Guards CreateComponent so the label and button are added to the form's primitives only
        /// once, even if the owner form changes again.
        /// </summary>
        private bool componentsCreated;

        private bool EnableSetRegion
        {
            get
            {
                return this.needsRegion;
            }
            set
            {
                this.needsRegion = value;
            }
        }

        /// <summary>
        /// Height in pixels used for the title gradient band, for the title label and as the limit
        /// in PointIsInsideTitleBar.
        /// </summary>
        public static int TitleHeight
        {
            get
            {
                return 28;
            }
        }

        public DialogBorderControl()
        {
        }

        public DialogBorderControl(int x, int y, int width, int height)
            : this()
        {
            this.Left = x;
            this.Top = y;
            this.Width = width;
            this.Height = height;
        }

        /// <summary>
        /// Rebuilds the window region only when a change is pending. UpdateRegion first rescales
        /// the frame bitmap to the current size, then a region built from that bitmap is set on the
        /// owner form's handle, with the top-left pixel colour as the colour to leave out. The
        /// redraw flag goes straight to the region builder; OnOwnerFormChanged passes false and
        /// painting passes true. OwnerForm is dereferenced here, so it must be set while the flag
        /// is true.
        /// </summary>
        public void ApplyRegion(bool redraw)
        {
            if (!this.EnableSetRegion)
            {
                return;
            }
            if (this.BorderBitmap == null)
            {
                return;
            }
            this.UpdateRegion();
            new BitmapRegionBuilder().ApplyRegionFast(this.OwnerForm.Handle, this.BorderBitmap, this.BorderBitmap.GetPixel(0, 0), redraw);
            // Clearing the flag stops each later paint from recomputing the region until the size
            // changes again.
            this.EnableSetRegion = false;
        }

        /// <summary>
        /// Title components are created only when the title bar shows. The region is applied at
        /// once only if the form already has a handle; otherwise the flag keeps its current value
        /// and a later paint applies any pending change.
        /// </summary>
        protected override void OnOwnerFormChanged()
        {
            base.OnOwnerFormChanged();
            if (this.TitleBarVisible())
            {
                this.CreateComponent();
            }
            if (this.OwnerForm != null && this.OwnerForm.Handle != IntPtr.Zero)
            {
                this.EnableSetRegion = true;
                this.ApplyRegion(false);
            }
        }

        /// <summary>
        /// Builds the close button and title label and registers them with the owner form;
        /// OwnerForm must be non-null, which the TitleBarVisible check in OnOwnerFormChanged
        /// ensures.
        /// </summary>
        private void CreateComponent()
        {
            if (this.componentsCreated)
            {
                return;
            }

            this.closeButton = new Button();
            ((ISupportInitialize)this.closeButton).BeginInit();
            this.closeButton.Background = new BrushCF(Color.FromArgb(0x8b, 0, 0), Color.Empty, FillDirection.VerticalSaturated);
            this.closeButton.BorderBrush = new BrushCF(Color.FromArgb(0, 0, 0), Color.Empty, FillDirection.VerticalSaturated);
            this.closeButton.BorderThickness = new ThicknessCF(2, 2, 2, 2);
            this.closeButton.FontSizePixels = 10;
            this.closeButton.Foreground = Color.FromArgb(0xff, 0xff, 0xff);
            this.closeButton.Height = 20;
            this.closeButton.IndicatorMargin = null;
            // The 26-pixel button starts 37 pixels from the right edge, leaving 11 pixels; for a
            // width of 300 it starts at x 263.
            this.closeButton.Left = this.Width - 37;
            this.closeButton.Name = "Close";
            this.closeButton.ScreenOwnerName = this.OwnerForm.Name;
            this.closeButton.StyleName = "AppCommonHeaderImages";
            this.closeButton.TextHeight = TitleMargin;
            this.closeButton.TextValue = 0.0;
            this.closeButton.TextWidth = 42;
            this.closeButton.Top = 5;
            this.closeButton.Value = 0.0;
            this.closeButton.Width = 26;
            this.closeButton.Click += this.OnClick;

            // Normal and pressed images come from embedded PNG resources in the assembly holding
            // TextsCF and are handed to the button as native bitmap handles.
            Bitmap image = new Bitmap(typeof(TextsCF).Assembly.GetManifestResourceStream("Peldevio.ApplicationFramework.Resources.ImagesSource.CloseButton.png"));
            ISymbolInfoCF symbolOff = new SymbolInfoCF(string.Empty, string.Empty, image.Width, image.Height, true);
            this.closeButton.RenderableNormalState = new NativeBitmap(string.Empty, string.Empty, image.GetHbitmap(), image.Width, image.Height, symbolOff);

            Bitmap pressedImage = new Bitmap(typeof(TextsCF).Assembly.GetManifestResourceStream("Peldevio.ApplicationFramework.Resources.ImagesSource.CloseButtonPressed.png"));
            ISymbolInfoCF symbolOn = new SymbolInfoCF(string.Empty, string.Empty, pressedImage.Width, pressedImage.Height, true);
            this.closeButton.RenderablePressedState = new NativeBitmap(string.Empty, string.Empty, pressedImage.GetHbitmap(), pressedImage.Width, pressedImage.Height, symbolOn);

            this.OwnerForm.DrawingPrimitives.Add(this.closeButton);
            ((ISupportInitialize)this.closeButton).EndInit();

            this.titleLabel = new Label();
            ((ISupportInitialize)this.titleLabel).BeginInit();
            this.titleLabel.FontFamily = "Tahoma";
            this.titleLabel.FontSizePixels = 0x10;
            this.titleLabel.Italic = false;
            this.titleLabel.Bold = true;
            this.titleLabel.Underline = false;
            this.titleLabel.Foreground = DialogBorderControl.DefaultTitleForeground;
            this.titleLabel.TextVerticalAlignment = "Center";
            this.titleLabel.Top = 2;
            this.titleLabel.Left = 6;
            this.titleLabel.AutoSize = false;
            this.titleLabel.Height = DialogBorderControl.TitleHeight;
            // Leaves 6 pixels on the left and 50 on the right for the close button; a 300-pixel
            // control gives a 244-pixel label.
            this.titleLabel.Width = this.Width - 6 - 50;
            this.titleLabel.Enabled = false;
            this.OwnerForm.DrawingPrimitives.Add(this.titleLabel);
            ((ISupportInitialize)this.titleLabel).EndInit();

            // The text is set after EndInit from the form's ScreenTitle, which is read once, when
            // the components are created.
            this.titleLabel.Text = this.OwnerForm.ScreenTitle;
            this.componentsCreated = true;
        }

        /// <summary>
        /// Close button handler; closes the owner form if there still is one.
        /// </summary>
        private void OnClick(object sender, EventArgs e)
        {
            Form form = this.OwnerForm;
            if (form != null)
            {
                form.Close();
            }
        }

        /// <summary>
        /// True only when an owner form exists and reports a round title background; this gates
        /// both component creation and the title gradient fill.
        /// </summary>
        private bool TitleBarVisible()
        {
            return this.OwnerForm != null && this.OwnerForm.HasRoundTitleBackground();
        }

        /// <summary>
        /// Loads FrameImage.png from embedded resources on first read. UpdateRegion replaces it
        /// through the setter with the scaled bitmap, so later reads return the scaled image and
        /// later rescales start from it.
        /// </summary>
        internal Bitmap BorderBitmap
        {
            get
            {
                if (this.borderBitmap == null)
                {
                    this.borderBitmap = new Bitmap(typeof(TextsCF).Assembly.GetManifestResourceStream("Peldevio.ApplicationFramework.Resources.ImagesSource.FrameImage.png"));
                }
                return this.borderBitmap;
            }
            set
            {
                this.borderBitmap = value;
            }
        }

        /// <summary>
        /// Releases whichever bitmap BorderBitmap holds at that moment, loaded or scaled.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.borderBitmap != null)
            {
                this.borderBitmap.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Nine-slice scaling keeps a 15-pixel border on each side unstretched and stretches the
        /// middle, so the frame edges keep their shape at any Width and Height.
        /// </summary>
        private void UpdateRegion()
        {
            NineSliceBitmap nineSliceBitmap = new NineSliceBitmap(this.BorderBitmap)
            {
                AllMargins = 15
            };
            this.BorderBitmap = nineSliceBitmap.Scale(new Size(this.Width, this.Height));
        }

        /// <summary>
        /// Chooses the transparent colour through GetTransparentColor, so a subclass can override
        /// either step.
        /// </summary>
        protected virtual void DrawBitmapTransparent(OffscreenGraphics g, Bitmap bitmap)
        {
            this.DrawBitmapTransparent(g, bitmap, this.GetTransparentColor(bitmap));
        }

        /// <summary>
        /// Passing the same colour as the low and high key makes exactly that one colour
        /// transparent. The whole bitmap is stretched to the control's full Width by Height, and a
        /// null bitmap draws nothing.
        /// </summary>
        protected void DrawBitmapTransparent(OffscreenGraphics g, Bitmap bitmap, Color transparentColor)
        {
            if (bitmap == null)
            {
                return;
            }
            using (ImageAttributes imageAttributes = new ImageAttributes())
            {
                imageAttributes.SetColorKey(transparentColor, transparentColor);
                g.DrawImage(bitmap, new Rectangle(0, 0, this.Width, this.Height), 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, imageAttributes);
            }
        }

        /// <summary>
        /// Only a real change of width or height marks the region stale; the new region is built on
        /// the next ApplyRegion call, normally from the next paint.
        /// </summary>
        public void UpdateSize(Size size)
        {
            if (this.Width != size.Width || this.Height != size.Height)
            {
                this.EnableSetRegion = true;
            }
            this.Width = size.Width;
            this.Height = size.Height;
        }

        /// <summary>
        /// Only Y is tested, so any point with Y up to 28, including a negative Y, counts: y 28 is
        /// inside and y 29 is not.
        /// </summary>
        public bool PointIsInsideTitleBar(Point point)
        {
            return point.Y <= DialogBorderControl.TitleHeight;
        }

        /// <summary>
        /// The order matters: any pending region is applied first with redraw, then the gradient
        /// fills the title band, then the frame is drawn on top with its key colour transparent, so
        /// the gradient shows through the frame's transparent pixels.
        /// </summary>
        public override void OnPaintBackground(OffscreenGraphics graphics)
        {
            bool redraw = true;
            this.ApplyRegion(redraw);
            if (this.TitleBarVisible())
            {
                graphics.FillRectangle(0, 0, this.Width, DialogBorderControl.TitleHeight, DialogBorderControl.DefaultTitleGradientColor1, DialogBorderControl.DefaultTitleGradientColor2, FillDirection.RightToLeft, null);
            }
            this.DrawBitmapTransparent(graphics, this.BorderBitmap);
        }

        /// <summary>
        /// The top-left pixel is the key colour, the same one ApplyRegion hands to the region
        /// builder, so what is transparent when painting is also what lies outside the window.
        /// </summary>
        protected virtual Color GetTransparentColor(Bitmap bitmap)
        {
            return bitmap.GetPixel(0, 0);
        }
    }
}
