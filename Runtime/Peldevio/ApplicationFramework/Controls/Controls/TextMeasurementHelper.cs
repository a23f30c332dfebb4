using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.WindowsCE.Forms;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Exceptions;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// Caches are plain static collections used without locks, so calls are expected from one
    /// thread.
    /// </summary>
    public static class TextMeasurementHelper
    {
        private static readonly LfuCache<MeasureStringCacheKey, SizeF> measureStringCache;
        private static readonly Dictionary<FontKey, Font> FontCache;
        private static readonly Graphics onScreenGraphics;

        private static INativeAPI nativeApi;
        private static INativeAPI NativeApi
        {
            // Resolves the native API lazily on first use and keeps it afterwards.
            get { return (nativeApi = (nativeApi ?? ServiceContainerCF.GetService<INativeAPI>())); }
        }

        static TextMeasurementHelper()
        {
            // Holds at most 1000 measured sizes keyed by text and font, with least-frequently-used
            // eviction.
            measureStringCache = new LfuCache<MeasureStringCacheKey, SizeF>(1000, new MeasureStringCacheKey.EqualityComparer());
            onScreenGraphics = OffscreenGraphics.Instance.CurrentGraphics;
            FontCache = new Dictionary<FontKey, Font>();
        }

        public static Size MeasureString(String text, int width, Font font)
        {
            IntPtr backupHdc;

            // A width of zero becomes 1 so DT_WORDBREAK still has a positive wrapping width.
            if (width == 0)
                width = 1;

            IntPtr hdc = onScreenGraphics.GetHdc();
            try
            {
                IntPtr fontHandle = font.ToHfont();
                // The previous object is selected back before the font handle is deleted, since a
                // selected GDI object should not be deleted.
                backupHdc = NativeApi.SelectObject(hdc, fontHandle);

                SimpleRect rect;
                rect.left = rect.top = 0;
                rect.right = width;
                // With DT_CALCRECT, DrawText only computes the rectangle. It widens the right edge
                // and grows the bottom to fit the wrapped text, so the 30 is only a starting
                // value.
                rect.bottom = 30;
                int height = NativeApi.DrawText(hdc, text, text.Length, ref rect,
                    DrawTextFlags.DT_CALCRECT | DrawTextFlags.DT_LEFT | DrawTextFlags.DT_NOCLIP | DrawTextFlags.DT_TOP | DrawTextFlags.DT_WORDBREAK);
                width = rect.right;
                NativeApi.SelectObject(hdc, backupHdc);
                NativeApi.DeleteObject(fontHandle);

                // Adds 20% to the height as spacing. A returned height of 40 gives 48.
                Size finalSize = new Size(width, (int)(height * 1.2));
                return finalSize;
            }
            finally
            {
                onScreenGraphics.ReleaseHdc(hdc);
            }
        }

        /// <summary>
        /// Cached sizes are reused, so a changed Graphics scale would not show until the entry is
        /// evicted.
        /// </summary>
        public static SizeF MeasureString(String text, Font font)
        {
            SizeF size;
            MeasureStringCacheKey key = new MeasureStringCacheKey(text, font);
            if (!measureStringCache.TryGetValue(key, out size))
            {
                size = onScreenGraphics.MeasureString(text, font);
                measureStringCache.Add(key, size);
            }
            return size;
        }

        public static float FontSizeToPoints(double pixelSize)
        {
            // Converts pixels at 96 DPI to points, rounded to one decimal place. 16 px gives 12.0
            // pt, and 13 px gives 9.8 pt.
            return Convert.ToSingle(Math.Round(pixelSize * 72 / 96, 1));
        }
       
        /// <summary>
        /// Get a font style based on the given parameters.
        /// </summary>
        /// <param name="isBold">Bold text.</param>
        /// <param name="isItalic">Italic text.</param>
        /// <param name="isUnderline">Underlined text.</param>
        /// <returns>The style that describes the font.</returns>
        public static FontStyle GetFontStyle(bool isBold, bool isItalic, bool isUnderline)
        {
            FontStyle style = FontStyle.Regular;

            if (isBold)
                style |= FontStyle.Bold;

            if (isItalic)
                style |= FontStyle.Italic;

            if (isUnderline)
                style |= FontStyle.Underline;

            return style;
        }

        public static Font GetFont(string familyName, int pixelSize, bool isBold, bool isItalic, bool isUnderline)
        {
            var style = TextMeasurementHelper.GetFontStyle(isBold, isItalic, isUnderline);

            return GetFont(familyName, pixelSize, style);
        }

        public static Font CreateFont(string familyName, int pixelSize, bool isBold, bool isItalic, bool isUnderline)
        {
            var style = TextMeasurementHelper.GetFontStyle(isBold, isItalic, isUnderline);

            return InternalCreateFont(familyName, pixelSize, style);
        }

        private static Font GetFont(string familyName, int pixelSize, FontStyle style)
        {
            if (familyName == null)
                throw new ArgumentNullException("familyName");

            // The style is part of the key as text, so each combination of bold, italic and
            // underline is cached separately.
            var key  = new FontKey(familyName, pixelSize, style.ToString());

            Font font;
            if (!FontCache.TryGetValue(key, out font))
            {
                font = InternalCreateFont(familyName, pixelSize, style);
                // Cached fonts are shared and never removed, so callers must not dispose them.
                // CreateFont returns a new, uncached font instead.
                FontCache.Add(key, font);
            }

            return font;
        }

        /// <summary>
        /// Creates a font.
        /// </summary>
        /// <param name="familyName">The name that describes the font family.</param>
        /// <param name="pixelSize">Font size in pixel.</param>
        /// <param name="style">The style that describes how the font looks.</param>
        /// <returns>The font that has the specified name, size and style</returns>
        private static Font InternalCreateFont(string familyName, int pixelSize, FontStyle style)
        {
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
                return CreateFontFromLogFont(familyName, pixelSize, style);
            else
                return CreateFontFromPointSize(familyName, pixelSize, style);
        }

        /// <summary>
        /// Creates a font on a CE device.
        /// </summary>
        /// <remarks>
        /// Beware that calling this method with a pixelSize of 0 (or very small) will create a default font
        /// of the Windows CE device, typically Tahoma.
        /// </remarks>
        /// <param name="familyName">The name that describes the font family.</param>
        /// <param name="pixelSize">Font size in pixel.</param>
        /// <param name="style">The style that describes how the font looks.</param>
        /// <returns>The font that has the specified name, size and style</returns>
        private static Font CreateFontFromLogFont(string familyName, int pixelSize, FontStyle style)
        {
            LogFont logFont = new LogFont();

            // Win32 requires the pixel height to be negative.
            logFont.Height = -(pixelSize);
            logFont.FaceName = familyName;
            logFont.CharSet = LogFontCharSet.Default;
            logFont.Quality = LogFontQuality.NonAntiAliased;

            if ((style & FontStyle.Bold) == FontStyle.Bold)
            {
                logFont.Weight = LogFontWeight.Bold;
            }
            if ((style & FontStyle.Underline) == FontStyle.Underline)
            {
                logFont.Underline = 1;
            }
            if ((style & FontStyle.Italic) == FontStyle.Italic)
            {
                logFont.Italic = 1;
            }
            logFont.OutPrecision = LogFontPrecision.Default;
            logFont.ClipPrecision = LogFontClipPrecision.Default;
            // No particular pitch or family is requested, so the face name decides which font is
            // used.
            logFont.PitchAndFamily = LogFontPitchAndFamily.Default | LogFontPitchAndFamily.DontCare; // should be OK for the family face name..
            Font font = Font.FromLogFont(logFont);

            return font;
        }

        /// <summary>
        /// Creates a font on a desktop device.
        /// </summary>
        /// <param name="familyName">The name that describes the font family.</param>
        /// <param name="pixelSize">Font size in pixel.</param>
        /// <param name="style">The style that describes how the font looks.</param>
        /// <returns>The font that has the specified name, size and style</returns>
        private static Font CreateFontFromPointSize(string familyName, int pixelSize, FontStyle style)
        {
            var pointSize = FontSizeToPoints(pixelSize);

            return new Font(familyName, pointSize, style);
        }
    }
}
