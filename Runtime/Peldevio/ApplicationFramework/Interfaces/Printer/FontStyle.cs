using System.Drawing;

namespace Peldevio.ApplicationFramework.Interfaces.Printer
{
    /// <summary>
    /// The font of a printed text.
    /// </summary>
    public class FontStyle
    {
        public FontStyle()
        {
            FontFamiliy = "Tahoma";
            Size = 10;
            Weight = 400;
            Color = Color.Black;
        }

        /// <summary>
        /// The font's face name.
        /// </summary>
        public string FontFamiliy { get; set; }

        /// <summary>
        /// The size in points.
        /// </summary>
        public float Size { get; set; }

        /// <summary>
        /// The weight, 400 normal and 700 bold.
        /// </summary>
        public int Weight { get; set; }

        public bool Italic { get; set; }

        public bool Underline { get; set; }

        public bool StrikeOut { get; set; }

        public bool Superscript { get; set; }

        public bool Subscript { get; set; }

        public Color Color { get; set; }
    }
}
