/*
 * Declares four int-backed enums; members get implicit values from zero in order, so StrikeOut is
 * 0 and Bold 4.
 */
using System;

namespace FlexCelStub.XlsAdapter
{
    public enum TColorType : int
    {
        RGB
    }

    public enum TFlxFontStyles : int
    {
        StrikeOut,
        Subscript,
        Superscript,
        Italic,
        Bold
    }

    public enum TFlxUnderline : int
    {
        Single
    }

    public enum TPrintOptions : int
    { 
        Orientation
    }
}
