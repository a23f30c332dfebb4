using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Security.Resources
{
    /// <summary>
    /// The names the security designer seeds its default groups and administrator account with;
    /// looked up by name in the IDE's texts, as <see cref="TextsIde"/> looks up its own. A name the
    /// texts do not hold stands as its own name.
    /// </summary>
    internal static class StringResources
    {
        public static string SecurityManager_Operator_1 => TextsIde.ResourceManager.GetString(nameof(SecurityManager_Operator_1), TextsIde.Culture) ?? nameof(SecurityManager_Operator_1);

        public static string SecurityManager_Engineer => TextsIde.ResourceManager.GetString(nameof(SecurityManager_Engineer), TextsIde.Culture) ?? nameof(SecurityManager_Engineer);

        public static string SecurityManager_Administrator => TextsIde.ResourceManager.GetString(nameof(SecurityManager_Administrator), TextsIde.Culture) ?? nameof(SecurityManager_Administrator);

        public static string SecurityManager_Password => TextsIde.ResourceManager.GetString(nameof(SecurityManager_Password), TextsIde.Culture) ?? nameof(SecurityManager_Password);
    }
}
