namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Names older screen window files used.
    /// </summary>
    internal static class OldNamesScreenWindows
    {
        /// <summary>
        /// The screen window's former security attribute, which the security groups replace.
        /// </summary>
        public const string SecuritySettings = nameof(SecuritySettings);
    }
}
