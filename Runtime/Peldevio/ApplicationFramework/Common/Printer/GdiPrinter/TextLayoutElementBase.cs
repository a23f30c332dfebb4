using System;
using System.Drawing;
using Peldevio.ApplicationFramework.Common.Printer.Document;
using Peldevio.ApplicationFramework.Interfaces.Printer;
using FontStyle = Peldevio.ApplicationFramework.Interfaces.Printer.FontStyle;

namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter
{
    /// <summary>
    /// Base of the layout elements of an inline text: creates its font on the device and measures the text with it.
    /// </summary>
    public abstract class TextLayoutElementBase : LayoutElementBase, ITextLayoutElement
    {
        private const int LogPixelsY = 90;
        private const int PointsPerInch = 72;

        protected TextLayoutElementBase(IGdiWrapper gdi, Inline inline)
            : base(gdi, inline)
        {
        }

        /// <summary>
        /// A text that can't be split returns null: it goes whole to the next row.
        /// </summary>
        protected virtual ITextLayoutElement ApplyWrapStrategy(int width)
        {
            return null;
        }

        /// <summary>
        /// The device's logical font for the font style (its size in points turned into the device's pixels).
        /// </summary>
        protected LogFontWrapper CreateLogFontFromFontStyle(FontStyle fontStyle)
        {
            return new LogFontWrapper
            {
                Height = -(int)Math.Round(fontStyle.Size * m_Gdi.GetDeviceCaps(LogPixelsY) / PointsPerInch),
                Weight = fontStyle.Weight,
                Italic = (byte)(fontStyle.Italic ? 1 : 0),
                Underline = (byte)(fontStyle.Underline ? 1 : 0),
                StrikeOut = (byte)(fontStyle.StrikeOut ? 1 : 0),
                FaceName = fontStyle.FontFamiliy
            };
        }

        /// <summary>
        /// Creates the font on the device and selects it, so that text is measured and drawn with it.
        /// </summary>
        protected IntPtr CreateFont(LogFontWrapper font)
        {
            IntPtr fontHandle = m_Gdi.CreateFontIndirect(font);
            m_Gdi.SelectObject(fontHandle);
            return fontHandle;
        }

        /// <summary>
        /// The size of the text in the font, and how many of its characters fit in the width.
        /// </summary>
        protected Size GetTextDimensions(int maxWidth, IntPtr font, out int charFitCount, string text)
        {
            if (font != IntPtr.Zero)
            {
                m_Gdi.SelectObject(font);
            }

            Size size;
            m_Gdi.GetTextExtentExPoint(text, text.Length, maxWidth, out charFitCount, null, out size);
            return size;
        }

        ITextLayoutElement ITextLayoutElement.ApplyWrapStrategy(int width)
        {
            return ApplyWrapStrategy(width);
        }
    }
}
