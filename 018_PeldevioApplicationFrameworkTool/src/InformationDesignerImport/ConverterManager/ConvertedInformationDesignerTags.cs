namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    /// <summary>
    /// Element names of the older designer's project that the converter manager treats apart.
    /// </summary>
    internal static class ConvertedInformationDesignerTags
    {
        /// <summary>
        /// A group, the element <see cref="Converters.GroupConverter"/> converts.
        /// </summary>
        public const string XML_TAG_GROUP = "GrGroup";

        public const string XML_TAG_ACTION = "XML_TAG_ACTION";

        public const string SB_ELEM_STATUS_BAR = "SB_ELEM_STATUS_BAR";
    }
}
