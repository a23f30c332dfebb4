using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Resources;
using Peldevio.ApplicationFramework.Interfaces;
using Form = System.Windows.Forms.Form;

using Resco.Controls.ScrollBar;

namespace Peldevio.ApplicationFramework.Controls.Dialogs.TrendViewer
{
    /// <summary>
    /// Legend dialog of the trend viewer.
    /// </summary>
    public class TrendViewerLegend : Form
    {
        #region Private Fields
        /// <summary>
        /// The trend viewer this legend belongs to.
        /// </summary>
        private readonly ITrendViewerCF trendViewer;

        /// <summary>
        /// The X position of this dialog.
        /// </summary>
        private readonly int xPos;

        /// <summary>
        /// The Y position of this dialog.
        /// </summary>
        private readonly int yPos;

        /// <summary>
        /// Cancel button rectangle
        /// </summary>
        private Rectangle cancelButtonRect;

        /// <summary>
        /// Header area rectangle
        /// </summary>
        private Rectangle legendAreaRect;

        /// <summary>
        /// Flag if legend dialog is moved
        /// </summary>
        private bool moving;

        /// <summary>
        /// Last mouse position
        /// </summary>
        private Point mousePosition;

        /// <summary>
        /// Last move position
        /// </summary>
        private Point movePosition;

        /// <summary>
        /// The font used in this dialog.
        /// </summary>
        private readonly Font textFont;

        /// <summary>
        /// The brush used for text.
        /// </summary>
        private readonly Brush textBrush;
        
        /// <summary>
        /// The brush used for background areas.
        /// </summary>
        private Brush backgroundBrush;

        /// <summary>
        /// The native API implementation.
        /// </summary>
        private readonly INativeAPI nativeApi;

        /// <summary>
        /// The maximum measured text width of an display name of a curve.
        /// </summary>
        private float maxDisplayNameWidth;

        /// <summary>
        /// The time cursor position.
        /// </summary>
        private DateTime timePos;

        /// <summary>
        /// The icon telling the curve is visible.
        /// </summary>
        private Bitmap visibleImage;

        /// <summary>
        /// The icon telling the curve is not visible.
        /// </summary>
        private Bitmap notVisibleImage;

        /// <summary>
        /// The height of a legend row.
        /// </summary>
        private readonly int rowHeight;

        /// <summary>
        /// The height of the header area containing the cancel button and the current time value.
        /// </summary>
        private readonly int headerHeight;

        /// <summary>
        /// The bitmap of the area containing the legend rows.
        /// </summary>
        private Bitmap legendAreaBitmap;

        /// <summary>
        /// The graphics object belonging to the legend area bitmap.
        /// </summary>
        private Graphics legendAreaBitmapGraphics;

        /// <summary>
        /// The spacing between the elements of a row.
        /// </summary>
        private readonly int iconSpace;

        /// <summary>
        /// The space used for a colored curve sample.
        /// </summary>
        private readonly int sampleSpace;

        /// <summary>
        /// The space used for the current value text of the curve.
        /// </summary>
        private float currentValueSpace;

        /// <summary>
        /// Index of the curve the user clicked an.
        /// </summary>
        private int mouseDownIndex;

        /// <summary>
        /// The scroll offset of the legend area at the last scroll.
        /// </summary>
        private int previouslyScrolledRow;

        /// <summary>
        /// Panel containing the legend area and the scrollbar.
        /// </summary>
        private PanelCF panel1;

        /// <summary>
        /// Top of the legend area bitmap.
        /// </summary>
        private Point areaBitmapTop;

        /// <summary>
        /// Scrollbar for scrolling the legend area.
        /// </summary>
        private Resco.Controls.ScrollBar.VScrollBar legendScrollBar;

        /// <summary>
        /// Bitmap for double buffering.
        /// </summary>
        private Bitmap headerBitmap;

        /// <summary>
        /// Graphics object belonging to headerBitmap.
        /// </summary>
        private Graphics headerBitmapGraphics;

        /// <summary>
        /// Flag if the scrollbar is used.
        /// </summary>
        private bool useScrollBar;
        
        /// <summary>
        /// Number of curves of the trend viewer.
        /// </summary>
        private int pageSize;
        
        /// <summary>
        /// Number of curves of the current page.
        /// </summary>
        private int legendPageSize;

        /// <summary>
        /// The screen manager which holds information about screens.
        /// </summary>
        private readonly IScreenManager screenManager;
        #endregion

        #region Sizing Constants
        /// <summary>
        /// Total height of the footer bitmap and minimum height of a legend row.
        /// </summary>
        private const int MinRowHeight = 40;

        /// <summary>
        /// Minimum height of a legend row.
        /// </summary>
        private const int MinCancelButtonSize = 25;
        #endregion

        #region Components
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;
        #endregion

        #region Construction
        /// <summary>
        /// Only for the designer.
        /// </summary>
        /// <param name="screenManager">Reference to a screenManager</param>
        public TrendViewerLegend(IScreenManager screenManager)
        {
            this.screenManager = screenManager;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="TrendViewerLegend"/>.
        /// </summary>
        /// <param name="trendViewer">The trend viewer this legend belongs to.</param>
        /// <param name="owner">The owner of this dialog.</param>
        /// <param name="xPos">The X position of this dialog.</param>
        /// <param name="yPos">The Y position of this dialog.</param>
        public TrendViewerLegend(ITrendViewerCF trendViewer, Form owner, int xPos, int yPos)
            : this(Core.Api.Service.ServiceContainerCF.GetService<IScreenManager>())
        {
            // Save own and native API reference
            this.nativeApi = Core.Api.Service.ServiceContainerCF.GetService<INativeAPI>();

            // Save reference to trend viewer
            this.trendViewer = trendViewer;

            // Save positions
            this.xPos = xPos;
            this.yPos = yPos;

            // Setup text variables
            this.textFont = new Font(this.trendViewer.FontFamily, 10, FontStyle.Regular);
            this.textBrush = new SolidBrush(Color.Black);

            // Determine header height
            var tbh = TextMeasurementHelper.MeasureString("AbcDefgHijklmNopqrstuVwxyz0123456789", this.textFont).Height;
            this.headerHeight = (int)System.Math.Ceiling(tbh);
            this.headerHeight = this.headerHeight > MinCancelButtonSize ? this.headerHeight : MinCancelButtonSize;
            this.rowHeight = this.headerHeight > MinRowHeight ? this.headerHeight : MinRowHeight;

            // Define standard space variables
            this.iconSpace = 5;
            this.sampleSpace = 30;
            this.currentValueSpace = 70; // Initial, can be changed in GetMaxStringLengths()
            this.mouseDownIndex = -1;

            // Prepare children
            this.TopMost = true;
            if (Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                if (owner != null)
                {
                    this.Owner = owner;
                }
            }

            this.InitializeComponent();
            this.Initialize();
        }

        /// <summary>
        /// Height of a legend row item.
        /// </summary>
        private int ButtonHeight
        {
            get
            {
                return this.headerHeight;
            }
        }

        /// <summary>
        /// The color used for background areas.
        /// </summary>
        private static Color BackgroundColor
        {
            get
            {
                return SystemColors.Control;
            }
        }

        /// <summary>
        /// The shared offscreen graphics.
        /// </summary>
        private static OffscreenGraphics Offscreen
        {
            get
            {
                return OffscreenGraphics.Instance;
            }
        }

        /// <summary>
        /// The icon telling the curve is visible, loaded on first use.
        /// </summary>
        private Bitmap VisibleImage
        {
            get
            {
                if (this.visibleImage == null)
                {
                    this.visibleImage = Resources.Resources.CurveVisible;
                }

                return this.visibleImage;
            }
        }

        /// <summary>
        /// The icon telling the curve is not visible, loaded on first use.
        /// </summary>
        private Bitmap NotVisibleImage
        {
            get
            {
                if (this.notVisibleImage == null)
                {
                    this.notVisibleImage = Resources.Resources.CurveNotVisible;
                }

                return this.notVisibleImage;
            }
        }

        /// <summary>
        /// The time cursor position.
        /// </summary>
        public DateTime TimePos
        {
            get
            {
                return this.timePos;
            }

            set
            {
                if (this.timePos == value)
                {
                    return;
                }

                this.timePos = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// The graphics object of the header bitmap.
        /// </summary>
        private Graphics HeaderGraphics
        {
            get
            {
                return this.headerBitmapGraphics;
            }
        }

        /// <summary>
        /// The graphics object of the legend area bitmap.
        /// </summary>
        private Graphics LegendAreaGraphics
        {
            get
            {
                return this.legendAreaBitmapGraphics;
            }
        }

        /// <summary>
        /// Sets up the window style depending on the platform.
        /// </summary>
        private void Initialize()
        {
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                this.InitializeWindowStyle();
                return;
            }

            this.InitializeDesktopWindow();
        }

        /// <summary>
        /// Sets the extended window style of the dialog on Windows CE.
        /// </summary>
        private void InitializeWindowStyle()
        {
            const long NoAnimationStyle = 0x04000000;

            var exStyle = this.nativeApi.GetWindowLong(this.Handle, GWL_STYLE.GWL_EXSTYLE);
            long newStyle = exStyle.ToInt64() | NoAnimationStyle;
            this.nativeApi.SetWindowLong(this.Handle, GWL_STYLE.GWL_EXSTYLE, new IntPtr(newStyle));
        }

        /// <summary>
        /// Disables a window property of the dialog on desktop platforms, if available.
        /// </summary>
        private void InitializeDesktopWindow()
        {
            var property = this.GetType().GetProperty("PROPERTY_NAME");
            if (property != null)
            {
                property.SetValue(this, false, null);
            }
        }

        /// <summary>
        /// Creates and attaches the scrollbar of the legend area.
        /// </summary>
        private void SetupScrollBar()
        {
            this.useScrollBar = true;

            this.legendScrollBar = new Resco.Controls.ScrollBar.VScrollBar
            {
                Dock = DockStyle.Right,
                Maximum = this.pageSize - this.legendPageSize,
                LargeChange = 1,
                Width = this.rowHeight - 3,
                Height = this.legendPageSize * this.headerHeight,
                MinimumThumbHeight = 50
            };

            var track = new ScrollBarTrack();
            this.legendScrollBar.LowTrack = track;
            this.legendScrollBar.HighTrack = track;

            var button = new ScrollBarButton();
            this.legendScrollBar.DownButton = button;
            this.legendScrollBar.UpButton = button;

            this.legendScrollBar.Thumb = new ScrollBarThumb();

            this.legendScrollBar.DownButton.Color = BackgroundColor;
            this.legendScrollBar.UpButton.Color = BackgroundColor;
            this.legendScrollBar.LowTrack.Color = BackgroundColor;
            this.legendScrollBar.HighTrack.Color = BackgroundColor;
            this.legendScrollBar.Thumb.Color = BackgroundColor;

            this.legendScrollBar.ValueChanged += this.LegendScrollBarValueChanged;
            this.panel1.Controls.Add(this.legendScrollBar);

            this.Width += this.legendScrollBar.Width;
        }

        /// <summary>
        /// Positions the dialog at the given position, the saved position or the screen center.
        /// </summary>
        private void SetPosition()
        {
            if (this.xPos != int.MinValue && this.yPos != int.MinValue)
            {
                this.Left = System.Math.Max(0, this.xPos);
                this.Top = System.Math.Max(0, this.yPos);
                return;
            }

            var legendPosition = this.trendViewer.TrendViewerLegendSettings.LegendPosition;
            if (legendPosition.X != int.MinValue && legendPosition.Y != int.MinValue)
            {
                this.Left = System.Math.Max(0, legendPosition.X);
                this.Top = System.Math.Max(0, legendPosition.Y);
                return;
            }

            if (this.GetParentPopupScreen() != null)
            {
                this.Left = 0;
                this.Top = 0;
                return;
            }

            this.CenterOnScreen();
        }

        /// <summary>
        /// Gets the loaded popup screen hosting this dialog, if any.
        /// </summary>
        /// <returns>The popup screen, or null.</returns>
        private IScreen GetParentPopupScreen()
        {
            if (this.Parent != null)
            {
                return this.screenManager.LoadedPopupScreens.FirstOrDefault(screen => screen.Name.Equals(this.Parent.Name));
            }

            return null;
        }

        /// <summary>
        /// Measures display names and values of all curves and sets the dialog width.
        /// </summary>
        private void GetMaxStringLengths()
        {
            this.maxDisplayNameWidth = 0;

            foreach (var curve in this.trendViewer.Curves)
            {
                var displayNameSize = TextMeasurementHelper.MeasureString(curve.DisplayName, this.textFont);
                if (this.maxDisplayNameWidth < displayNameSize.Width)
                {
                    this.maxDisplayNameWidth = displayNameSize.Width;
                }

                object value = curve.GetCurveValueAtTime(this.TimePos);
                if (value == null)
                {
                    continue;
                }

                string minValueText = string.Empty;
                string maxValueText = string.Empty;

                var variantValue = value as VariantValue;
                if (variantValue != null)
                {
                    if (variantValue.MinValue != null)
                    {
                        minValueText = variantValue.MinValue.ToString();
                    }

                    if (variantValue.MaxValue != null)
                    {
                        maxValueText = variantValue.MaxValue.ToString();
                    }
                }
                else
                {
                    var valueType = value.GetType();
                    minValueText = string.Format("{0}", SimpleTypeHelper.MinValue(valueType));
                    maxValueText = string.Format("{0}", SimpleTypeHelper.MaxValue(valueType));
                }

                var minValueSize = TextMeasurementHelper.MeasureString(minValueText, this.textFont);
                var maxValueSize = TextMeasurementHelper.MeasureString(maxValueText, this.textFont);

                if (this.currentValueSpace < minValueSize.Width)
                {
                    this.currentValueSpace = minValueSize.Width;
                }

                if (this.currentValueSpace < maxValueSize.Width)
                {
                    this.currentValueSpace = maxValueSize.Width;
                }
            }

            if (this.maxDisplayNameWidth != 0)
            {
                this.Width = this.iconSpace + this.ButtonHeight + this.iconSpace + this.sampleSpace + this.iconSpace + (int)this.maxDisplayNameWidth + this.iconSpace + (int)this.currentValueSpace + this.iconSpace;
                return;
            }

            var timeSize = TextMeasurementHelper.MeasureString(this.TimePos.ToString(), this.textFont);
            this.Width = this.iconSpace + (int)timeSize.Width + this.iconSpace + this.rowHeight;
        }

        /// <summary>
        /// Sets the dialog height, the panel layout and creates the drawing bitmaps.
        /// </summary>
        private void SetSize()
        {
            var popupScreen = this.GetParentPopupScreen();
            var screenSize = popupScreen != null ? popupScreen.ScreenSize : this.screenManager.ActiveScreen.ScreenSize;
            int screenHeight = screenSize.Height;

            int fullHeight = this.pageSize * this.headerHeight + this.rowHeight;
            if (fullHeight < screenHeight)
            {
                this.Height = fullHeight;
                this.legendPageSize = this.pageSize;
            }
            else
            {
                int availableHeight = screenHeight - this.rowHeight;
                this.legendPageSize = availableHeight / this.headerHeight;
                this.Height = this.rowHeight + this.legendPageSize * this.headerHeight;
                this.SetupScrollBar();
            }

            this.panel1.Width = this.Width;
            this.panel1.Height = this.Height - this.rowHeight;
            this.panel1.Top = this.rowHeight;

            if (this.pageSize > 0)
            {
                int legendAreaHeight = this.pageSize * this.headerHeight;
                this.legendAreaBitmap = new Bitmap(this.panel1.Width, legendAreaHeight);
                this.legendAreaBitmapGraphics = Graphics.FromImage(this.legendAreaBitmap);
            }

            this.headerBitmap = new Bitmap(this.Width, this.rowHeight);
            this.headerBitmapGraphics = Graphics.FromImage(this.headerBitmap);

            this.legendAreaRect = new Rectangle(0, 0, this.Width, this.rowHeight);
            this.cancelButtonRect = new Rectangle(this.ClientSize.Width - this.rowHeight + 3, 3, this.rowHeight - 6, this.rowHeight - 6);
        }

        /// <summary>
        /// Draws the header with the time cursor value.
        /// </summary>
        private void DrawLegendHeader()
        {
            this.HeaderGraphics.FillRectangle(this.backgroundBrush, this.legendAreaRect);

            var timeText = this.TimePos.ToString();
            var timeSize = this.HeaderGraphics.MeasureString(timeText, this.textFont);
            this.HeaderGraphics.DrawString(timeText, this.textFont, this.textBrush, this.iconSpace, this.rowHeight / 2 - timeSize.Height / 2f);
        }

        /// <summary>
        /// Draws the visibility icon of a curve.
        /// </summary>
        /// <param name="curveIndex">Index of the curve.</param>
        /// <param name="itemRect">The rectangle of the legend row.</param>
        private void DrawStaticLegendForCurve(int curveIndex, Rectangle itemRect)
        {
            using (var imageAttributes = new ImageAttributes())
            {
                var image = this.trendViewer.Curves[curveIndex].IsVisible ? this.VisibleImage : this.NotVisibleImage;
                if (image == null)
                {
                    return;
                }

                var transparentColor = image.GetPixel(0, 0);
                imageAttributes.SetColorKey(transparentColor, transparentColor);
                this.LegendAreaGraphics.DrawImage(
                    image,
                    new Rectangle(itemRect.Left + this.iconSpace, itemRect.Top, this.headerHeight, this.headerHeight),
                    0,
                    0,
                    image.Width,
                    image.Height,
                    GraphicsUnit.Pixel,
                    imageAttributes);
                imageAttributes.ClearColorKey();
            }
        }

        /// <summary>
        /// Draws the colored sample line of a curve.
        /// </summary>
        /// <param name="curveIndex">Index of the curve.</param>
        /// <param name="itemRect">The rectangle of the legend row.</param>
        private void DrawStaticCurveSample(int curveIndex, Rectangle itemRect)
        {
            var pen = new Pen(this.trendViewer.Curves[curveIndex].Color, 2f);
            this.LegendAreaGraphics.DrawLine(
                pen,
                itemRect.Left + this.iconSpace + this.ButtonHeight + this.iconSpace,
                itemRect.Top + itemRect.Height / 2,
                itemRect.Left + this.iconSpace + this.ButtonHeight + this.iconSpace + this.sampleSpace,
                itemRect.Top + itemRect.Height / 2);
        }

        /// <summary>
        /// Draws the display name of a curve.
        /// </summary>
        /// <param name="curveIndex">Index of the curve.</param>
        /// <param name="itemRect">The rectangle of the legend row.</param>
        private void DrawStaticCurveDisplayName(int curveIndex, Rectangle itemRect)
        {
            var displayName = this.trendViewer.Curves[curveIndex].DisplayName;
            var textSize = this.LegendAreaGraphics.MeasureString(displayName, this.textFont);
            this.LegendAreaGraphics.DrawString(
                displayName,
                this.textFont,
                this.textBrush,
                itemRect.Left + this.iconSpace + this.ButtonHeight + this.iconSpace + this.sampleSpace + this.iconSpace,
                itemRect.Top + this.headerHeight / 2 - textSize.Height / 2f);
        }

        /// <summary>
        /// Draws the value of a curve at the time cursor position.
        /// </summary>
        /// <param name="curveIndex">Index of the curve.</param>
        /// <param name="itemRect">The rectangle of the legend row.</param>
        private void DrawDynamicCurveCurrentValue(int curveIndex, Rectangle itemRect)
        {
            this.LegendAreaGraphics.FillRectangle(
                this.backgroundBrush,
                itemRect.Right - (int)this.currentValueSpace - this.iconSpace,
                itemRect.Top + this.headerHeight / 2 - this.headerHeight / 2,
                (int)this.currentValueSpace,
                this.headerHeight);

            object value = this.trendViewer.Curves[curveIndex].GetCurveValueAtTime(this.TimePos);
            string valueText = "NO_VALUE";
            if (value != null)
            {
                valueText = string.Format("{0}", value);
            }

            var textSize = this.LegendAreaGraphics.MeasureString(valueText, this.textFont);
            this.LegendAreaGraphics.DrawString(
                valueText,
                this.textFont,
                this.textBrush,
                itemRect.Right - textSize.Width - this.iconSpace,
                itemRect.Top + this.headerHeight / 2 - textSize.Height / 2f);
        }

        /// <summary>
        /// Redraws the current values of the visible rows.
        /// </summary>
        private void RedrawIconsAndLabels()
        {
            int firstRow = this.useScrollBar ? this.legendScrollBar.Value : 0;
            int lastRow = firstRow + this.legendPageSize;

            for (int rowIndex = firstRow; rowIndex < lastRow; rowIndex++)
            {
                var itemRect = this.GetItemRect(rowIndex);
                this.DrawDynamicCurveCurrentValue(rowIndex, itemRect);
            }

            this.panel1.Invalidate();
        }

        /// <summary>
        /// Draws the cancel button in the header.
        /// </summary>
        private void DrawCancelButton()
        {
            var startColor = Color.FromArgb(255, 51, 51);
            var endColor = Color.FromArgb(178, 0, 0);
            GradientFill.Rectangle(this.HeaderGraphics, this.cancelButtonRect, startColor, endColor, FillDirection.TopToBottom, null);
            this.HeaderGraphics.DrawRectangle(new Pen(Color.Black), this.cancelButtonRect);

            const int CrossMargin = 9;
            this.HeaderGraphics.DrawLine(
                new Pen(Color.White, 5f),
                this.cancelButtonRect.Left + CrossMargin,
                this.cancelButtonRect.Bottom - CrossMargin,
                this.cancelButtonRect.Right - CrossMargin,
                this.cancelButtonRect.Top + CrossMargin);
            this.HeaderGraphics.DrawLine(
                new Pen(Color.White, 5f),
                this.cancelButtonRect.Left + CrossMargin,
                this.cancelButtonRect.Top + CrossMargin,
                this.cancelButtonRect.Right - CrossMargin,
                this.cancelButtonRect.Bottom - CrossMargin);
        }

        /// <summary>
        /// Gets the rectangle of a legend row in the legend area bitmap.
        /// </summary>
        /// <param name="index">Index of the row.</param>
        /// <returns>The row rectangle.</returns>
        private Rectangle GetItemRect(int index)
        {
            int width = this.useScrollBar ? this.panel1.Width - this.legendScrollBar.Width - 2 : this.panel1.Width - 2;
            return new Rectangle(1, 1 + index * this.headerHeight, width, this.headerHeight);
        }

        /// <summary>
        /// Gets the rectangle of the visibility icon of a row in panel coordinates.
        /// </summary>
        /// <param name="index">Index of the row.</param>
        /// <returns>The icon area rectangle.</returns>
        private Rectangle ItemAreaRect(int index)
        {
            int scrollOffset = this.useScrollBar ? this.legendScrollBar.Value * this.headerHeight : 0;
            return new Rectangle(1, 1 + index * this.headerHeight - scrollOffset, this.iconSpace + this.ButtonHeight + this.iconSpace, this.headerHeight);
        }

        /// <summary>
        /// Checks if the mouse position lies inside an area.
        /// </summary>
        /// <param name="e">The mouse event arguments.</param>
        /// <param name="area">The area to check.</param>
        /// <returns>True if the area was clicked.</returns>
        private static bool IsClicked(MouseEventArgs e, Rectangle area)
        {
            return area.Contains(new Point(e.X, e.Y));
        }

        /// <summary>
        /// Toggles the visibility of a curve.
        /// </summary>
        /// <param name="curveIndex">Index of the curve.</param>
        private void SampleArrowClicked(int curveIndex)
        {
            this.mouseDownIndex = curveIndex;
            this.trendViewer.Curves[curveIndex].IsVisible = !this.trendViewer.Curves[curveIndex].IsVisible;
            this.panel1.Invalidate();
            this.SaveCurveVisibility();
            this.trendViewer.RecreateWorkArea();
        }

        /// <summary>
        /// Stores the visibility of all curves in the legend settings.
        /// </summary>
        private void SaveCurveVisibility()
        {
            var curveVisibility = new bool[this.pageSize];
            for (int curveIndex = 0; curveIndex < this.pageSize; curveIndex++)
            {
                curveVisibility[curveIndex] = this.trendViewer.Curves[curveIndex].IsVisible;
            }

            this.trendViewer.TrendViewerLegendSettings.CurveVisibility = curveVisibility;
        }

        /// <summary>
        /// Checks if a curve icon is pressed.
        /// </summary>
        /// <returns>True if a curve icon is pressed.</returns>
        private bool IsInMouseDownState()
        {
            return this.mouseDownIndex != -1;
        }

        /// <summary>
        /// Ends moving the dialog.
        /// </summary>
        private void StopMoving()
        {
            this.moving = false;
        }

        /// <summary>
        /// Moves the dialog along with the mouse and saves the new position.
        /// </summary>
        /// <param name="e">The mouse event arguments.</param>
        private void MoveDialog(MouseEventArgs e)
        {
            var delta = new Point();
            var currentPosition = this.PointToScreen(new Point(e.X, e.Y));
            delta.X = this.mousePosition.X - currentPosition.X;
            delta.Y = this.mousePosition.Y - currentPosition.Y;

            var newPosition = new Point(this.movePosition.X - delta.X, this.movePosition.Y - delta.Y);
            this.movePosition = newPosition;
            this.mousePosition = currentPosition;
            this.Location = this.movePosition;
            this.trendViewer.TrendViewerLegendSettings.LegendPosition = this.Location;
        }

        /// <summary>
        /// Starts moving the dialog.
        /// </summary>
        /// <param name="e">The mouse event arguments.</param>
        private void DialogClicked(MouseEventArgs e)
        {
            this.mousePosition = this.PointToScreen(new Point(e.X, e.Y));
            this.movePosition = this.Location;
            this.moving = true;
        }

        #region Event handlers
        /// <summary>
        /// Fired when the dialog is being loaded. 
        /// </summary>
        /// <param name="e">Provides data for the Load event.</param>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            this.pageSize = this.trendViewer.Curves.Count;

            // Add event handlers
            foreach (var curve in this.trendViewer.Curves)
            {
                curve.RepaintNeeded += this.HandleCurveSettingChanged;
            }

            // Calculate size
            this.GetMaxStringLengths();

            // Set dialog size and position
            this.SetSize();
            this.SetPosition();

            // Setup drawing objects
            this.backgroundBrush = new SolidBrush(BackgroundColor);
            if (this.LegendAreaGraphics != null)
            {
                this.LegendAreaGraphics.FillRectangle(this.backgroundBrush, new Rectangle(0, 0, this.Width, this.legendAreaBitmap.Height));
            }

            // Initial draw of all rows
            for (int curveIndex = 0; curveIndex < this.pageSize; curveIndex++)
            {
                var itemRect = this.GetItemRect(curveIndex);

                this.DrawStaticLegendForCurve(curveIndex, itemRect);
                this.DrawStaticCurveSample(curveIndex, itemRect);
                this.DrawStaticCurveDisplayName(curveIndex, itemRect);
            }
        }

        /// <summary>
        /// Event handler for mouse moved of the legend area.<br />
        /// Forwards the event to the dialog.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void legendAreaMouseMove(object sender, MouseEventArgs e)
        {
            this.OnMouseMove(e);
        }

        /// <summary>
        /// Event handler for mouse up of the legend area.<br />
        /// Forwards the event to the dialog.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void legendAreaMouseUp(object sender, MouseEventArgs e)
        {
            this.OnMouseUp(e);
        }

        /// <summary>
        /// Event handler for mouse down of the legend area.<br />
        /// Forwards the event to the dialog.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void legendAreaMouseDown(object sender, MouseEventArgs e)
        {
            this.OnMouseDown(e);
        }

        /// <summary>
        /// Paints the header, the cancel button and the current values.
        /// </summary>
        /// <param name="e">Provides data for the Paint event.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            this.DrawLegendHeader();
            this.DrawCancelButton();
            this.RedrawIconsAndLabels();

            e.Graphics.DrawImage(this.headerBitmap, 0, 0);
        }

        /// <summary>
        /// The background is painted with the header bitmap.
        /// </summary>
        /// <param name="e">Provides data for the Paint event.</param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        private void Panel1PaintHandler(object sender, PaintEventArgs e)
        {
            if (this.pageSize == 0)
            {
                return;
            }

            if (this.mouseDownIndex != -1)
            {
                var r = this.GetItemRect(this.mouseDownIndex);
                this.DrawStaticLegendForCurve(this.mouseDownIndex, r);
            }

            e.Graphics.DrawImage(this.legendAreaBitmap, this.areaBitmapTop.X, this.areaBitmapTop.Y);
        }

        private void LegendScrollBarValueChanged(object sender, System.EventArgs e)
        {
            var scrollBarValue = this.legendScrollBar.Value * this.headerHeight;

            this.areaBitmapTop.Offset(0, -scrollBarValue + this.previouslyScrolledRow);
            this.previouslyScrolledRow = scrollBarValue;
            this.RedrawIconsAndLabels();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (IsClicked(e, this.cancelButtonRect))
            {
                this.trendViewer.CloseTrendLegend();
                return;
            }

            int scrollBarValue = this.useScrollBar ? this.legendScrollBar.Value : 0;
            int lastRow = scrollBarValue + this.legendPageSize;

            for (int rowIndex = scrollBarValue; rowIndex < lastRow; rowIndex++)
            {
                var itemRect = this.ItemAreaRect(rowIndex);
                if (!IsClicked(e, itemRect))
                {
                    continue;
                }

                this.SampleArrowClicked(rowIndex);
                return;
            }

            this.DialogClicked(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (this.IsInMouseDownState())
            {
                // Mouse up
                this.mouseDownIndex = -1;
            }

            if (this.moving)
            {
                // Mouse down on dialog itself, e.g. for changing dialog position
                this.StopMoving();
            }

            base.OnMouseUp(e);
        }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (this.moving)
                {
                    this.MoveDialog(e);
                }
                else
                {
                    this.DialogClicked(e);
                }
            }

            base.OnMouseMove(e);
        }

        private void HandleCurveSettingChanged(object sender, System.EventArgs e)
        {
            var curve = sender as ICurve;
            if (curve == null)
            {
                return;
            }

            var curveIndex = this.trendViewer.Curves.IndexOf(curve);
            if (curveIndex == -1)
            {
                return;
            }

            var itemRect = this.GetItemRect(curveIndex);
            this.DrawStaticLegendForCurve(curveIndex, itemRect);
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"> Indicator if resources should be disposed. If true, the method has been called directly or indirectly by a user's code. Managed and unmanaged resources can be disposed.<br />If false, the method has been called by the runtime from inside the finalizer and you should not reference other objects. Only unmanaged resources can be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }

                foreach (var curve in this.trendViewer.Curves)
                {
                    curve.RepaintNeeded -= this.HandleCurveSettingChanged;
                }

                if (this.useScrollBar)
                {
                    this.legendScrollBar.ValueChanged -= this.LegendScrollBarValueChanged;
                }

                if (this.legendAreaBitmapGraphics != null)
                {
                    this.legendAreaBitmapGraphics.Dispose();
                }

                if (this.headerBitmapGraphics != null)
                {
                    this.headerBitmapGraphics.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new PanelCF();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Dock = DockStyle.None;
            this.panel1.Name = "panel1";
            this.panel1.Paint += new PaintEventHandler(this.Panel1PaintHandler);
            this.panel1.MouseDown += new MouseEventHandler(this.legendAreaMouseDown);
            this.panel1.MouseUp += new MouseEventHandler(this.legendAreaMouseUp);
            this.panel1.MouseMove += new MouseEventHandler(this.legendAreaMouseMove);
            // 
            // TrendViewerLegend
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = false;
            this.ClientSize = new Size(378, 259);
            this.FormBorderStyle = FormBorderStyle.None;
            this.ControlBox = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Controls.Add(this.panel1);
            this.Name = "TrendViewerLegend";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
