namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Interfaces
{
    /// <summary>
    /// Checks which document versions the converter accepts.
    /// </summary>
    interface IPeldevioDocumentConversionHelper
    {
        /// <summary>
        /// Whether a document at the given converter key still needs the converters after it.
        /// </summary>
        bool IsConversionNeeded(int? currentXamlVersion);
    }
}
