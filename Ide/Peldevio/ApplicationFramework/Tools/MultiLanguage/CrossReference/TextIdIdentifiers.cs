/*
 * Holds the category name reported by the text-ID cross-reference provider.
 */
#nullable disable
namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.CrossReference
{
    public static class TextIdIdentifiers
    {
        public static readonly string CategoryName = "MultiLanguage.TextId";
    }
}
