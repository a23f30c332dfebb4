using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Common.Font
{
    /// <summary>
    /// Turns font family names into WPF font families and WPF font families into GDI fonts.
    /// </summary>
    public class FontConverterHelper
    {
        /// <summary>
        /// The GDI font of the family at the default GUI font size; null for no family.
        /// </summary>
        public System.Drawing.Font ConvertFromWPFFamily(FontFamily fontFamily)
        {
            if (fontFamily == null)
            {
                return null;
            }
            return new System.Drawing.Font(fontFamily.Source, System.Drawing.SystemFonts.DefaultFont.Size);
        }

        /// <summary>
        /// The WPF font family of the name; an empty name throws ArgumentException.
        /// </summary>
        public FontFamily ConvertToWPFFamily(string fontName)
        {
            return new FontFamily(fontName);
        }
    }
}
