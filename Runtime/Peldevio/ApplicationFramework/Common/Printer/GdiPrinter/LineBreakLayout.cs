/*
 * Lays out a forced line break as an element with no text. It takes the whole available width, so
 * nothing else fits beside it, and it is as tall as one line in its inline's font.
 */
using System;
using System.Drawing;
using Peldevio.ApplicationFramework.Common.Printer.Document;
using Peldevio.ApplicationFramework.Interfaces.Printer;

namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter
{
    public class LineBreakLayout : TextLayoutElementBase
    {
        public LineBreakLayout(IGdiWrapper gdi, Inline inline) : base (gdi, inline)
        {
            
        }

        protected override Size Measure(Size availableSize)
        {
            // Using the full width makes the text that follows start on a new line.
            DesiredSize = new Size(availableSize.Width, GetFontHeight());
            return DesiredSize;
        }

        protected int GetFontHeight()
        {
			int charCount = int.MaxValue;
            int charFitCount;

			LogFontWrapper font = CreateLogFontFromFontStyle(this.m_Inline.Font);

			IntPtr pFont = CreateFont (font);

			// Measuring an empty string with unbounded width yields only the font's line height.
			Size size = GetTextDimensions(charCount, pFont, out charFitCount, "");

            return size.Height;
        }

		/// <summary>
		/// The copy shares the same Inline instead of cloning it.
		/// </summary>
		protected override ILayoutElement Clone()
		{
			return new LineBreakLayout (m_Gdi, m_Inline);
		}
    }
}
