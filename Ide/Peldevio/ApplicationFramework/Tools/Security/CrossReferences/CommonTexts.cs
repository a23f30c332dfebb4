using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Security.CrossReferences
{
    /// <summary>
    /// The texts the function key security group cross reference finder and provider name; looked
    /// up by name in the IDE's texts, as <see cref="TextsIde"/> looks up its own. A name the texts
    /// do not hold stands as its own name.
    /// </summary>
    internal static class CommonTexts
    {
        public static string CommentFinderSecurityGroup => TextsIde.ResourceManager.GetString(nameof(CommentFinderSecurityGroup), TextsIde.Culture) ?? nameof(CommentFinderSecurityGroup);

        public static string ComponentCategoryReferences => TextsIde.ResourceManager.GetString(nameof(ComponentCategoryReferences), TextsIde.Culture) ?? nameof(ComponentCategoryReferences);
    }
}
