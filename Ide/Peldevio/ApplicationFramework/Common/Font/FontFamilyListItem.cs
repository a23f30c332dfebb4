using System.Windows.Media;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Font
{
    /// <summary>
    /// A font family in a font list, shown by its family name.
    /// </summary>
    public class FontFamilyListItem : IFontFamilyListItem
    {
        public FontFamilyListItem(FontFamily fontFamily)
        {
            FontFamily = fontFamily;
        }

        public FontFamily FontFamily { get; }

        public string DisplayName => FontFamily.Source;
    }
}
