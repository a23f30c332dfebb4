namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum NewLineCharType
    {
        NONE = 0,
        /// <summary>
        /// CRLF is a carriage return followed by a line feed, "\r\n".
        /// </summary>
        CRLF = 1,
        CR = 2,
        LF = 3,
        Cr = CR,
        Lf = LF,
        /// <summary>
        /// The serial printer's name of the two-character new line.
        /// </summary>
        LfCr = CRLF,
        CR_LF = CRLF
    }
}
