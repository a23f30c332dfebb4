using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer
{
    /// <summary>
    /// The icon fonts of the project explorer; the repository holds no font file, so the family
    /// is named by the member's name and resolved among the installed fonts.
    /// </summary>
    internal static class FontIconFamilies
    {
        public static readonly FontFamily FluentSystemIconsRegular = new FontFamily("FluentSystemIconsRegular");
    }
}
