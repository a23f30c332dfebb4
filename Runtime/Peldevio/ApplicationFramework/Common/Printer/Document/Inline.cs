using Peldevio.ApplicationFramework.Interfaces.Printer;

namespace Peldevio.ApplicationFramework.Common.Printer.Document
{
    /// <summary>
    /// Text elements that can appear within Chapter.
    /// </summary>
    public abstract class Inline
    {
        private string m_text;

        /// <summary>
        /// FontStyle here is the printer interface type, not System.Drawing's enum.
        /// </summary>
        private FontStyle m_font;

        protected Inline(string text)
        {
            Text = text;
        }

        /// <summary>
        /// Each subclass must return a new instance of its own type so that a copy can be edited
        /// without touching the source.
        /// </summary>
        public abstract Inline Clone();

        /// <summary>
        /// Get the text.
        /// </summary>
        public string Text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        /// <summary>
        /// Get font.
        /// </summary>
        public FontStyle Font
        {
            get { return m_font; }
            set { m_font = value; }
        }
    }
}
