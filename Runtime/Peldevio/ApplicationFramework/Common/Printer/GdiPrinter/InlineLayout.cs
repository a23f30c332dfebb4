/*
 * Lays out and draws one inline run of text through the GDI wrapper. Measure records the run's
 * size in its full font and, for subscript or superscript spans, also its size in the reduced
 * font. Arrange stores the rectangle that Draw later writes the text into. When a line is too
 * narrow, ApplyWrapStrategy cuts the text at the last space or hyphen that fits. This element
 * keeps the head, and a new element is returned for the tail. Measure and Arrange must both run
 * before Draw, because Draw reads the rectangle and measured sizes they set.
 */
using System;
using System.Drawing;
using Peldevio.ApplicationFramework.Common.Printer.Document;
using Peldevio.ApplicationFramework.Interfaces.Printer;
using Peldevio.ApplicationFramework.Common.Printer;
using Span = Peldevio.ApplicationFramework.Common.Printer.Document.Span;
using Paragraph = Peldevio.ApplicationFramework.Common.Printer.Document.Paragraph;

namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter
{
    public class InlineLayout : TextLayoutElementBase
    {
        /// <summary>
        /// Set by Arrange and used by Draw as the text origin; it stays empty until Arrange runs.
        /// </summary>
        private Rectangle m_Rect;
        /// <summary>
        /// Size in the reduced script font; it stays zero for plain text, so
        /// GetXOffsetForSuperscript then returns 0.
        /// </summary>
        private Size m_NonSubFontSize;
        /// <summary>
        /// Full-font size from the last Measure call.
        /// </summary>
        private Size m_MeasuredSize;

        public InlineLayout(IGdiWrapper gdi, Inline inline) : base (gdi, inline)
        {
        }

		protected override Size Measure(Size availableSize)
        {
			int charsFit;
			// Measuring with the unscaled font first gives the height of a full-size line.
			Size size = GetTextDimensionsFromInlineFont(availableSize, FontScript.None, out charsFit);
			m_MeasuredSize = size;

            if (IsSuperOrSubScript(m_Inline))
            {
				m_NonSubFontSize = GetTextDimensionsFromInlineFont(availableSize, FontScript.Script, out charsFit);
                // Width comes from the reduced font and height from the full font, so the line
                // keeps its full height while the run takes only the width it actually draws.
                DesiredSize = new Size(m_NonSubFontSize.Width, m_MeasuredSize.Height);
                return DesiredSize;
            }

            DesiredSize = new Size(m_MeasuredSize.Width, m_MeasuredSize.Height);
            return DesiredSize;
        }

        protected override ILayoutElement Arrange(Rectangle allocatedRect)
        {
            m_Rect = allocatedRect;
            return null;
        }

        protected override ITextLayoutElement ApplyWrapStrategy(int width)
        {
			int charsFit;
			// Measures with the same font choice Draw uses, so charsFit matches what would really
			// be drawn; the height is unbounded because only width limits the fit.
			GetTextDimensionsFromInlineFont(new Size(width, int.MaxValue), FontScript.Script, out charsFit);

			// Returning null means no split is possible at this width.
			if (charsFit == 0)
            {
                return null;
            }

            // Cloning before the text changes lets the tail keep the same font and style.
            Inline restOfInline = (Inline) m_Inline.Clone();

			SplitText splitText = FindAndRemoveBreakPoint(charsFit, m_Inline.Text);
            restOfInline.Text = splitText.Tail;
			// The head is kept by changing this element's Inline in place, so the shared Inline
			// object loses the tail text.
			this.m_Inline.Text = splitText.Head;

            return new InlineLayout(m_Gdi, restOfInline);
        }

        protected override void Draw()
        {
			// The finally block deletes the font even if ExtTextOut throws.
			IntPtr fontWrapper = CreateFontFromInlineFont(FontScript.Script);
            try
            {
                // Despite its name, this value is added to Top, so it shifts the text vertically.
                int xOffset = GetXOffsetForSuperscript();
                m_Gdi.ExtTextOut(m_Rect.Left, m_Rect.Top + xOffset, 0, IntPtr.Zero, m_Inline.Text, m_Inline.Text.Length, IntPtr.Zero);
            }
            finally
            {
                m_Gdi.DeleteObject(fontWrapper);
            }
        }

        private int GetXOffsetForSuperscript()
        {
            if (m_NonSubFontSize.Height == 0)
            {
                return 0;
            }

            if (((Span) m_Inline).Font.Subscript)
            {
                // Pushes subscript down to the bottom of the full-height line; for example, a full
                // height of 20 and a reduced height of 13 draw the text 7 units lower.
                return m_MeasuredSize.Height - m_NonSubFontSize.Height;
            }

            return 0;
        }
        /// <summary>
        /// Only the inline is cloned, so the copy starts with empty sizes and rectangle and needs
        /// Measure and Arrange again.
        /// </summary>
        protected override ILayoutElement Clone()
        {
            return new InlineLayout(m_Gdi, m_Inline.Clone());
        }

		private Size GetTextDimensionsFromInlineFont(Size availableSize, FontScript script, out int charFitCount)
		{
			IntPtr font = CreateFontFromInlineFont (script);

			return GetTextDimensions (availableSize.Width, font, out charFitCount, m_Inline.Text);
		}

        private IntPtr CreateFontFromInlineFont(FontScript script)
        {
            if (!IsSpan(m_Inline))
            {
                // Inlines that are not spans get IntPtr.Zero and no text colour.
                return IntPtr.Zero;
            }

            Span inlineSpan = m_Inline as Span;

            // The text colour is set each time a font is made, including during measurement.
            SetTextColor(inlineSpan.Font.Color);
			LogFontWrapper lookupFont = CreateLogFontFromFontStyle(inlineSpan.Font);

            if (script == FontScript.Script && IsSuperOrSubScript(m_Inline))
            {
                ResizeFont(lookupFont);
            }

            return CreateFont(lookupFont);
        }

        private void SetTextColor(System.Drawing.Color color)
        {
			// Packs the colour as a GDI COLORREF with red in the low byte; for example, (255, 128,
			// 0) gives 255 + 32768 = 33023.
			int colorCode = color.R + (color.G << 8) + (color.B << 16);
            m_Gdi.SetTextColor(colorCode);
        }

        private void ResizeFont(LogFontWrapper font)
        {
            // Uses integer division, so a width of 10 becomes 5 and a height of 20 becomes
            // (20/3)*2 = 12.
            font.Width /= 2;
            font.Height = (font.Height/3)*2;
        }

        private bool IsSuperOrSubScript(Inline inline)
        {
            if (!IsSpan(m_Inline))
            {
                return false;
            }

            Span inlineSpan = (Span) inline;
            return inlineSpan.Font.Subscript || inlineSpan.Font.Superscript;
        }
        private static bool IsSpan(Inline inline)
        {
            return inline is Span;
        }

        private SplitText FindAndRemoveBreakPoint(int charFitCount, string text)
        {
            // Holds exactly the characters that fit; charFitCount above the text length makes
            // Substring throw.
            var textRest = text.Substring(0, charFitCount);
            int lastSpaceIndex = textRest.LastIndexOfAny(new[] {' ', '-'});
            // With no space or hyphen in the part that fits, the text is cut hard at the fit
            // count; for example, "abcdef" with 4 fitting gives "abcd" and "ef".
            if (lastSpaceIndex == -1)
            {
				return new SplitText
				{
					Tail = text.Substring(charFitCount, text.Length - charFitCount),
					Head = text.Substring(0, charFitCount)
				};
            }

            // Breaks after the last space or hyphen. For example, "hello world foo" with 13
            // fitting finds the space at index 11. That gives the head "hello world " and the tail
            // "foo", and the separator stays at the end of the head.
            return new SplitText
            {
				Tail = text.Substring(lastSpaceIndex+1, text.Length - (lastSpaceIndex+1))
								.TrimEnd(),
	            Head = m_Inline.Text.Substring(0, lastSpaceIndex+1)
					  				.TrimStart()
            };
        }

        public class SplitText
        {
            private string head;
            private string tail;

            public string Head { get { return head; } set { head = value; } }
            public string Tail { get { return tail; } set { tail = value; } }
        }
    }
}
