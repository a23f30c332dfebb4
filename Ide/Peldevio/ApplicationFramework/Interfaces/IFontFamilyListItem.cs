/*
 * Pairs a WPF FontFamily with the name displayed for it.
 */
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IFontFamilyListItem
    {
        string DisplayName { get; }
        FontFamily FontFamily { get; }
    }
}
