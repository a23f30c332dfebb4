/*
 * Gives each PasswordStrength level a display text taken from the IDE's localized text resources,
 * so the level can be shown to the user. Each of the six levels from None to VeryStrong maps to
 * its own resource string.
 */
namespace Peldevio.ApplicationFramework.Tools.Security
{
    public static class PasswordStrengthExtensions
    {
        public static string DisplayName(this PasswordStrength passwordStrength)
        {
            switch (passwordStrength)
            {
                case PasswordStrength.None:
                    return ApplicationFramework.Resources.Texts.TextsIde.PasswordStrength_None;
                case PasswordStrength.VeryWeak:
                    return ApplicationFramework.Resources.Texts.TextsIde.PasswordStrength_VeryWeak;
                case PasswordStrength.Weak:
                    return ApplicationFramework.Resources.Texts.TextsIde.PasswordStrength_Weak;
                case PasswordStrength.Medium:
                    return ApplicationFramework.Resources.Texts.TextsIde.PasswordStrength_Medium;
                case PasswordStrength.Strong:
                    return ApplicationFramework.Resources.Texts.TextsIde.PasswordStrength_Strong;
                case PasswordStrength.VeryStrong:
                    return ApplicationFramework.Resources.Texts.TextsIde.PasswordStrength_VeryStrong;
            }

            // This line is reached only for a value outside the six handled cases, such as an
            // integer cast to the enum. It throws, so no value ever returns without a text.
            throw new System.ArgumentOutOfRangeException(nameof(passwordStrength), passwordStrength, null);
        }
    }
}
