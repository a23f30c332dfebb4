/*
 * Keeps a process-wide double-buffered drawing surface: two screen-sized bitmaps, a background and
 * a foreground, each with its own Graphics, plus drawing helpers that target whichever one is
 * current. A paint cycle calls BeginPaint to clip the foreground to the invalid rectangle and
 * optionally copy the matching background pixels into it. It then draws through the Draw and Fill
 * methods, and calls EndPaint to copy that rectangle onto the control's Graphics.
 * ConfigureForBackground and ConfigureForForeground switch the shared current-surface state so
 * drawing can go to the background bitmap instead. On Windows CE or in CE simulation, string
 * drawing emulates vertical alignment and word wrap by measuring text and inserting line breaks,
 * while pens and brushes are cached by color and text-box background bitmaps are composed from
 * bevel, border and fill helpers.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
namespace Peldevio.ApplicationFramework.Controls.Controls;

public class OffscreenGraphics
{
	/// <summary>
	/// Holds the singleton; its static constructor runs on first access to Instance and creates one
	/// surface sized to the primary screen's bounds at that moment.
	/// </summary>
	internal class Nested
	{
		internal static readonly OffscreenGraphics Instance;

		static Nested()
		{
			Instance = new OffscreenGraphics(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Size);
		}
	}

	/// <summary>
	/// Cached service reference filled lazily by NativeApi; the internal setter can replace it, and
	/// a null value makes the next read query the service container again.
	/// </summary>
	private static INativeAPI nativeApi;

	private readonly Bitmap backgroundBitmap;

	private readonly Graphics backgroundGraphics;

	private readonly Bitmap foregroundBitmap;

	private readonly Graphics foregroundGraphics;

	/// <summary>
	/// Every pen and brush created by CreateColorPen or CreateSolidBrush is also added here, so
	/// this list holds each cached object whichever hashtable keys it.
	/// </summary>
	private readonly ArrayList pensAndBrushes;

	private readonly Hashtable cachedPens;

	private readonly Hashtable cachedBrushes;

	private Size size;

	/// <summary>
	/// Selects which bitmap CurrentGraphics returns; it starts on the foreground and is switched
	/// only by ConfigureForBackground and ConfigureForForeground.
	/// </summary>
	private GraphicsSurface currentGraphics;

	public static INativeAPI NativeApi
	{
		get
		{
			if (nativeApi == null)
			{
				nativeApi = ServiceContainerCF.GetService<INativeAPI>();
			}
			return nativeApi;
		}
		internal set
		{
			nativeApi = value;
		}
	}

	public static OffscreenGraphics Instance => Nested.Instance;

	private static bool IsPocketPC => Environment.OSVersion.Platform == PlatformID.WinCE;

	/// <summary>
	/// Both bitmaps get the same size, so a rectangle taken from one (as BeginPaint does with the
	/// clip rectangle) addresses the same pixels in the other.
	/// </summary>
	private OffscreenGraphics(Size size)
	{
		this.size = size;
		foregroundBitmap = new Bitmap(this.size.Width, this.size.Height);
		foregroundGraphics = Graphics.FromImage(foregroundBitmap);
		ConfigureGraphics(foregroundGraphics);
		backgroundBitmap = new Bitmap(this.size.Width, this.size.Height);
		backgroundGraphics = Graphics.FromImage(backgroundBitmap);
		ConfigureGraphics(backgroundGraphics);
		pensAndBrushes = new ArrayList();
		cachedBrushes = new Hashtable();
		cachedPens = new Hashtable();
		currentGraphics = GraphicsSurface.ForegroundGraphics;
	}

	/// <summary>
	/// Outside Windows CE, looks up a TextRenderingHint property by reflection and sets it to the
	/// value 1; on CE, or if the property isn't found, the Graphics is left unchanged.
	/// </summary>
	public static void ConfigureGraphics(Graphics graphics)
	{
		if (Environment.OSVersion.Platform != PlatformID.WinCE)
		{
			PropertyInfo textRenderingHint = graphics.GetType().GetProperty("TextRenderingHint");
			if (textRenderingHint != null)
			{
				textRenderingHint.SetValue(graphics, 1, null);
			}
		}
	}

	[Obsolete("Use the overloaded method BeginPaint(bool, PaintEventArgs) instead!")]
	public void BeginPaint(bool drawBackgroundBitmap)
	{
		if (drawBackgroundBitmap)
		{
			foregroundGraphics.DrawImage(backgroundBitmap, 0, 0);
		}
	}

	[Obsolete("Use the overloaded method BeginPaint(bool, PaintEventArgs) instead!")]
	public void BeginPaint(bool drawBackgroundBitmap, Rectangle rectangle)
	{
		BeginPaint(drawBackgroundBitmap, new PaintEventArgs(foregroundGraphics, rectangle));
	}

	/// <summary>
	/// Restricts foreground drawing to the clip rectangle and, when asked, copies just that
	/// rectangle from the background bitmap so the stored background sits under the new foreground
	/// drawing. Pair with EndPaint, which removes the clip again.
	/// </summary>
	public void BeginPaint(bool drawBackgroundBitmap, PaintEventArgs paintEventArgs)
	{
		foregroundGraphics.Clip = new Region(paintEventArgs.ClipRectangle);
		if (drawBackgroundBitmap)
		{
			foregroundGraphics.DrawImage(backgroundBitmap, paintEventArgs.ClipRectangle, paintEventArgs.ClipRectangle, GraphicsUnit.Pixel);
		}
	}

	/// <summary>
	/// The clip is removed first so the foreground Graphics is unrestricted for the next cycle;
	/// then only the clip rectangle of the foreground bitmap is copied to the target at the same
	/// coordinates.
	/// </summary>
	public void EndPaint(PaintEventArgs paintEventArgs)
	{
		CleanClipping(foregroundGraphics);
		paintEventArgs.Graphics.DrawImage(foregroundBitmap, paintEventArgs.ClipRectangle, paintEventArgs.ClipRectangle, GraphicsUnit.Pixel);
	}

	public int Width => size.Width;

	public int Height => size.Height;

	[DllImport("coredll.dll", EntryPoint = "GetDC")]
	public static extern IntPtr GetDC(IntPtr hWnd);

	[DllImport("coredll.dll", EntryPoint = "ReleaseDC")]
	public static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDC);

	public virtual void DrawLine(Pen pen, int x1, int y1, int x2, int y2)
	{
		CurrentGraphics.DrawLine(pen, x1, y1, x2, y2);
	}

	public virtual void DrawLines(Pen pen, Point[] points)
	{
		CurrentGraphics.DrawLines(pen, points);
	}

	public virtual void DrawEllipse(Pen pen, Rectangle rect)
	{
		CurrentGraphics.DrawEllipse(pen, rect);
	}

	public virtual void DrawEllipse(Pen pen, int x, int y, int width, int height)
	{
		CurrentGraphics.DrawEllipse(pen, x, y, width, height);
	}

	public virtual void DrawRectangle(Pen pen, Rectangle rect)
	{
		CurrentGraphics.DrawRectangle(pen, rect);
	}

	public virtual void DrawRectangle(Pen pen, int x, int y, int width, int height)
	{
		CurrentGraphics.DrawRectangle(pen, x, y, width, height);
	}

	public virtual void DrawString(string s, Font font, Brush brush, RectangleF layoutRectangle)
	{
		CurrentGraphics.DrawString(s, font, brush, layoutRectangle);
	}

	public virtual void DrawString(string s, Font font, Brush brush, float x, float y)
	{
		CurrentGraphics.DrawString(s, font, brush, x, y);
	}

	public virtual void DrawString(string s, Font font, Brush brush, float x, float y, StringFormat format)
	{
		CurrentGraphics.DrawString(s, font, brush, x, y, format);
	}

	/// <summary>
	/// On Windows CE, text with Center or Far line alignment that has line breaks or may wrap is
	/// placed by DrawStringLeftTopAlign instead of relying on the platform's own vertical
	/// alignment.
	/// </summary>
	public virtual void DrawString(string s, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format)
	{
		if (IsLeftTopAlignment(format, s))
		{
			DrawStringLeftTopAlign(s, font, brush, layoutRectangle, format, wordWrap: false);
		}
		else
		{
			CurrentGraphics.DrawString(s, font, brush, layoutRectangle, format);
		}
	}

	/// <summary>
	/// Order of checks matters: the CE alignment emulation wins, manual wrapping is tried next, and
	/// only otherwise does the Graphics lay out the text itself.
	/// </summary>
	public virtual void DrawString(string s, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format, bool wordWrap)
	{
		if (IsLeftTopAlignment(format, s))
		{
			DrawStringLeftTopAlign(s, font, brush, layoutRectangle, format, wordWrap);
		}
		else if (UseManualWordWrap(wordWrap))
		{
			DrawStringLeftTopAlignWithWrap(s, font, brush, layoutRectangle, format);
		}
		else
		{
			CurrentGraphics.DrawString(s, font, brush, layoutRectangle, format);
		}
	}

	public virtual void DrawString(string s, Font font, Brush brush, int x, int y, int width, int height, StringFormat format)
	{
		DrawString(s, font, brush, new RectangleF(x, y, width, height), format, wordWrap: false);
	}

	public virtual void DrawString(string s, Font font, Brush brush, int x, int y, int width, int height, StringFormat format, bool wordWrap)
	{
		DrawString(s, font, brush, new RectangleF(x, y, width, height), format, wordWrap);
	}

	/// <summary>
	/// Manual wrapping is used only when wordWrap is requested, the code runs on Windows CE or in
	/// CE simulation mode, and a multi-language service is registered with its word-wrap adjust
	/// flag set; every other case returns false.
	/// </summary>
	private bool UseManualWordWrap(bool wordWrap)
	{
		Interfaces.IMultiLanguageServiceCF iMultiLanguageServiceCF;
		if ((PeldevioApplication.IsInCESimulationMode || IsPocketPC) && wordWrap)
		{
			iMultiLanguageServiceCF = ServiceContainerCF.GetServiceSafe<Interfaces.IMultiLanguageServiceCF>();
			if (iMultiLanguageServiceCF != null)
			{
				return iMultiLanguageServiceCF.CurrentLanguageWordWrapAdjust;
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// Returns true only when text and format are non-null, the platform is Windows CE, line
	/// alignment is not Near, and the text contains a carriage return or line feed or the NoWrap
	/// flag is clear.
	/// </summary>
	private bool IsLeftTopAlignment(StringFormat format, string text)
	{
		if (text != null && format != null && Environment.OSVersion.Platform == PlatformID.WinCE && format.LineAlignment != StringAlignment.Near && ((text.IndexOfAny(new char[2] { '\r', '\n' }) != -1) || (format.FormatFlags & StringFormatFlags.NoWrap) == 0))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Emulates vertical alignment by measuring the text at the layout width, clamping that size to
	/// the layout rectangle, and placing a block of that height inside it; the text is then drawn
	/// with Near line alignment within the block.
	/// </summary>
	private void DrawStringLeftTopAlign(string text, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format, bool wordWrap)
	{
		Size size = TextMeasurementHelper.MeasureString(text, (int)layoutRectangle.Width, font);
		if (size.Height > layoutRectangle.Height)
		{
			size.Height = (int)layoutRectangle.Height;
		}
		if (size.Width > layoutRectangle.Width)
		{
			size.Width = (int)layoutRectangle.Width;
		}
		StringFormat stringFormat = new StringFormat(format);
		stringFormat.LineAlignment = StringAlignment.Near;
		RectangleF textBlockRectangle = default(RectangleF);
		textBlockRectangle.X = layoutRectangle.X;
		textBlockRectangle.Width = layoutRectangle.Width;
		// Example: layout Y 10, height 100, measured height 31. Center gives 10 + 50 - 15 = 45,
		// because integer halving drops the odd pixel; any other alignment, which here can only be
		// Far, gives 110 - 31 = 79.
		if (format.LineAlignment == StringAlignment.Center)
		{
			textBlockRectangle.Y = layoutRectangle.Y + layoutRectangle.Height / 2f - (float)(size.Height / 2);
		}
		else
		{
			textBlockRectangle.Y = layoutRectangle.Bottom - (float)size.Height;
		}
		textBlockRectangle.Height = size.Height;
		if (UseManualWordWrap(wordWrap))
		{
			DrawStringLeftTopAlignWithWrap(text, font, brush, textBlockRectangle, stringFormat);
		}
		else
		{
			CurrentGraphics.DrawString(text, font, brush, textBlockRectangle, stringFormat);
		}
	}

	/// <summary>
	/// Builds one string with explicit line breaks and draws it once in the layout rectangle. Text
	/// narrower than the rectangle is kept unchanged; otherwise words split on spaces and again on
	/// slashes are placed one by one against availableWidth, which is one space narrower than the
	/// rectangle.
	/// </summary>
	private void DrawStringLeftTopAlignWithWrap(string text, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format)
	{
		StringBuilder stringBuilder = new StringBuilder();
		SizeF textSize = TextMeasurementHelper.MeasureString(text, font);
		SizeF spaceSize = TextMeasurementHelper.MeasureString(" ", font);
		float spaceWidth = spaceSize.Width;
		float availableWidth = layoutRectangle.Width - spaceWidth;
		if (textSize.Width < layoutRectangle.Width)
		{
			stringBuilder.Append(text);
		}
		else
		{
			string[] words = text.Split(new char[1] { ' ' });
			float lineWidth = 0f;
			for (int i = 0; i < words.Length; i++)
			{
				string[] parts = words[i].Split(new char[1] { '/' });
				int partIndex = 0;
				for (int j = 0; j < parts.Length; j++)
				{
					// Each piece keeps its trailing slash except the last part of a word, so a
					// slashed word can break after any of its slashes.
					string slashWord = GetWordWithSlash(parts[j], parts, ref partIndex);
					float slashWordWidth = TextMeasurementHelper.MeasureString(slashWord, font).Width;
					// Three cases: the piece fits on the current line; it is wider than a whole
					// line and is split by characters; or it fits a line but not what is left of
					// this one, so it starts a new line.
					if (slashWordWidth + lineWidth < availableWidth)
					{
						lineWidth = AppendFormatWithSpace(stringBuilder, slashWord, slashWordWidth, partIndex, spaceWidth, lineWidth);
					}
					else if (slashWordWidth > availableWidth)
					{
						lineWidth = AppendLongWord(stringBuilder, slashWord, font, availableWidth, lineWidth, slashWordWidth);
					}
					else
					{
						lineWidth = AppendNoSpaceFormat(stringBuilder, slashWord, font);
					}
				}
			}
		}
		CurrentGraphics.DrawString(stringBuilder.ToString(), font, brush, layoutRectangle, format);
	}

	/// <summary>
	/// Starts a new line with the word and returns its width as the new current line width.
	/// </summary>
	private float AppendNoSpaceFormat(StringBuilder stringBuilder, string word, Font font)
	{
		SizeF sizeF = new SizeF(0f, 0f);
		stringBuilder.Append(Environment.NewLine);
		sizeF = TextMeasurementHelper.MeasureString(word, font);
		stringBuilder.Append(word);
		return sizeF.Width;
	}

	/// <summary>
	/// Breaks a word wider than a line into character chunks, each followed by a line break, and
	/// returns the width of the trailing partial line, or 0 when the word ends exactly on a line
	/// break.
	/// </summary>
	private float AppendLongWord(StringBuilder stringBuilder, string slashWord, Font font, float layoutWidth, float lineWidth, float slashWordWidth)
	{
		if (lineWidth > 0f)
		{
			stringBuilder.Append(Environment.NewLine);
			lineWidth = 0f;
		}
		while (true)
		{
			// The chunk length is estimated from the average character width. Example: a
			// 30-character word 300 wide gives 10 per character, so with layoutWidth 95 the first
			// chunk is 9 characters. Math.Max keeps at least one character per chunk so each pass
			// advances.
			float charWidth = slashWordWidth / slashWord.Length;
			int chunkLength = Math.Max(1, (int)(layoutWidth / charWidth));
			string chunk = slashWord.Substring(0, chunkLength);
			SizeF sizeF = TextMeasurementHelper.MeasureString(chunk, font);
			float chunkWidth = sizeF.Width - 1f;
			string remainder = string.Empty;
			if (chunk.Length < slashWord.Length)
			{
				remainder = slashWord.Substring(chunkLength);
			}
			// When the estimate fits, one more character is tried and kept only if it also fits,
			// which covers an estimate that came out one character short.
			if (chunkWidth + lineWidth <= layoutWidth)
			{
				string longerChunk = string.Empty;
				float longerChunkWidth = 0f;
				if (remainder.Length > 0)
				{
					longerChunk = slashWord.Substring(0, chunkLength + 1);
					sizeF = TextMeasurementHelper.MeasureString(longerChunk, font);
					longerChunkWidth = sizeF.Width;
				}
				if (remainder.Length > 0 && longerChunkWidth + lineWidth < layoutWidth)
				{
					stringBuilder.Append(longerChunk);
					remainder = slashWord.Substring(chunkLength + 1);
				}
				else
				{
					stringBuilder.Append(chunk);
				}
			}
			else
			{
				// When the estimate is too wide, the chunk is shortened by one character; every
				// chunk keeps at least one character.
				string shortenedChunk = slashWord.Substring(0, Math.Max(1, chunkLength - 1));
				stringBuilder.Append(shortenedChunk);
				remainder = slashWord.Substring(Math.Max(1, chunkLength - 1));
			}
			stringBuilder.Append(Environment.NewLine);
			if (remainder.Length == 0)
			{
				return 0f;
			}
			// A remainder that fits on one line is appended without a trailing break and becomes
			// the current line; a longer one is measured again and split in the next pass.
			sizeF = TextMeasurementHelper.MeasureString(remainder, font);
			lineWidth = sizeF.Width;
			if (lineWidth <= layoutWidth)
			{
				stringBuilder.Append(remainder);
				return lineWidth;
			}
			slashWord = remainder;
			lineWidth = 0f;
			sizeF = TextMeasurementHelper.MeasureString(slashWord, font);
			slashWordWidth = sizeF.Width;
		}
	}

	/// <summary>
	/// No leading space is added at the start of a line or for the second and later parts of a
	/// slashed word (partIndex above 1), which keeps "a/b" joined; the returned width includes the
	/// space when one is added.
	/// </summary>
	private static float AppendFormatWithSpace(StringBuilder stringBuilder, string slashWord, float wordWidth, int partIndex, float spaceWidth, float lineWidth)
	{
		if (lineWidth == 0f || partIndex > 1)
		{
			stringBuilder.Append(slashWord);
			return lineWidth + wordWidth;
		}
		stringBuilder.Append(" ");
		stringBuilder.Append(slashWord);
		return lineWidth + wordWidth + spaceWidth;
	}

	/// <summary>
	/// For a word with slashes, partIndex counts the parts seen so far. Example: "a/b/c" yields
	/// "a/" (1), "b/" (2) and "c" (3). A word without slashes leaves partIndex at 0.
	/// </summary>
	private static string GetWordWithSlash(string word, string[] parts, ref int partIndex)
	{
		if (parts.Length > 1)
		{
			partIndex++;
			if (partIndex < parts.Length)
			{
				return word + "/";
			}
		}
		return word;
	}

	/// <summary>
	/// If the border color's ARGB value is non-zero the whole bitmap is drawn. Otherwise the border
	/// band is cropped off and the inner part is drawn at its original offset. Example: a 50x20
	/// bitmap with thickness 2 on each side drawn at (10,5) copies source (2,2,46,16) to
	/// destination (12,7,46,16).
	/// </summary>
	public virtual void DrawImageAccountingForTransparentBorder(Bitmap bitmap, int x, int y, Color borderColor, ThicknessCF borderThickness)
	{
		if (bitmap == null)
		{
			return;
		}
		if (borderColor.ToArgb() != 0)
		{
			CurrentGraphics.DrawImage(bitmap, x, y);
			return;
		}
		Rectangle srcRect = new Rectangle((int)borderThickness.Left, (int)borderThickness.Top, bitmap.Width - ((int)borderThickness.Left + (int)borderThickness.Right), bitmap.Height - ((int)borderThickness.Top + (int)borderThickness.Bottom));
		Rectangle destRect = srcRect;
		destRect.Offset(x, y);
		CurrentGraphics.DrawImage(bitmap, destRect, srcRect, GraphicsUnit.Pixel);
	}

	public virtual void DrawImage(Bitmap bitmap, Rectangle destinationRectangle)
	{
		if (bitmap == null)
		{
			return;
		}
		CurrentGraphics.DrawImage(bitmap, destinationRectangle, new Rectangle(0, 0, bitmap.Width, bitmap.Height), GraphicsUnit.Pixel);
	}

	public virtual void DrawImage(Bitmap bitmap, Rectangle destinationRectangle, int sourceX, int sourceY, int sourceWidth, int sourceHeight, GraphicsUnit sourceGraphicsUnit, ImageAttributes imageAttributes)
	{
		if (bitmap == null)
		{
			return;
		}
		CurrentGraphics.DrawImage(bitmap, destinationRectangle, sourceX, sourceY, sourceWidth, sourceHeight, sourceGraphicsUnit, imageAttributes);
	}

	/// <summary>
	/// The pixel at (0,0) is used as the transparent color key, so every pixel matching it is
	/// skipped when drawing.
	/// </summary>
	public virtual void DrawImageTransparent(Bitmap bitmap, Rectangle destinationRectangle)
	{
		if (bitmap == null)
		{
			return;
		}
		ImageAttributes imageAttributes = new ImageAttributes();
		try
		{
			Color pixel = bitmap.GetPixel(0, 0);
			imageAttributes.SetColorKey(pixel, pixel);
			CurrentGraphics.DrawImage(bitmap, destinationRectangle, 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, imageAttributes);
			imageAttributes.ClearColorKey();
		}
		finally
		{
			imageAttributes?.Dispose();
		}
	}

	public virtual void DrawImageTransparent(Bitmap bitmap, Rectangle destinationRectangle, Color transparentColor)
	{
		if (bitmap == null)
		{
			return;
		}
		ImageAttributes imageAttributes = new ImageAttributes();
		try
		{
			imageAttributes.SetColorKey(transparentColor, transparentColor);
			CurrentGraphics.DrawImage(bitmap, destinationRectangle, 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, imageAttributes);
			imageAttributes.ClearColorKey();
		}
		finally
		{
			imageAttributes?.Dispose();
		}
	}

	/// <summary>
	/// A passed Graphics overrides the current surface, which lets the bitmap-building helpers
	/// below draw onto a Graphics of their own bitmap; the other FillRectangle overloads follow the
	/// same pattern.
	/// </summary>
	public virtual void FillRectangle(Brush brush, int x, int y, int width, int height, Graphics graphics = null)
	{
		((graphics != null) ? graphics : CurrentGraphics).FillRectangle(brush, x, y, width, height);
	}

	public virtual void FillRectangle(Brush brush, Rectangle rect, Graphics graphics = null)
	{
		((graphics != null) ? graphics : CurrentGraphics).FillRectangle(brush, rect);
	}

	/// <summary>
	/// FillDirection.None draws nothing in the gradient overloads; solid fills have to go through
	/// the Brush overloads.
	/// </summary>
	public virtual void FillRectangle(int x, int y, int width, int height, Color gradientStartColor, Color gradientEndColor, FillDirection fillDirection, Graphics graphics = null)
	{
		if (fillDirection != FillDirection.None)
		{
			GradientFill.Rectangle(graphics ?? CurrentGraphics, new Rectangle(x, y, width, height), gradientStartColor, gradientEndColor, fillDirection, null);
		}
	}

	public virtual void FillRectangle(int x, int y, int width, int height, Color gradientStartColor, Color gradientEndColor, FillDirection fillDirection, Region clipRegion, Graphics graphics = null)
	{
		if (fillDirection != FillDirection.None)
		{
			GradientFill.Rectangle(graphics ?? CurrentGraphics, new Rectangle(x, y, width, height), gradientStartColor, gradientEndColor, fillDirection, clipRegion);
		}
	}

	public virtual void FillRectangle(Rectangle rect, Color gradientStartColor, Color gradientEndColor, FillDirection fillDirection, Graphics graphics = null)
	{
		if (fillDirection != FillDirection.None)
		{
			GradientFill.Rectangle((graphics != null) ? graphics : CurrentGraphics, rect, gradientStartColor, gradientEndColor, fillDirection, null);
		}
	}

	public virtual void FillEllipse(Brush brush, int x, int y, int width, int height)
	{
		CurrentGraphics.FillEllipse(brush, x, y, width, height);
	}

	public virtual void FillEllipse(Brush brush, Rectangle rect)
	{
		CurrentGraphics.FillEllipse(brush, rect);
	}

	public virtual void FillEllipse(int x, int y, int width, int height, Color gradientStartColor, Color gradientEndColor, FillDirection fillDirection)
	{
		if (fillDirection != FillDirection.None)
		{
			GradientFill.Ellipse(CurrentGraphics, x, y, width, height, gradientStartColor, gradientEndColor, fillDirection);
		}
	}

	public virtual void FillPolygon(Brush brush, Point[] points)
	{
		CurrentGraphics.FillPolygon(brush, points);
	}

	/// <summary>
	/// Adds change to each channel and clamps the result to 0–255; the color is built without alpha
	/// and so is opaque. Example: (250,10,128) with +20 gives (255,30,148).
	/// </summary>
	public static Color ChangeBrightness(Color color, int change)
	{
		double red = Math.Max(Math.Min(color.R + change, 255), 0);
		double green = Math.Max(Math.Min(color.G + change, 255), 0);
		double blue = Math.Max(Math.Min(color.B + change, 255), 0);
		return Color.FromArgb((int)red, (int)green, (int)blue);
	}

	/// <summary>
	/// Pens are cached by color and width, so repeated calls with the same pair return the same
	/// shared instance.
	/// </summary>
	public Pen CreateColorPen(Color color, float width)
	{
		ColorPenKey key = new ColorPenKey(color, width);
		Pen pen = (Pen)cachedPens[key];
		if (pen == null)
		{
			pen = new Pen(color, width);
			cachedPens.Add(key, pen);
			pensAndBrushes.Add(pen);
		}
		return pen;
	}

	public Pen CreateColorPen(Color color)
	{
		return CreateColorPen(color, 1f);
	}

	/// <summary>
	/// Brushes are keyed by the ARGB integer, so two Color values with equal ARGB share one brush.
	/// </summary>
	public SolidBrush CreateSolidBrush(Color color)
	{
		int argb = color.ToArgb();
		SolidBrush solidBrush = (SolidBrush)cachedBrushes[argb];
		if (solidBrush == null)
		{
			solidBrush = new SolidBrush(color);
			pensAndBrushes.Add(solidBrush);
			cachedBrushes.Add(argb, solidBrush);
		}
		return solidBrush;
	}

	public Bitmap CreateCachedTextBoxBackgroundBitmap(int width, int height, BrushCF background, Color borderColor, ThicknessCF borderThickness, BeveledBorders beveledBorders)
	{
		return CreateTextBoxBackgroundBitmap(width, height, background, borderColor, borderThickness, beveledBorders);
	}

	/// <summary>
	/// The bitmap is composed in order: the bevel drawn by beveledBorders, then the flat border,
	/// then the fill inside both. The temporary Graphics is disposed here; the returned bitmap
	/// belongs to the caller.
	/// </summary>
	public Bitmap CreateTextBoxBackgroundBitmap(int width, int height, BrushCF background, Color borderColor, ThicknessCF borderThickness, BeveledBorders beveledBorders)
	{
		Bitmap bitmap = new Bitmap(width, height);
		Graphics graphics = Graphics.FromImage(bitmap);
		try
		{
			Rectangle bounds = new Rectangle(0, 0, width, height);
			DrawAndBevel(graphics, bounds, background.StartColor, borderColor, (int)borderThickness.Top, beveledBorders);
			DrawBorder(bounds, borderColor, borderThickness, beveledBorders.BitmapEffect.BevelWidth, graphics);
			DrawFill(bounds, background, borderThickness, beveledBorders.BitmapEffect.BevelWidth, graphics);
		}
		finally
		{
			graphics?.Dispose();
		}
		return bitmap;
	}

	/// <summary>
	/// An empty color or thickness draws nothing. With a bevel, only the Top thickness is used,
	/// through the uniform overload. Without one, four strips (left, top, right, bottom) are filled
	/// and overlap at the corners.
	/// </summary>
	public void DrawBorder(Rectangle bounds, Color borderColor, ThicknessCF borderThickness, int bevelWidth, Graphics graphics = null)
	{
		if (borderColor.IsEmpty || borderThickness.IsEmpty)
		{
			return;
		}
		if (bevelWidth > 0)
		{
			DrawBorder(bounds, borderColor, (int)borderThickness.Top, bevelWidth, graphics);
			return;
		}
		Brush brush = CreateSolidBrush(borderColor);
		FillRectangle(brush, bounds.Left, bounds.Top, (int)borderThickness.Left, bounds.Height, graphics);
		FillRectangle(brush, bounds.Left, bounds.Top, bounds.Width, (int)borderThickness.Top, graphics);
		FillRectangle(brush, bounds.Left + bounds.Width - (int)borderThickness.Right, bounds.Top, (int)borderThickness.Right, bounds.Height, graphics);
		FillRectangle(brush, bounds.Left, bounds.Bottom - (int)borderThickness.Bottom, bounds.Width, (int)borderThickness.Bottom, graphics);
	}

	/// <summary>
	/// Only the part of the border beyond the bevel is drawn, just inside the bevel band. Example:
	/// thickness 5 and bevel 2 shrink the bounds by 2 on each side and draw strips 3 wide; a
	/// thickness not greater than the bevel draws nothing.
	/// </summary>
	public void DrawBorder(Rectangle bounds, Color borderColor, int borderThickness, int bevelWidth, Graphics graphics = null)
	{
		if (borderColor.IsEmpty || borderThickness < 1)
		{
			return;
		}
		int flatBorderWidth = borderThickness - bevelWidth;
		if (flatBorderWidth >= 1)
		{
			bounds.Inflate(-bevelWidth, -bevelWidth);
			Brush brush = CreateSolidBrush(borderColor);
			FillRectangle(brush, bounds.Left, bounds.Top, flatBorderWidth, bounds.Height, graphics);
			FillRectangle(brush, bounds.Left, bounds.Top, bounds.Width, flatBorderWidth, graphics);
			FillRectangle(brush, bounds.Left + bounds.Width - flatBorderWidth, bounds.Top, flatBorderWidth, bounds.Height, graphics);
			FillRectangle(brush, bounds.Left, bounds.Bottom - flatBorderWidth, bounds.Width, flatBorderWidth, graphics);
		}
	}

	public void DrawFill(Rectangle bounds, BrushCF background, ThicknessCF borderThickness, int bevelWidth, Graphics graphics = null)
	{
		DrawFillInner(GetContentRectangle(bounds, borderThickness, bevelWidth), background, graphics);
	}

	public void DrawFill(Rectangle bounds, BrushCF background, int borderThickness, int bevelWidth, Graphics graphics = null)
	{
		DrawFillInner(GetContentRectangle(bounds, borderThickness, bevelWidth), background, graphics);
	}

	/// <summary>
	/// A null background or an empty start color leaves the area untouched; otherwise it is filled
	/// with a cached solid brush or with a gradient, depending on FillDirection.
	/// </summary>
	private void DrawFillInner(Rectangle rect, BrushCF background, Graphics graphics)
	{
		if (background == null || background.StartColor == Color.Empty)
		{
			return;
		}
		if (background.FillDirection == FillDirection.None)
		{
			FillRectangle((Brush)CreateSolidBrush(background.StartColor), rect, graphics);
		}
		else
		{
			FillRectangle(rect, background.StartColor, background.EndColor, background.FillDirection, graphics);
		}
	}

	/// <summary>
	/// Without a bevel, each side is inset by its own thickness, and width and height are clamped
	/// at 0 so thick borders on a small rectangle give an empty rectangle rather than a negative
	/// one.
	/// </summary>
	public Rectangle GetContentRectangle(Rectangle bounds, ThicknessCF borderThickness, int bevelWidth)
	{
		if (bevelWidth > 0)
		{
			return GetContentRectangle(bounds, (int)borderThickness.Top, bevelWidth);
		}
		bounds.X += (int)borderThickness.Left;
		bounds.Y += (int)borderThickness.Top;
		bounds.Width = Math.Max(0, bounds.Width - ((int)borderThickness.Left + (int)borderThickness.Right));
		bounds.Height = Math.Max(0, bounds.Height - ((int)borderThickness.Top + (int)borderThickness.Bottom));
		return bounds;
	}

	/// <summary>
	/// Insets every side by the larger of borderThickness and bevelWidth. Example: bounds
	/// (0,0,100,40), thickness 3 and bevel 5 give (5,5,90,30).
	/// </summary>
	public Rectangle GetContentRectangle(Rectangle bounds, int borderThickness, int bevelWidth)
	{
		int borderExcess = borderThickness - bevelWidth;
		int inset = bevelWidth;
		if (borderExcess > 0)
		{
			inset = borderThickness;
		}
		bounds.Inflate(-inset, -inset);
		bounds.Width = Math.Max(0, bounds.Width);
		bounds.Height = Math.Max(0, bounds.Height);
		return bounds;
	}

	/// <summary>
	/// Clips the background Graphics to the paint rectangle and routes later drawing to the
	/// background bitmap; ConfigureForForeground must follow to remove that clip and switch back.
	/// </summary>
	internal void ConfigureForBackground(PaintEventArgs e)
	{
		backgroundGraphics.Clip = new Region(e.ClipRectangle);
		CurrentSurface = GraphicsSurface.BackgroundGraphics;
	}

	internal void ConfigureForForeground(PaintEventArgs e)
	{
		CleanClipping(backgroundGraphics);
		CurrentSurface = GraphicsSurface.ForegroundGraphics;
	}

	private void DrawAndBevel(Graphics graphics, Rectangle rectangle, Color fillColor, Color borderColor, int borderThickness, BeveledBorders beveledBorders)
	{
		beveledBorders.Draw(this, rectangle, fillColor, borderColor, borderThickness, graphics);
	}

	/// <summary>
	/// Only a finite clip is reset; the Region read from the Graphics is disposed after ResetClip.
	/// </summary>
	private void CleanClipping(Graphics graphics)
	{
		Region clip = graphics.Clip;
		if (clip != null && !graphics.Clip.IsInfinite(graphics))
		{
			Region region = graphics.Clip;
			graphics.ResetClip();
			region.Dispose();
		}
	}

	private GraphicsSurface CurrentSurface
	{
		get
		{
			return currentGraphics;
		}
		set
		{
			currentGraphics = value;
		}
	}

	/// <summary>
	/// Returns the background Graphics only when the current surface is the background; every other
	/// value maps to the foreground.
	/// </summary>
	public Graphics CurrentGraphics
	{
		get
		{
			if (currentGraphics == GraphicsSurface.ForegroundGraphics)
			{
				return foregroundGraphics;
			}
			return backgroundGraphics;
		}
	}
}
