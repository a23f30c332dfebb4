namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Assembly names in the XAML type names the converters match.
    /// </summary>
    public static class AssemblyNames
    {
        /// <summary>
        /// The alarm controls' assembly, as the alarm viewer's XAML namespace names it.
        /// </summary>
        public const string Alarm = "Peldevio.ApplicationFramework.Controls.Alarm";
    }
}
