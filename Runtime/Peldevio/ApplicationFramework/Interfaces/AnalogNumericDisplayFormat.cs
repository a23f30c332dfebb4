using System;
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The different formats that numeric values can take when displayed on a Terminal
    /// </summary>
    public enum AnalogNumericDisplayFormat
    {
        /// <summary>
        /// Draw using the value's rounded string representation
        /// </summary>
        [EnumDisplayName("StringAnalogNumericDisplayFormat", "StringAnalogNumericDisplayFormatDescription")]
        String = 0,

        /// <summary>
        /// Convert the value to an <c>Int</c> and convert it's string representation
        /// </summary>
        [EnumDisplayName("IntegerAnalogNumericDisplayFormat", "IntegerAnalogNumericDisplayFormatDescription")]
        Integer,

        /// <summary>
        /// Draw the value using full floating point precision
        /// </summary>
        [EnumDisplayName("DecimalAnalogNumericDisplayFormat", "DecimalAnalogNumericDisplayFormatDescription")]
        Decimal,

        /// <summary>
        /// Convert the value to an <c>Int</c> and draw its hexadecimal representation
        /// </summary>
        [EnumDisplayName("HexAnalogNumericDisplayFormat", "HexAnalogNumericDisplayFormatDescription")]
        Hex,

        /// <summary>
        /// Convert the value to an <c>Int</c> and draw its binary representation
        /// </summary>
        [EnumDisplayName("BinaryAnalogNumericDisplayFormat", "BinaryAnalogNumericDisplayFormatDescription")]
        Binary,

        // Other names the IDE's text boxes and tag monitor use: text shown as it is (no numeric
        // format), and the hexadecimal format.
        Ascii = String,
        Off = String,
        HexValue = Hex
    };
}
