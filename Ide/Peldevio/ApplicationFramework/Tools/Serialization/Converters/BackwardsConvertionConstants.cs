namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Names the driver model converter reads a project's controller files by. The controllers are
    /// the serialized DataSourceContainer objects, found as <see cref="ControllerConverterBase"/> and
    /// the driver file reader find them (assembly, namespace, type); their attributes are the ones the
    /// controller designer and the driver licence check read: the GEN2 driver is looked up by
    /// DriverInitializationString, the protocol by Driver, the format is DriverFormat. No code shows
    /// the two documentation attributes, so each holds its own name.
    /// </summary>
    internal static class BackwardsConvertionConstants
    {
        public const string nameSpaceOfControllerServices = "ToolsCF";
        public const string elementOfControllerServices = "Peldevio.ApplicationFramework.Tools.OpcClient";
        public const string elementOfEmbeddedControllers = "DataSourceContainer";

        /// <summary>
        /// Every file of the project folder with the brand's extension, as the other controller
        /// file converters search it.
        /// </summary>
        public const string FilePattern = "*";

        public const string PropertyNameOfProgId = "DriverInitializationString";
        public const string PropertyNameOfprogIdAttribute = "DriverInitializationString";
        public const string PropertyNameOfprogid = "Driver";
        public const string PropertyNameOfEMBEDDEDCONTROLLERrowType = "DriverFormat";
        public const string PropertyNameOfDriverModelDescriptionAttribute = nameof(PropertyNameOfDriverModelDescriptionAttribute);
        public const string PropertyNameOfgdeDocumentationAttribute = nameof(PropertyNameOfgdeDocumentationAttribute);
    }
}
