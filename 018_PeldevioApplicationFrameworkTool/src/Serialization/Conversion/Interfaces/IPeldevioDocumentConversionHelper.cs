namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Interfaces
{
    /// <summary>
    /// Checks which document versions the converter accepts.
    /// </summary>
    interface IPeldevioDocumentConversionHelper
    {
        /// <summary>
        /// Checks if the version given in parameter is supported in 3.5, i.e. that it represents V1V5 or V2020. 
        /// </summary>
        bool IsSupportedByConverter(int? version);
    }
}
