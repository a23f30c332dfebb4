using System.Windows;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Defines the properties of a StringFormatProvider.
    /// </summary>
    public interface IStringFormatProvider
    {
        /// <summary>
        /// Creates the string format instance based on the known properties and the properties of the specified StringFormat.
        /// </summary>
        /// <param name="stringFormat">The StringFormat instance which has currently set properties for Alignment, LineAlignment, FormatFlags,
        /// HotkeyPrefix and Trimming.</param>
        /// <returns>A StringFormat instance with properties Alignment, LineAlignment, FormatFlags, HotkeyPrefix and Trimming set.</returns>
        StringFormat CreateStringFormat(StringFormat stringFormat);
    }
}
