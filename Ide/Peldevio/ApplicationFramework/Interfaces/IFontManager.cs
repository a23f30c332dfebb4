using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Intereface to get fonts
    /// </summary>
    public interface IFontManager
    {
        /// <summary>Gets the font file.</summary>
        /// <param name="fontInfo">The information about the font.</param>
        /// <returns>The path of the granted font file.</returns>
        string GetFontFile(IFontManagerInfo fontInfo);

        /// <summary>Gets the valid font names.</summary>
        /// <returns>List of valid font names.</returns>
        IList<string> GetValidFontNames();
    }
}
