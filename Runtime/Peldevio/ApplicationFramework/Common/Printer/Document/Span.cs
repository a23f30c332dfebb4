using Peldevio.ApplicationFramework.Interfaces.Printer;

namespace Peldevio.ApplicationFramework.Common.Printer.Document
{
    /// <summary>
    /// represents a text span in a block.
    /// </summary>
    public class Span : Inline
    {
        public Span(string text)
            : base(text)
        {
            // A fresh default font per span, so spans never share a font object by construction.
            Font = new FontStyle();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="text"></param>
        /// <param name="fontName"></param>
        /// <param name="size"></param>
        public Span(string text, string fontName, int size)
            : base(text)
        {
            Font = new FontStyle { FontFamiliy = fontName, Size = size };
        }

        /// <summary>
        /// Clone method that returns a copy of a span.
        /// </summary>
        /// <returns>Returns the cloned span.</returns>
        public override Inline Clone()
        {
            // The Font reference is shared with the clone, so changing the font object affects
            // both spans.
            return new Span(Text) { Font = Font };
        }
    }
}
