namespace Peldevio.ApplicationFramework.Common.Printer.Document
{
    /// <summary>
    /// represents a linebreak
    /// </summary>
    public class LineBreak : Inline
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LineBreak()
            : base(string.Empty)
        {
        }

        /// <summary>
        /// clone
        /// </summary>
        /// <returns></returns>
        public override Inline Clone()
        {
            // Carries no text, so a new instance is enough; the Font of the source is not copied.
            return new LineBreak();
        }
    }
}
