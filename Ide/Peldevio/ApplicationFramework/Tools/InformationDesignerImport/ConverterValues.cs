namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport
{
    /// <summary>
    /// Values the import service starts each import from, and element names it moves.
    /// </summary>
    internal static class ConverterValues
    {
        /// <summary>
        /// No scaling, the value the project converter also sets when the panel keeps its size.
        /// </summary>
        public const double ScaleFactorDefaultX = 1.0;
        public const double ScaleFactorDefaultY = 1.0;

        /// <summary>
        /// Sizes and offset not known yet: the project converter reads them from the project.
        /// </summary>
        public const double SourcePanelScreenSizeDefault = 0.0;
        public const double KeyPanelTemplateScreenSizeDefault = 0.0;
        public const double ImportAreaOffsetDefault = 0.0;

        // No code in the repository shows these element names, so each stands for its own member name.
        public const string XmlCcwPlaylistTag = "XmlCcwPlaylistTag";
        public const string XmlCcwFunctionBlocksTag = "XmlCcwFunctionBlocksTag";
        public const string XmlCcwIioConfigurationTag = "XmlCcwIioConfigurationTag";
    }
}
