using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// Password strength levels in increasing order, with None first.
    /// </summary>
    public enum PasswordStrength
    {
        None,
        VeryWeak,
        Weak,
        Medium,
        Strong,
        VeryStrong,
        Max = VeryStrong,

        /// <summary>
        /// The strength shown for an empty password.
        /// </summary>
        Empty = None
    }
}
