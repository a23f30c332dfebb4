using Peldevio.ApplicationFramework.Interfaces;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Font
{
    /// <summary>
    /// Manages the fonts.
    /// </summary>
    public interface IFontManager
    {
        /// <summary>
        /// Gets the font file.
        /// </summary>
        /// <param name="fontInfo">The font information.</param>
        /// <returns>System.String.</returns>
        string GetFontFile(IFontManagerInfo fontInfo);

        /// <summary>
        /// Gets the font file.
        /// </summary>
        /// <param name="fontName">Name of the font.</param>
        /// <returns>System.String.</returns>
        string GetFontFile(string fontName);

        /// <summary>
        /// Gets the valid font names.
        /// </summary>
        /// <returns>System.Collections.Generic.IList&lt;System.String&gt;.</returns>
        IList<string> GetValidFontNames();
    }
}
