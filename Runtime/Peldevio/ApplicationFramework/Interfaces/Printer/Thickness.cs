namespace Peldevio.ApplicationFramework.Interfaces.Printer
{
    /// <summary>
    /// Defines the padding 
    /// </summary>
    public class Thickness
    {     
        /// <summary>
        /// Initializes a new instance of the Thickness class with the same padding applied to all sides.
        /// </summary>
        /// <param name="padding">value of padding which should applied to all sides</param>
        public Thickness(float padding) : this(padding,padding,padding,padding)  {}

        /// <summary>
        /// Initializes a new instance of the Thickness class
        /// </summary>
        /// <param name="left">left padding</param>
        /// <param name="top">top padding</param>
        /// <param name="right">right padding</param>
        /// <param name="bottom">bottom padding</param>
        public Thickness(float left, float top, float right, float bottom)
        {
            // Assignment order has no effect; each side is stored independently, so new
            // Thickness(2) gives 2 on all four sides.
            this.Bottom = bottom;
            this.Left = left;
            this.Right = right;
            this.Top = top;
        }

        /// <summary>
        /// Gets or sets the bottom
        /// </summary>
        public float Bottom { get; set; }
        /// <summary>
        /// Gets or sets the left
        /// </summary>
        public float Left { get; set; }
        /// <summary>
        /// Gets or sets the Right
        /// </summary>
        public float Right { get; set; }
        /// <summary>
        /// Gets or sets the Top
        /// </summary>
        public float Top { get; set; }
    }
    /// <summary>
    /// Carries the fields of a GDI LOGFONT as plain properties, one property per font attribute.
    /// </summary>
    public class LogFontWrapper
    {
        public int Height { get; set; }
        public int Width { get; set; }
        public int Escapement { get; set; }
        public int Orientation { get; set; }
        public int Weight { get; set; }
        public byte Italic { get; set; }
        public byte Underline { get; set; }
        public byte StrikeOut { get; set; }
        public byte CharSet { get; set; }
        public byte OutPrecision { get; set; }
        public byte ClipPrecision { get; set; }
        public byte Quality { get; set; }
        public byte PitchAndFamily { get; set; }
        public string FaceName { get; set; }
    }
}
