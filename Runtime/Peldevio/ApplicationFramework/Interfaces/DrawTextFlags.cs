using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Indicate the format flags the method uses to draw the text.
    /// </summary>
    [Flags]
    public enum DrawTextFlags
    {
        /// <summary>
        /// Justifies the text to the bottom of the rectangle. This value is used only with the DT_SINGLELINE value. 
        /// </summary>
        DT_BOTTOM = 0x00000008,

        /// <summary>
        /// Determines the width and height of the rectangle. If there are multiple lines of text, Caption will use the width of the rectangle 
        /// specified by the lpRect parameter and extend the base of the rectangle to bound the last line of text. 
        /// If there is only one line of text, Caption will modify the right side of the rectangle so that it bounds the last character in the line. 
        /// In either case, Caption returns the height of the formatted text but does not draw the text.
        /// </summary>
        DT_CALCRECT = 0x00000400,

        /// <summary>
        /// Centers text horizontally in the rectangle.
        /// </summary>
        DT_CENTER = 0x00000001,

        /// <summary>
        /// Duplicates the text-displaying characteristics of a multiline edit control. Specifically, the average character width is calculated in the same way as for an edit control, and the function does not display a partially visible last line. 
        /// </summary>
        /// Not supported on Caption for CE
        DT_EDITCONTROL = 0x00002000,

        /// <summary>
        /// For displayed text, if the end of a string does not fit in the rectangle, it is truncated and ellipses are added. If a word that is not at the end of the string goes beyond the limits of the rectangle, it is truncated without ellipses. 
        /// The string is not modified unless the DT_MODIFYSTRING flag is specified. Compare with DT_PATH_ELLIPSIS and DT_WORD_ELLIPSIS.
        /// </summary>
        DT_END_ELLIPSIS = 0x00008000,

        /// <summary>
        /// For displayed text, replaces the center portion of a string with ellipses if the string does not fit in the rectangle. As necessary, the Drawtext function modifies the string to add ellipses and displays only the beginning and end of the original string. The string is not modified unless the DT_MODIFYSTRING flag is specified.
        /// </summary>
        DT_PATH_ELLIPSIS = 0x00004000,

        /// <summary>
        /// For displayed text, truncates any words that do not fit in the rectangle and adds ellipses. The DT_SINGLELINE flag must also be specified.
        /// </summary>
        /// <remarks>Not supported in OPENWAVE-7.0.3.0.0_Pocket-PC and WM5.0_PocketPC</remarks>
        DT_WORD_ELLIPSIS = 0x00040000,

        /// <summary>
        /// Expands tab characters. The default number of characters per tab is eight.
        /// </summary>
        /// Not supported in OPENWAVE-7.0.3.0.0_Pocket-PC and WM5.0_PocketPC
        DT_EXPANDTABS = 0x00000040,

        /// <summary>
        /// Includes the font external leading in line height. Normally, external leading is not included in the height of a line of text.
        /// </summary>
        DT_EXTERNALLEADING = 0x00000200,

        /// <summary>
        /// Aligns text to the left.
        /// </summary>
        DT_LEFT = 0x00000000,

        /// <summary>
        /// Modifies the specified string to match the displayed text. This flag has no effect unless the DT_END_ELLIPSIS or DT_PATH_ELLIPSIS flag is specified. 
        /// </summary>
        DT_MODIFYSTRING = 0x00010000,

        /// <summary>
        /// Turns off clipping; slightly increases performance.
        /// </summary>
        DT_NOCLIP = 0x00000100,

        /// <summary>
        /// Turns off processing of prefix characters. Normally, Drawtext interprets the ampersand (&) mnemonic-prefix character as a directive to underscore the character that follows, and the two-ampersand (&&) mnemonic-prefix characters 
        /// as a directive to print a single ampersand. By specifying DT_NOPREFIX, this processing is turned off.
        /// </summary>
        /// On Caption for Windows CE you must use DECLARE_DTFLAGS(DT_NOPREFIX) to prevent Mfc subclassing manipulation prior to showing text
        DT_NOPREFIX = 0x00000800,

        /// <summary>
        /// Aligns text to the right.
        /// </summary>
        DT_RIGHT = 0x00000002,

        /// <summary>
        /// Layout in right-to-left reading order for bidirectional text when the font selected into the hDC is a Hebrew or Arabic font. The default reading order for all text is left-to-right.
        /// </summary>
        /// Not supported in OPENWAVE-7.0.3.0.0_Pocket-PC and WM5.0_PocketPC
        DT_RTLREADING = 0x00020000,

        /// <summary>
        /// Displays text on a single line only. Carriage returns and line feeds do not break the line.
        /// </summary>
        DT_SINGLELINE = 0x00000020,

        /// <summary>
        /// Sets tab stops. Bits 15-8 (high-order byte of the low-order word) of the nFormat parameter specify the number of characters for each tab. The default number of characters per tab is eight.
        /// </summary>
        /// Not supported in OPENWAVE-7.0.3.0.0_Pocket-PC and WM5.0_PocketPC
        DT_TABSTOP = 0x00000080,

        /// <summary>
        /// Justifies the text to the top of the rectangle.
        /// </summary>
        DT_TOP = 0x00000000,

        /// <summary>
        /// Centers text vertically. This flag is used only with DT_SINGLELINE.
        /// </summary>
        DT_VCENTER = 0x00000004,

        /// <summary>
        /// Breaks words. Lines are automatically broken between words if a word would extend past the edge of the rectangle specified by th 
        /// When this value is used, Caption will automatically set single line mode, so it is unnecessary to also use String::DT_SINGLELINE
        /// </summary>
        DT_WORDBREAK = 0x00000010,

        /// <summary>
        /// String::DT_SINGLELINE is not supported without this flag on Win9x OSs versions 
        /// For further information see: http://msdn.microsoft.com/en-us/library/ms647475.aspx
        /// </summary>
        DT_INTERNAL = 0x1000
    }
}
