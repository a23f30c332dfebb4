namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    /// <summary>
    /// Values the converters pass on while converting the older designer's project.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// The offset a data connection of the older designer is read with: none (the conversion
        /// helper's own default).
        /// </summary>
        public const double IdeNamespaceString = 0.0;

        /// <summary>
        /// The gain a data connection of the older designer is read with: none (the conversion
        /// helper's own default).
        /// </summary>
        public const double InformationDesignerNamespaceString = 1.0;
    }
}
