using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Interface to manage font information.
    /// </summary>
    public interface IFontManagerInfo
    {
        /// <summary>Gets or sets the font.</summary>
        /// <value>The font.</value>
        FontFamily Font { get; set; }

        /// <summary>Gets or sets a value indicating whether this <see cref="IFontManagerInfo"/> is bold.</summary>
        /// <value>If <c>true</c>, then bold; otherwise, <c>false</c>.</value>
        bool Bold { get; set; }

        /// <summary>Gets or sets a value indicating whether this <see cref="IFontManagerInfo"/> is italic.</summary>
        /// <value>If <c>true</c>, then italic; otherwise, <c>false</c>.</value>
        bool Italic { get; set; }

        /// <summary>Gets or sets a value indicating whether this <see cref="IFontManagerInfo"/> is underline.</summary>
        /// <value>If <c>true</c>, then underline; otherwise, <c>false</c>.</value>
        bool Underline { get; set; }

        /// <summary>Gets or sets the size of the font.</summary>
        /// <value>The size of the font.</value>
        double FontSize { get; set; }
    }
}
