
/*
 * Font appearance info combining font manager data with a brush info, an underline-support flag
 * and change flags for family, bold, italic, underline and size.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IFontInfo : IFontManagerInfo, IAppearanceInfo
    {
        IBrushInfo BrushInfo { get; set; }
        bool IsUnderlineSupported { get; }

        bool IsFontFamilyChanged { get; }
        bool IsBoldChanged { get; }
        bool IsItalicChanged { get; }
        bool IsUnderlineChanged { get; }
        bool IsFontSizeChanged { get; }
    }
}
