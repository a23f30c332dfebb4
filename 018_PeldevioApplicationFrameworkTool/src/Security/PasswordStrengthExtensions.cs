namespace Peldevio.ApplicationFramework.Tools.Security
{
    public static class PasswordStrengthExtensions
    {
        /// <summary>
        /// Maps each strength level to its localized IDE text; every defined level has a case, so
        /// adding a level without a case here makes this throw.
        /// </summary>
        public static string DisplayName(this PasswordStrength passwordStrength)
        {
            switch (passwordStrength)
            {
                case PasswordStrength.None:
                    return Resources.Texts.TextsIde.PasswordStrength_None;
                case PasswordStrength.VeryWeak:
                    return Resources.Texts.TextsIde.PasswordStrength_VeryWeak;
                case PasswordStrength.Weak:
                    return Resources.Texts.TextsIde.PasswordStrength_Weak;
                case PasswordStrength.Medium:
                    return Resources.Texts.TextsIde.PasswordStrength_Medium;
                case PasswordStrength.Strong:
                    return Resources.Texts.TextsIde.PasswordStrength_Strong;
                case PasswordStrength.VeryStrong:
                    return Resources.Texts.TextsIde.PasswordStrength_VeryStrong;
            }

            // Reached only for values outside the listed cases, such as an undefined cast integer.
            throw new System.ArgumentOutOfRangeException(nameof(passwordStrength), passwordStrength, null);
        }
    }
}
