using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces.Printer;

namespace Peldevio.ApplicationFramework.Common.Printer.Document
{
    /// <summary>
    /// represents a Block
    /// </summary>
    public class Paragraph : Block
    {
        private Alignment m_horizontalAlignment;

        private TextWrapping m_textWrapping;
        
        /// <summary>
        /// Order matters: spans and line breaks are laid out in list order.
        /// </summary>
        private IList<Inline> m_inline;

        /// <summary>
        /// Constructor
        /// </summary>
        public Paragraph()
        {
            // The list is created here so that Add calls never see null unless a caller assigns
            // null.
            Inline = new List<Inline>();
            Padding = new Thickness(0f, 0f, 0f, 0f);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="text"></param>
        /// <param name="fontStyle"></param>
        public Paragraph(
            string text, FontStyle fontStyle)
            : this()
        {
            // Example: "a\n\nb" splits into "a", "" and "b", giving Span a, LineBreak, LineBreak,
            // Span b, LineBreak before the trim below.
            string[] stringSplit = text.Split('\n');

            for (int i = 0; i < stringSplit.Length; i++)
            {
                // An empty piece still adds its line break, so blank lines survive as consecutive
                // breaks.
                if (!string.IsNullOrEmpty(stringSplit[i]))
                {
                    Inline.Add(new Span(stringSplit[i]) { Font = fontStyle });
                }

                // Every piece gets a trailing break, and the last one is removed below.
                Inline.Add(new LineBreak { Font = fontStyle });
            }

            // Split always returns at least one element, so at least one break was added and this
            // removal cannot fail; text without '\n' ends up as a single Span.
            Inline.RemoveAt(Inline.Count - 1);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="text"></param>
        public Paragraph(string text)
            : this(text, new FontStyle())
        { }

        /// <summary>
        /// Gets or sets the horizontal alignment.
        /// </summary>
        public Alignment HorizontalAlignment
        {
            get { return m_horizontalAlignment; }
            set { m_horizontalAlignment = value; }
        }

        /// <summary>
        /// Gets or sets the text wrapping.
        /// </summary>
        public TextWrapping TextWrapping
        {
            get { return m_textWrapping; }
            set { m_textWrapping = value; }
        }

        /// <summary>
        /// Gets or Sets the Inlines
        /// </summary>
        public IList<Inline> Inline
        {
            get { return m_inline; }
            set { m_inline = value; }
        }
    }
}
