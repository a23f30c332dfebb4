using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IFontService
    {
        /// <summary>
        /// Gets a list of fully qualified file-paths of fonts that are used by at least one IFontInfo.
        /// </summary>
        /// <param name="elements">A Collection of FrameworkElements for which the Fonts should be determined.</param>
        /// <returns>A list of fully qualified file paths.</returns>
        IList<string> GetFontFiles(ICollection elements);

        /// <summary>
        /// Gets a fully qualified file-path of the passed font
        /// </summary>
        /// <param name="fontInfo">the requested font info</param>
        /// <returns>a fully qualified file-path</returns>
        string GetFontFile(IFontManagerInfo fontInfo);

        /// <summary>
        /// Overload that takes a System.Drawing Font.
        /// </summary>
        string GetFontFile(Font font);

        /// <summary>
        /// Overload that takes a font family name.
        /// </summary>
        string GetFontFile(string fontName);

        /// <summary>
        /// Reads the font settings of a single element.
        /// </summary>
        IFontInfo GetFontInfo(FrameworkElement element);

        /// <summary>
        /// gets the list of available Font families
        /// </summary>
        List<IFontFamilyListItem> FontFamilyListItems { get; }
        /// <summary>
        /// Returns true when the named font family can be used.
        /// </summary>
        bool IsValidFont(string fontFamily);
    }
}
